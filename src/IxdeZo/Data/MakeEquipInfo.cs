namespace IxdeZo.Data
{
    /// <summary>
    /// 锻造位上等着锻造的一件装备及其价格。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class MakeEquipInfo
    {
        public EquipInfo EquipToMake { get; private set; }
        public int MeltValueCost { get; private set; }
        private int diamondPrice;

        public MakeEquipInfo(EquipInfo equip, int meltValueCost, int diamondPrice)
        {
            EquipToMake = equip;
            MeltValueCost = meltValueCost;
            this.diamondPrice = diamondPrice;
        }

        /// <summary>钻石价；"炼器商人"活动（btn_melten）期间按 MakeDiscount 打折</summary>
        public int DiamondPrice
        {
            get
            {
                EDActivityManager activity = Singleton<EDActivityManager>.Instance;
                return activity.IsMakeEquipActivity ? (int)(diamondPrice * (float)activity.MakeDiscount) : diamondPrice;
            }
        }
    }
}
