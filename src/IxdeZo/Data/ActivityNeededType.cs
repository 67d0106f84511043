namespace IxdeZo.Data
{
    /// <summary>
    /// 限时礼包的购买条件 (NeedType); None needs nothing.
    /// </summary>
    public enum ActivityNeededType
    {
        None,
        MonthCard,
        UltraCard,
        Privilege,
    }
}
