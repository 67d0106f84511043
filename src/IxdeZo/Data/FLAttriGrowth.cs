/*
 * Turns one row of the class table into two first-level attribute blocks: the level-1 values and
 * the per-level increments. FLAttribute.GetFromGrowth combines them as base plus growth times
 * (level - 1).
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 英雄一级属性成长：1 级的属性和每升一级的增量，取自职业表 HeroData。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public struct FLAttriGrowth
    {
        public FLAttribute BaseAttri;
        public FLAttribute GrowAttri;

        /// <summary>
        /// Each stat is copied from its column and its Grow column. A struct constructor has to
        /// assign both fields, so both blocks are built here even when a row's growth is all zero.
        /// </summary>
        public FLAttriGrowth(HeroData data)
        {
            BaseAttri = new FLAttribute();
            BaseAttri.Strength = data.Strength;
            BaseAttri.Agility = data.Agility;
            BaseAttri.Spirit = data.Spirit;
            BaseAttri.Intelligence = data.Intelligence;
            BaseAttri.Stamina = data.Stamina;
            BaseAttri.Luck = data.Luck;
            GrowAttri = new FLAttribute();
            GrowAttri.Strength = data.StrengthGrow;
            GrowAttri.Agility = data.AgilityGrow;
            GrowAttri.Spirit = data.SpiritGrow;
            GrowAttri.Intelligence = data.IntelligenceGrow;
            GrowAttri.Stamina = data.StaminaGrow;
            GrowAttri.Luck = data.LuckGrow;
        }
    }
}
