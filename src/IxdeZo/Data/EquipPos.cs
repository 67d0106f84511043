namespace IxdeZo.Data
{
    /// <summary>
    /// 装备部位。Saved and sent by name (refine data "Position").
    /// </summary>
    public enum EquipPos
    {
        Weapon,
        OHWeapon,
        Helmet,
        Armour,
        Glove,
        Boots,
        Necklace,
        Ring,
    }
}
