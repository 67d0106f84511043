using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 某职业在某进阶等级的奖励说明：标签、称号和奖励的技能。
    /// </summary>
    public class HeroTypeRewadLabel
    {
        public HeroType TheHeroType { get; private set; }
        public int Level { get; private set; }
        public string Label1 { get; private set; }
        public string NickName { get; private set; }
        public int RewardSkillId { get; private set; }

        public HeroTypeRewadLabel(UpgradeHeroTypeRewardData data)
        {
            TheHeroType = (HeroType)Enum.Parse(typeof(HeroType), data.HeroType);
            Level = data.Level;
            Label1 = data.Label1;
            NickName = data.NickName;
            RewardSkillId = data.SkillID;
        }

        /// <summary>
        /// 奖励的技能，从技能表按 ID 取；labels load before the skill table, so it is looked up on
        /// read (null when the table has no such skill).
        /// </summary>
        public SkillInfo RewardSkill
        {
            get { return Singleton<SkillManager>.Instance.AllSkillList.Find(t => t.Id == RewardSkillId); }
        }
    }
}
