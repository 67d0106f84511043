/// <summary>
/// 任务计数的取法 (DataGetType column): the sum of the values under the task's data keys, or the
/// highest of them.
/// </summary>
public enum DataGetType
{
    Sum,
    Max,
}
