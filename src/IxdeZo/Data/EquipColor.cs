namespace IxdeZo.Data
{
    /// <summary>
    /// 装备颜色。The values are consecutive with Gold last: melting (EquipManager) moves a color up by adding 1.
    /// </summary>
    public enum EquipColor
    {
        White = 0,
        Green = 1,
        Blue = 2,
        Purple = 3,
        Gold = 4,
    }
}
