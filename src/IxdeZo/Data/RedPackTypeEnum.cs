namespace IxdeZo.Data
{
    /// <summary>
    /// 红包类型, sent and parsed by name ("Type", "packType", "redpackType").
    /// </summary>
    public enum RedPackTypeEnum
    {
        normal,
        lucky,
    }
}
