namespace IxdeZo.Data
{
    /// <summary>
    /// 道具类型 (ItemData.ThisItemType). The three box types count as jewel boxes.
    /// </summary>
    public enum ItemType
    {
        Normal,
        JewelBox,
        JewelChooseBox,
        ChooseBox,
    }
}
