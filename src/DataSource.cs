/// <summary>
/// 任务计数的来源 (TaskDataType column): the game statistics, or the current hero's own data.
/// </summary>
public enum DataSource
{
    GameStatistics,
    Hero,
}
