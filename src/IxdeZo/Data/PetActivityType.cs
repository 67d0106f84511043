namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物活动抽奖：单抽，十连
    /// </summary>
    public enum PetActivityType
    {
        Once,
        Tence,
    }
}
