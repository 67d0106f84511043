using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
    /// <summary>
    /// 商店里的一件商品：价格、用什么货币买、奖励类型和数量，以及已解析的奖励对象。
    /// The pet and guild shops fill it from their table rows and override the sale.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public abstract class StoreItemInfo
    {
        public int ID;
        public ObscuredInt Price;
        public UsedItemType ThisUsedItemType;
        public CommonRewardType RewardType;
        public ObscuredInt Value;

        public GeniusInfo Genius;
        public ItemInfo Item;
        public FashionInfo Dress;
        public PetInfo Pet;
        public EquipInfo Equip;

        /// <summary>最近一次售出时发放的奖励</summary>
        public CommonRewardData TheItemReward;

        /// <summary>是否已售罄；不限购的商品永远不会</summary>
        public virtual ObscuredBool IsSoldOut
        {
            get { return false; }
        }

        /// <summary>售出：发放奖励（价格由商店扣除）</summary>
        public abstract void SoldThisItem();
    }
}
