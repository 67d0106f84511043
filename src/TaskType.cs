/// <summary>
/// 任务类型 (TaskTypeKey column): the table the task comes from.
/// </summary>
public enum TaskType
{
    Upgrade,
    SevenDay,
}
