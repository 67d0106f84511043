/*
 * Holds one task's table row, its progress and its reward state, shared by the task kinds that
 * derive from it. GetdataKeystring splits the comma-separated DataString into dataKeyArray.
 * GetData has TaskDataHelper refresh CurrentValue for this task, and IsCompleted compares that
 * value with TargetValue. FinishTask pays out RewardList once, guarded by the protected isReceived
 * flag that subclasses can also read.
 */
using System.Collections.Generic;
using IxdeZo.Data;

/// <summary>
/// 任务基类（七日任务、进阶任务）：目标值、当前进度、领取状态和奖励。CurrentValue is filled by
/// TaskDataHelper from the game data named by the task's data keys.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class BaseTaskInfo
{
    public int ID;
    public string TaskName;
    public string TaskDescribe;
    public TaskType TaskTypeKey;
    public DataSource TaskDataType;
    public DataGetType TheDataGetType;
    /// <summary>表里的数据键原文，GetdataKeystring 拆成 dataKeyArray</summary>
    public string DataString;
    public string TaskJumpKey;
    public int TargetValue;
    public int Para2;
    public int CurrentValue;
    /// <summary>任务进度读取的数据键</summary>
    public List<string> dataKeyArray = new List<string>();
    public List<CommonRewardData> RewardList = new List<CommonRewardData>();

    /// <summary>
    /// Only FinishTask sets this in the shown code and nothing here clears it, so one instance pays
    /// out at most once.
    /// </summary>
    protected bool isReceived;

    /// <summary>奖励记录里的来源名</summary>
    public virtual string TaskSource
    {
        get { return "任务"; }
    }

    public virtual bool IsCompleted
    {
        // With TargetValue 10, progress of 10 or more counts as complete. A TargetValue of 0 or
        // less makes the task complete at once, since CurrentValue starts at 0.
        get { return CurrentValue >= TargetValue; }
    }

    public virtual bool IsReceived
    {
        get { return isReceived; }
    }

    /// <summary>
    /// "key1,key2" -> dataKeyArray; blanks are dropped. Example: "KillMonster, PassStage" gives
    /// the two keys.
    /// </summary>
    public void GetdataKeystring(string dataString)
    {
        // Cleared first, so a second call replaces the keys rather than adding to them.
        dataKeyArray.Clear();
        if (string.IsNullOrEmpty(dataString))
        {
            return;
        }
        foreach (string key in dataString.Split(','))
        {
            // Trimming before the length test drops pieces that are only spaces, such as the
            // middle piece of "a, ,b".
            if (key.Trim().Length > 0)
            {
                dataKeyArray.Add(key.Trim());
            }
        }
    }

    /// <summary>刷新进度；value 和 key 是触发刷新的数据，进度总是从 TaskDataHelper 重读</summary>
    public virtual void GetData(object value, string key)
    {
        TaskDataHelper.SetRefreshTaskValue(this);
    }

    public void GetData()
    {
        // Passes no trigger data; the base GetData ignores both arguments.
        GetData(null, string.Empty);
    }

    /// <summary>领取：完成且未领取时标记已领取，发放并记录奖励，弹出奖励框</summary>
    public virtual void FinishTask()
    {
        if (!IsCompleted || IsReceived)
        {
            return;
        }
        // Marked before the rewards are paid, so any further call is turned back by the guard
        // above.
        isReceived = true;
        RewardHelper.GetReward(RewardList, RewardSourceType.Task);
        RewardHelper.RewardFigureOut("完成" + TaskSource, RewardList, ChuJianDataLog.ChangeType.FinishActivity);
        RewardHelper.ShowCommonRewardPopup(RewardList, 0f, 0f);
    }
}
