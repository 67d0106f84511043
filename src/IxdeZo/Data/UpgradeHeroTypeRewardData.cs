using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 职业进阶奖励表的一行, read by HeroTypeRewadLabel: the label, nickname and reward skill a
    /// hero type gets at an advancement level.
    /// </summary>
    [Serializable]
    public class UpgradeHeroTypeRewardData
    {
        public string HeroType;
        public int Level;
        public string Label1;
        public string NickName;
        public int SkillID;
    }
}
