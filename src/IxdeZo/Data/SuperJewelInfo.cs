namespace IxdeZo.Data
{
    /// <summary>
    /// 超级宝石：镶嵌后给英雄一个宝石技能（HeroInfo.MyJewelSkillList）。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class SuperJewelInfo : JewelBaseInfo
    {
        public override JewelType ThisJewelType
        {
            get { return JewelType.Super; }
        }

        public JewelSkillInfo ThisSkill { get; private set; }

        /// <summary>
        /// A super jewel's effect column names a skill, not an attribute, so only JewelSkillId is
        /// read from it.
        /// </summary>
        public SuperJewelInfo(JewelData data)
        {
            Id = data.Id;
            FinalValue = data.FinalValue;
            Name = data.Name;
            Describe = data.Describe;
            Level = data.Level;
            JewelskillId = data.JewelSkillId;
            Price = data.Price;
            Power = data.Power;
            ThisSkill = new JewelSkillInfo(data.JewelSkillId, data.Level, data.FinalValue);
        }
    }
}
