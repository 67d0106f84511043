namespace IxdeZo.Data
{
    /// <summary>
    /// 职业。Parsed from table and server text by name (HeroData.HeroType, "HeroType", "senderHeroType").
    /// </summary>
    public enum HeroType
    {
        Warrior,
        Knight,
        Archer,
        Mage,
    }
}
