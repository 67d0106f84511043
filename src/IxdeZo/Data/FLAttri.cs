namespace IxdeZo.Data
{
    /// <summary>
    /// 一级属性。Jewel tables name these too (JewelData.JeweEffectlType).
    /// </summary>
    public enum FLAttri
    {
        Strength,
        Agility,
        Spirit,
        Intelligence,
        Stamina,
        Luck,
    }
}
