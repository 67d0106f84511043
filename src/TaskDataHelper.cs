using System;
using System.Globalization;
using System.Reflection;
using IxdeZo.Data;

/// <summary>
/// 任务进度：按任务的数据键从游戏统计（或当前英雄）读数值，求和或取最大，写进 CurrentValue。
/// </summary>
public static class TaskDataHelper
{
    /// <summary>
    /// Each data key names a public field or property of the source, e.g. "MaxStage" on
    /// GameStatisticsData or "CurLevel" on the hero. Keys "A,B" with Sum give A + B.
    /// </summary>
    public static void SetRefreshTaskValue(BaseTaskInfo task)
    {
        object source = task.TaskDataType == DataSource.Hero ? (object)User.Me.CurHero : Singleton<GameStatisticsData>.Instance;
        int result = 0;
        foreach (string key in task.dataKeyArray)
        {
            int value = ReadValue(source, key);
            result = task.TheDataGetType == DataGetType.Max ? Math.Max(result, value) : result + value;
        }
        task.CurrentValue = result;
    }

    private static int ReadValue(object source, string key)
    {
        Type type = source.GetType();
        FieldInfo field = type.GetField(key);
        object value = field != null ? field.GetValue(source) : type.GetProperty(key).GetValue(source, null);
        // Obscured values format as their plain number, so every numeric kind reads the same way.
        return (int)double.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
    }
}
