using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 道具表的一行。IColor, ItemFromType and ThisItemType hold enum names parsed by ItemInfo.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        public int ID;
        public string Name;
        public string Description;
        public int SellPrice;           //出售价格，负数为不能出售
        /// <summary>
        /// Must be an enum member name, since ItemInfo parses this text.
        /// </summary>
        public string IColor;
        public int GoldPrice;           //觉醒需要金币
        public int DiamondPrice;        //觉醒需要钻石
        public string ItemFromType;
        public int FromDungeonId;
        public int CommonDiamondPrice;  //单个钻石价格
        public string ThisItemType;
        public string ItemIconName;
        public bool NeedRemain;         //需使用还是激活
        public int UsedValue;
    }
}
