/*
 * Pairs one equipment waiting in a forge slot with its melt value cost.
 */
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

        /// <summary>
        /// Only the equipment and the melt value cost are stored.
        /// </summary>
        public MakeEquipInfo(EquipInfo equip, int meltValueCost, int diamondPrice)
        {
            EquipToMake = equip;
            MeltValueCost = meltValueCost;
        }
    }
}
