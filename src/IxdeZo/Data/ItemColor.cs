namespace IxdeZo.Data
{
    /// <summary>
    /// 道具颜色 (ItemData.IColor)
    /// </summary>
    public enum ItemColor
    {
        White,
        Green,
        Blue,
        Purple,
        Gold,
    }
}
