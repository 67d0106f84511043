namespace IxdeZo.Data
{
    /// <summary>
    /// 加成类型 (BonusManager.BonusDic)
    /// </summary>
    public enum BonusEnum
    {
        ExtraExp,
        ExtraGold,
    }
}
