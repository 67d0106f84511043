namespace IxdeZo.Data
{
    /// <summary>
    /// 奖励类型。Parsed by name from the reward columns of the tables and from mail and activity replies.
    /// </summary>
    public enum CommonRewardType
    {
        Gold,
        Diamond,
        Honour,
        Item,
        Equip,
        Fashion,
        Genius,
        GeniusFrag,
        Jewel,
        Pet,
        PetFrag,
    }
}
