/*
 * Holds the fixed description of one item kind, filled once from an ItemData row. Every setter is
 * private or protected, so only the constructor sets these values, and subclasses may still change
 * Description. Prices and the used value are kept as ObscuredInt. Some flags, such as whether the
 * item can be sold or is a box, are computed from stored values rather than stored themselves.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using XLua;

namespace IxdeZo.Data
{
    [Hotfix]
    [LuaCallCSharp]
    public class ItemInfo
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public int ID { get; private set; }
        /// <summary>
        /// Parsed from the IColor text of the data row.
        /// </summary>
        public ItemColor ItemColor { get; private set; }
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 描述
        /// </summary>
        public virtual string Description { get; protected set; }
        /// <summary>
        /// 出售价格
        /// </summary>
        public ObscuredInt SellPrice { get; private set; }
        /// <summary>
        /// 不能出售
        /// </summary>
        public bool CannotSell { get { return SellPrice < 0; } }
        /// <summary>
        /// 需使用还是激活
        /// </summary>
        public bool NeedRemain { get; private set; }
        public ItemFromType FromType { get; private set; }
        public int FromDungeonId { get; private set; }
        /// <summary>
        /// 单个钻石价格
        /// </summary>
        public int CommonDiamondPrice { get; private set; }
        /// <summary>
        /// 道具类型
        /// </summary>
        public ItemType ThisItemType { get; private set; }
        /// <summary>
        /// 道具图标名字
        /// </summary>
        public string ItemIconName { get; private set; }
        /// <summary>
        /// True for three types, so plain ChooseBox items count as well as both jewel boxes.
        /// </summary>
        public bool IsJewelBox { get { return ThisItemType == ItemType.JewelBox || ThisItemType == ItemType.JewelChooseBox || ThisItemType == ItemType.ChooseBox; } }
        /// <summary>
        /// 觉醒需要金币
        /// </summary>
        public ObscuredInt GoldPrice { get; private set; }
        /// <summary>
        /// 觉醒需要钻石
        /// </summary>
        public ObscuredInt DiamondPrice { get; private set; }
        public ObscuredInt UsedValue { get; private set; }

        /// <summary>
        /// Three text fields are turned into enums with Enum.Parse, which is case-sensitive and
        /// throws ArgumentException if the text names no member.
        /// </summary>
        public ItemInfo(ItemData data)
        {
            this.ID = data.ID;
            this.Name = data.Name;
            this.Description = data.Description;
            // A negative price marks the item as unsellable through CannotSell. For example, -1
            // makes CannotSell true, while 0 still counts as sellable.
            this.SellPrice = data.SellPrice;
            this.ItemColor = (ItemColor)System.Enum.Parse(typeof(ItemColor), data.IColor);
            this.GoldPrice = data.GoldPrice;
            this.DiamondPrice = data.DiamondPrice;
            this.FromType = (ItemFromType)System.Enum.Parse(typeof(ItemFromType), data.ItemFromType);
            this.FromDungeonId = data.FromDungeonId;
            this.CommonDiamondPrice = data.CommonDiamondPrice;
            this.ThisItemType = (ItemType)System.Enum.Parse(typeof(ItemType), data.ThisItemType);
            this.ItemIconName = data.ItemIconName;
            this.NeedRemain = data.NeedRemain;
            this.UsedValue = data.UsedValue;
        }
    }
}
