/*
 * One forge tier: the melt value it costs, the color it gives, how many levels above the hero it
 * forges, its chance and its diamond price.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 锻造表的一档：消耗的熔炼值、锻出的颜色、比英雄高几级、出现的几率和钻石价。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MakeEquipDataInfo
    {
        public int ID { get; private set; }
        public int MeltValueCost { get; private set; }
        public EquipColor MakeColor { get; private set; }
        public int ExtraLevel { get; private set; }
        public float Chance { get; private set; }
        public int DiamondPrice { get; private set; }

        public MakeEquipDataInfo(int id, int meltValue, EquipColor makeColor, int extraLevel, float chance, int diamondPrice)
        {
            ID = id;
            MeltValueCost = meltValue;
            MakeColor = makeColor;
            ExtraLevel = extraLevel;
            Chance = chance;
            DiamondPrice = diamondPrice;
        }

        /// <summary>锻出装备的等级：英雄当前等级加上 ExtraLevel</summary>
        public int FinalLevel
        {
            // Example: a hero at level 30 with ExtraLevel 2 forges level 32. The value follows the
            // current hero each time it is read.
            get { return (int)User.Me.CurHero.CurLevel + ExtraLevel; }
        }
    }
}
