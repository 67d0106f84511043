namespace IxdeZo.Data
{
    /// <summary>
    /// 宝石效果。A common jewel's effect string is parsed into this and into FLAttri, so the names are FLAttri's.
    /// </summary>
    public enum JewelEffectType
    {
        Strength,
        Agility,
        Spirit,
        Intelligence,
        Stamina,
        Luck,
    }
}
