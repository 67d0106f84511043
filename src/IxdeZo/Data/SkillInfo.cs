/*
 * Models one runtime skill: fixed stats taken from a configuration record, plus a mutable level
 * and selection state. The save-data constructor rebuilds a skill by copying the matching template
 * from the manager's list and then applying the saved level and selection, so templates must be
 * loaded first. Level drives the scaled value and fixed damage, while honour costs come from a
 * shared level-up table indexed by level; LevelUp and Reset move honour on the current hero
 * accordingly. GetSaveData writes back only id, level and selection.
 */
using System;
using IxdeZo.DataInterface;
using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
	[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
	public class SkillInfo : ISkillData
	{
		public SkillType SkillType {get; private set;}
		public int SkillID {get {return Id;}}
		public float SkillCD {get {return CD;}}
		public float SkillLastTime {get {return LastTime;}}
		public float SkillValue {get {return (float)CurrentValue;}}
		public RoleSkillEffect SkillEffect {get {return RoleSkillType;}}
		public float SkillFixDamage {get {return (float)CurFixDamage;}}
		public string SkillName {get; private set;}
        public string SkillDescribe {get; private set;}
        /// <summary>
        /// The "00%" format multiplies by 100 and pads to two digits, so a value of 0.05 shows as
        /// "05%"; descriptions without "#value#" get "#value1#" as that percentage and "#value2#"
        /// as the fixed damage rounded to a whole number.
        /// </summary>
        public string SkillDesDisplay 
        {
            get
            {
                if(SkillDescribe.Contains("#value#"))
                {
                    return SkillDescribe.Replace("#value#", CurrentValue.ToString("00%"));
                }
                return SkillDescribe.Replace("#value1#", CurrentValue.ToString("00%")).Replace("#value2#", CurFixDamage.ToString("0"));
            }        
        }	
        public int Id {get ; private set;}
        public float SkillBaseValue { get ; private set; }
        public float CD { get; private set; }
        public float LastTime { get; private set; }
        public HeroType SkillHeroType {get ; private set;}
        public float SkillDeltaValue { get ; private set; }
        public int UnlockHonourNum { get; private set; }
        public bool IsUnlockAvailable {get ; private set ;}
        public RoleSkillEffect RoleSkillType { get ; private set ; }
        public float FixedDamage { get ; private set ; }
        public float GrowDamage { get ; private set ; }
        public ObscuredInt CurrentLevel { get ; private set ; }
        private bool isSelect = false;
        public bool IsSelect 
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;                
            }
        }
        public int SkillSlotId { get; set; }//丢失再加载后会不存在
        /// <summary>
        /// Grows linearly from the base value at level 1; for example base 0.1 and delta 0.02 at
        /// level 3 give 0.1 + 2 × 0.02 = 0.14. CurFixDamage follows the same rule with FixedDamage
        /// and GrowDamage.
        /// </summary>
        public ObscuredFloat CurrentValue { get { return (ObscuredFloat)(SkillBaseValue + ((int)CurrentLevel - 1) * SkillDeltaValue); } }
        public ObscuredFloat CurFixDamage { get { return (ObscuredFloat)(FixedDamage + ((int)CurrentLevel - 1) * GrowDamage); } }
        /// <summary>
        /// The table entry for the current level is the honour cost of moving from that level to
        /// the next, the same amount LevelUp deducts.
        /// </summary>
        public bool CanLevelUp { get { return (int)User.Me.CurHero.CurrentHonour >= (int)Singleton<CommonData>.Instance.SkillLevelUpDic[(int)CurrentLevel]; } }
        public bool CanUnlock { get { return (int)User.Me.CurHero.TotalHonour >= UnlockHonourNum && (int)Singleton<UpgradeManager>.Instance.UpgradeLevel >= NeedUpgradeLevel; } }
        public bool IsOverHeroLevel {get{return (int)CurrentLevel >= (int)User.Me.CurHero.CurLevel;}}
        public int NeedUpgradeLevel { get; private set; }

        public SkillInfo(SkillData skillData)
        {
            Id = skillData.ID;
            SkillName = skillData.SkillName;
            SkillDescribe = skillData.SkillDescribe;
            SkillBaseValue = skillData.SkillBaseValue;
            CD = skillData.CD;
            LastTime = skillData.LastTime;
            SkillDeltaValue = skillData.SkillDeltaValue;
            UnlockHonourNum = skillData.UnlockHonour;
            FixedDamage = skillData.FixedDamage;
            GrowDamage = skillData.GrowDamage;
            SkillType = (SkillType)Enum.Parse(typeof(SkillType), skillData.SkillType);
            SkillHeroType = (HeroType)Enum.Parse(typeof(HeroType),skillData.HeroType);
            isSelect = false;
            CurrentLevel = 1;
            RoleSkillType = (RoleSkillEffect)Enum.Parse(typeof(RoleSkillEffect), skillData.RoleSkillType);
            NeedUpgradeLevel = skillData.NeedUpgradeLevel;
        }

        public SkillInfo(SkillSaveData skillSaveData)
        {
            // Find returns null when no template has this id, and calling GetCopy on it then
            // throws, so InitLocalData must have filled the list beforehand.
            var skill = Singleton<SkillManager>.Instance.AllSkillList.Find(item => item.Id == skillSaveData.ID).GetCopy();
            Id = skill.Id;
            SkillName = skill.SkillName;
            SkillDescribe = skill.SkillDescribe;
            SkillBaseValue = skill.SkillBaseValue;
            FixedDamage = skill.FixedDamage;
            GrowDamage = skill.GrowDamage;
            CD = skill.CD;
            LastTime = skill.LastTime;
            SkillDeltaValue = skill.SkillDeltaValue;
            UnlockHonourNum = skill.UnlockHonourNum;
            SkillType = skill.SkillType;
            SkillHeroType = skill.SkillHeroType;
            RoleSkillType = skill.RoleSkillType;
            NeedUpgradeLevel = skill.NeedUpgradeLevel;
            isSelect = skillSaveData.IsSelect;
            CurrentLevel = skillSaveData.CurrentLevel;
        }

        public SkillInfo GetCopy()
        {
            return (SkillInfo)MemberwiseClone();
        }

        public SkillSaveData GetSaveData()
        {
            return new SkillSaveData
            {
                ID = Id,
                CurrentLevel = (int)CurrentLevel,
                IsSelect = isSelect,
            };
        }

        public void LevelUp()
        {
            var hero = User.Me.CurHero;
            // The cost is read before the increment, so it is the price of the level being left;
            // swapping these two lines would charge the next level's price instead.
            hero.CurrentHonour -= (int)Singleton<CommonData>.Instance.SkillLevelUpDic[(int)CurrentLevel];
            CurrentLevel++;
            Singleton<MessageManager>.Instance.CastEvent("Data", null, CurrentLevel, "Skill_LevelUp");
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Skill");
            User.Me.CurHero.SaveSkillData();
        }

        public void Unlock()
        {
            // Sets the level back to 1 and clears the selection without touching honour, unlike
            // Reset.
            isSelect = false;
            CurrentLevel = 1;
        }

        public void Reset()
        {
            var hero = User.Me.CurHero;
            // Refunds everything spent to reach the current level before dropping back to 1;
            // reversing the order would refund nothing.
            hero.CurrentHonour += GetTotalHonourNum((int)CurrentLevel);
            CurrentLevel = 1;
        }

        public void Select(int slotId)
        {
            isSelect = true;
            SkillSlotId = slotId;
        }

        public void CancelSelect()
        {
            isSelect = false;
            // Uses -1 as the slot id for an unselected skill.
            SkillSlotId = -1;
        }

        /// <summary>
        /// Sums the table costs for levels 1 through currentLevel - 1, the total paid to climb from
        /// level 1; for level 3 that is table[1] + table[2], and a level of 1 or below returns 0.
        /// </summary>
        public int GetTotalHonourNum(int currentLevel)
        {
            int num = 0;
            for(int i = 1; i < currentLevel; i++)
            {
                num += (int)Singleton<CommonData>.Instance.SkillLevelUpDic[i];
            }
            return num;
        }

    }
}
