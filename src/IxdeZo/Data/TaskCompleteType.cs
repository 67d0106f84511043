/*
 * Tracks a task from incomplete to complete to reward received, with values 0, 1 and 2.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 任务完成状态
    /// </summary>
    public enum TaskCompleteType
    {
        Uncomplete,
        Complete,
        Received,
    }
}
