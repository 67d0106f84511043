namespace IxdeZo.Data
{
    /// <summary>
    /// 消耗的货币
    /// </summary>
    public enum UsedItemType
    {
        Diamond,
        PetCoin,
    }
}
