namespace IxdeZo.Data
{
    /// <summary>
    /// 宝箱任务；named only as a type (the Lua generation list).
    /// </summary>
    public class ChestTaskInfo : BaseTaskInfo
    {
    }
}
