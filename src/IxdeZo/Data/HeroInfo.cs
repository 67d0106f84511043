/*
 * Holds one hero's whole player state: identity, level and experience, currencies, attribute
 * points, equipment, fashion, skills, genius slots, items, refine levels, artifacts and dungeon
 * progress. It also serves combat stats through the IRoleData members. Mutating methods follow one
 * pattern: change the in-memory field or collection, cast MessageManager events ("Data" for
 * display changes, "TotalPower" for power recalculation), then call the matching Save*Data method.
 * Most save methods write both to local storage and to ServerDataManager. Combat stats read
 * finalAttribute, which UpdateFinalAttribute rebuilds from growth, allocated points, equipment,
 * jewels, refine, artifacts, pets and guild tech, while fashion bonuses are multiplied in at read
 * time. The HeroData constructor seeds the slot dictionaries that the equip, fashion, skill,
 * genius, forge and refine methods index directly; the parameterless constructor does not.
 */
using UnityEngine;
using System;
using System.Linq;
using FensaVel.Helper;
using FensaVel;
using FensaVel.DataAnalysisCenter;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Text;
using IxdeZo.DataInterface;

namespace IxdeZo.Data
{
    /// <summary>
    /// These XLua attributes make the type callable from Lua scripts and patchable through XLua
    /// hotfixes in stateless mode, so Lua code can reach its public members by name.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class HeroInfo : IxdeZo.DataInterface.IRoleData
    {
        /// <summary>
        /// Base attacks per second. AttackInterval is 1 / attackSpeed, which is 0.75 s at this
        /// base. UpdateUniversalData rescales it from this same base constant, so repeated
        /// recalculations never compound.
        /// </summary>
        private float attackSpeed = 1.33333334f;

        /// <summary>
        /// Cached view of SkillList as ISkillData, refilled by MySkillList.
        /// </summary>
        protected List<ISkillData> _mySkillList = new List<ISkillData>();

        /// <summary>
        /// Reused buffer that MyGeniusList clears and refills on every read, so a list returned
        /// earlier changes when the property is read again.
        /// </summary>
        private List<IGeniusData> _myGeniusList = new List<IGeniusData>();

        /// <summary>
        /// Reused buffer for MyJewelSkillList; it is cleared and refilled on every read, like the
        /// genius buffer.
        /// </summary>
        private List<JewelSkillInfo> myJewelSkillList = new List<JewelSkillInfo>();

        /// <summary>
        /// Builds a hero from a static HeroData row: the growth table, id, name and type come from
        /// the row, then InitClassData seeds every slot dictionary.
        /// </summary>
        public HeroInfo(HeroData heroData)
        {
            this.attriGrowth = new FLAttriGrowth(heroData);
            this.ID = heroData.ID;
            this.HeroName = heroData.Name;
            // Enum.Parse throws ArgumentException if the row's HeroType string is not a HeroType
            // member name.
            this.HeroType = (HeroType)System.Enum.Parse(typeof(HeroType), heroData.HeroType);
            this.InitClassData();
            
        }

        /// <summary>
        /// Leaves attriGrowth, userBaseFLAttribute and every slot dictionary unseeded. Stat
        /// properties, WearEquip, EquipSkill and similar members will fail until those are filled
        /// by other means.
        /// </summary>
        public HeroInfo()
        {
        }

        #region IRoleData
        /// <summary>
        /// Derives the name from the numeric id, for example ID 3 gives "Hero_3".
        /// </summary>
        public virtual string RoleName
        {
            get
            {
                return "Hero_" + this.ID.ToString();
            }
        }

		public virtual RoleTypeEnum RoleType
		{
			get
			{
				return RoleTypeEnum.Hero;
			}
		}
        
        public float MoveSpeed
        {
            get
            {
                return 5f;
            }
        }
		
		/// <summary>
		/// Example: after UpdateUniversalData with an AttackSpeed bonus of 0.5, attackSpeed is
		/// 1.3333 × 1.5 = 2.0, so the interval is 0.5 s.
		/// </summary>
		public float AttackInterval
		{
			get
			{
				return 1f/this.attackSpeed;
			}
		}

        /// <summary>
        /// Constant for every hero instance, independent of ID.
        /// </summary>
        public int RoleID
        {
            get
            {
                return 1;
            }
        }

        public int MaterialID
        {
            get
            {
                return 0;
            }
        }

        public int RoleLevel
        {
            get
            {
                return this.CurLevel;
            }
        }

		/// <summary>
		/// The cache is refilled from SkillList only when it is empty or its count differs from
		/// SkillList. A change that keeps the count equal leaves the earlier contents in place.
		/// </summary>
		public virtual List<ISkillData> MySkillList {
            get {
                if (this._mySkillList.Count == 0 || this._mySkillList.Count != this.SkillList.Count) {
                    this._mySkillList.Clear();
                    this.SkillList.ForEach(delegate(SkillInfo SInfo) {
                        this._mySkillList.Add(SInfo);
                    });
                }
                return this._mySkillList;
            }
        }

        /// <summary>
        /// Rebuilt on each read from GeniusList, keeping only entries flagged IsEquiped by
        /// EquipGenius. The slot they occupy is not part of the result.
        /// </summary>
        public List<IGeniusData> MyGeniusList
        {
            get
            {
                this._myGeniusList.Clear();
                foreach (GeniusInfo geInfo in this.GeniusList)
                {
                    if (geInfo.IsEquiped)
                    {
                        this._myGeniusList.Add(geInfo);
                    }
                }
                return this._myGeniusList;
            }
            
        }

		/// <summary>
		/// Walks the equipped-jewel dictionary and looks up each key in AllJewelList. Only
		/// Super-type jewels whose value is above zero contribute their skill. A key missing from
		/// AllJewelList throws KeyNotFoundException.
		/// </summary>
		public virtual List<JewelSkillInfo> MyJewelSkillList {
			get {
				this.myJewelSkillList.Clear();
				foreach(KeyValuePair<ObscuredInt, ObscuredInt> kv in Singleton<JewelManager>.Instance.EquipedJewelList) {
					JewelBaseInfo jbinfo = Singleton<JewelManager>.Instance.AllJewelList[kv.Key];
					if(jbinfo.ThisJewelType == JewelType.Super && ((int)kv.Value) > 0) {
						this.myJewelSkillList.Add(((SuperJewelInfo)jbinfo).ThisSkill);
					}
				}
				return this.myJewelSkillList;
			}
		}
		
		public virtual Dictionary<ObscuredInt, ObscuredInt> MyJewelList
		{
			get
			{
				return Singleton<JewelManager>.Instance.EquipedJewelList;
			}
		}
		
		public virtual Dictionary<int, PetInfo> CurrentPetSlot
		{
			get
			{
				return Singleton<PetManager>.Instance.CurrentPetSlot;
			}
		}
		
		/// <summary>
		/// Builds a new list on each call and skips pet slots holding null, so its length is the
		/// number of filled slots, not the slot count.
		/// </summary>
		public virtual List<IxdeZo.DataInterface.IPetData> MyPetList
		{
			get
			{
				List<IxdeZo.DataInterface.IPetData> result = new List<IxdeZo.DataInterface.IPetData>();
				foreach(KeyValuePair<int, PetInfo> kv in Singleton<PetManager>.Instance.CurrentPetSlot) {
					if(kv.Value != null) {
						result.Add(kv.Value);
					}
				}
				return result;
			}
		}

        public float Height
        {
            get
            {
                return 1f;
            }
        }
        public float ColliderRadius
        {
            get
            {
                return 0.5f;
            }
        }

        
        public RoleFightMode FightMode
        {
			get{
				return RoleFightMode.Melee;
			}
        }

        /// <summary>
        /// Archer and Mage get a range of 1.3; all other types get 0. FightMode reports Melee for
        /// every type regardless.
        /// </summary>
        public float ShootRange
        {
            get
            {
				if(HeroType == HeroType.Archer || HeroType == HeroType.Mage)
				{
                	return 1.3f;
				}
				else
				{
					return 0f;
				}
            }
        }

        /// <summary>
        /// Final HP is scaled by the summed fashion bonus at read time. Example: finalAttribute.HP
        /// 1000 with worn fashions giving 0.1 and 0.05 HP bonus returns 1000 × 1.15 = 1150.
        /// </summary>
        public float MaxHP
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.HP);
                return (finalAttribute.HP*(1+additionBonus));
            }
        }

        /// <summary>
        /// Warrior and Archer read physical attack; every other type, Knight and Mage included,
        /// reads magic attack. This branch matches the one in DamageType, so the stat and the
        /// damage kind always agree.
        /// </summary>
        public float Attack
        {
            get
            {
				if(HeroType == HeroType.Warrior || HeroType == HeroType.Archer)
				{
					float additionBonus = GetFashionBonus(SLAttri.PhyAttack);
	                return (finalAttribute.PhyAttack*(1+additionBonus));
				}
				else
				{
					float additionBonus = GetFashionBonus(SLAttri.MagAttack);
					return (finalAttribute.MagAttack*(1+additionBonus));
				}
            }
        }

		public DamageType DamageType
		{
			get
			{
				if(HeroType == HeroType.Warrior || HeroType == HeroType.Archer)
				{
					return DamageType.PhysicalDamage;
				}
				else
				{
					return DamageType.MagicDamage;
				}
			}
		}

        /// <summary>
        /// Armour and the defensive and secondary stats below all use the same pattern: the
        /// finalAttribute value multiplied by one plus the fashion bonus for the matching SLAttri
        /// key.
        /// </summary>
        public float Armour
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.Armour);
                return (finalAttribute.Armour*(1+additionBonus));
            }
        }

        public float MagicRes
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.MagicRes);
                return (finalAttribute.MagicRes*(1+additionBonus));
            }
        }

        public float Dodge
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.Dodge);
                return (finalAttribute.Dodge*(1+additionBonus));
            }
        }

        public float Hit
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.Hit);
                return (finalAttribute.Hit*(1+additionBonus));
            }
        }

        public float Tenacity
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.Tenacity);
                return (finalAttribute.Tenacity*(1+additionBonus));
            }
        }

        public float Crit
        {
            get
            {
				// The fashion key for this stat is SLAttri.Critical, matching the field name on
				// finalAttribute rather than the property name.
				float additionBonus = GetFashionBonus(SLAttri.Critical);
                return (finalAttribute.Critical*(1+additionBonus));
            }
        }

        public float Arp
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.Arp);
                return (finalAttribute.Arp*(1+additionBonus));
            }
        }

        public float Mgp
        {
            get
            {
				float additionBonus = GetFashionBonus(SLAttri.Mgp);
                return (finalAttribute.Mgp*(1+additionBonus));
            }
        }

        public float ScaleValue
        {
            get
            {
                return 1;
            }
        }
        #endregion

        #region PVP
        /// <summary>
        /// Plain storage for ranking values; no method in this class writes them.
        /// </summary>
        public int CurrentPvpRank { get; set; }

        public int TopPvpRank { get; set; }

        public int PowerRank { get; set; }

        public int BonusRank { get; set; }

        public int StageRank { get; set; }

        public int PvpDamageRank { get; set; }

        #endregion


        #region 属性数据

        /// <summary>
        /// Builds a fresh hero from the HeroData row whose HeroType string matches this hero's
        /// type. None of this instance's level, items, equipment or points are carried over. If no
        /// row matches, Find returns null and the constructor throws NullReferenceException.
        /// </summary>
        public HeroInfo GetCopy()
        {
            HeroData hd = LocalData.Instance.HeroDataList.Find((HeroData t) => t.HeroType == this.HeroType.ToString());
            return new HeroInfo(hd);
        }

        /// <summary>
        /// Growth table from the HeroData row. BaseFLAttribute reads it on every access, so
        /// replacing it through AttriGrowth changes base stats immediately.
        /// </summary>
        protected FLAttriGrowth attriGrowth;
        public FLAttriGrowth AttriGrowth
        { 
            get
            {
                return this.attriGrowth;
            }
            set
            {
                this.attriGrowth = value;
            }
        }
        /// <summary>
        /// Recomputed on each read from growth, current level and hero type; nothing caches it.
        /// </summary>
        public FLAttribute BaseFLAttribute
        {
            get
            {
                return FLAttribute.GetFromGrowth(this.attriGrowth, (int)this.CurLevel, this.HeroType);
            }
        }

        /// <summary>
        /// First-level points the player has confirmed. InitClassData creates it empty;
        /// ConfirmUnsavedAttri adds to it, and ResetUserAttri and RebornHero clear it.
        /// </summary>
        protected FLAttribute userBaseFLAttribute;
        public FLAttribute UserBaseFLAttribute
        {
            get
            {
                return this.userBaseFLAttribute;
            }

        }


        /// <summary>
        /// Set only by the HeroData constructor or a subclass, through the protected setter.
        /// </summary>
        private int id;
        public int ID
        {
            get
            {
                return this.id;
            }
            protected set
            {
                this.id = value;
            }
        }
        private string heroName;
        public string HeroName
        {
            get
            {
                return this.heroName;
            }
            protected set
            {
                this.heroName = value;
            }
        }
        private HeroType heroType;
        public HeroType HeroType
        {
            get
            {
                return this.heroType;
            }
            protected set
            {
                this.heroType = value;
            }
        }

        /// <summary>
        /// SkillList holds every unlocked skill. SkillSlotInfo maps slots 1 to 3, seeded with null,
        /// to the skill placed there.
        /// </summary>
        public List<SkillInfo> SkillList = new List<SkillInfo>();
        public Dictionary<int, SkillInfo> SkillSlotInfo = new Dictionary<int, SkillInfo>();
        /// <summary>
        /// GeniusSlotInfo (keys 1 to 6) and GeniusFragList (one key per known genius) are seeded by
        /// InitClassData. GeniusList starts empty and grows through GainNewGenius or loading.
        /// </summary>
        public List<GeniusInfo> GeniusList = new List<GeniusInfo>();
        public List<ArtifactInfo> ArtifactList = new List<ArtifactInfo>();
        public Dictionary<int, GeniusInfo> GeniusSlotInfo = new Dictionary<int, GeniusInfo>();
        /// <summary>
        /// EquipedList and BodyFashionList hold one key per position, with null meaning empty.
        /// Callers index them without ContainsKey checks, so the keys must stay present.
        /// </summary>
        public List<EquipInfo> BagEquipList = new List<EquipInfo>();
        public Dictionary<EquipPos, EquipInfo> EquipedList = new Dictionary<EquipPos, EquipInfo>();
        public List<FashionInfo> BagFashionList = new List<FashionInfo>();
        public Dictionary<FashionPos, FashionInfo> BodyFashionList = new Dictionary<FashionPos, FashionInfo>();
        /// <summary>
        /// One RefineInfo per equipment position. Refine levels belong to the position, not to the
        /// piece worn there.
        /// </summary>
        public Dictionary<EquipPos, RefineInfo> PosRefineData = new Dictionary<EquipPos, RefineInfo>();
        /// <summary>
        /// Item counts keyed by ItemInfo. InitClassData adds every known item at 0 so that
        /// AddNewItem and RemoveItem can read the indexer without a missing-key exception.
        /// </summary>
        public Dictionary<ItemInfo, ObscuredInt> ItemInfoList = new Dictionary<ItemInfo, ObscuredInt>();
        public Dictionary<ObscuredInt, ObscuredInt> GeniusFragList = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// Forge slots 1 to 3. MakeEquipMeltCost keeps one cost per slot, and the equip save
        /// methods store those costs as a three-part comma-separated string.
        /// </summary>
        public Dictionary<int, EquipInfo> MakeEquipList = new Dictionary<int, EquipInfo>();
        public Dictionary<ObscuredInt, ObscuredInt> MakeEquipMeltCost = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// Dungeon id mapped to its pass stage. Every known dungeon is seeded at stage 1, and
        /// RebornHero restores that value.
        /// </summary>
        public Dictionary<int, int> DungeonPassList = new Dictionary<int, int>();
        public List<ChestGenuisInfo> ChestGeniusList = new List<ChestGenuisInfo>();
		
		/// <summary>
		/// UpgradeManager's level, also exposed as FrameID.
		/// </summary>
		public virtual int UpgradeLevel
		{
			get{
				return (int)Singleton<UpgradeManager>.Instance.UpgradeLevel;
			}
		}

        /// <summary>
        /// Anti-Cheat Toolkit obscured types keep level, experience and currency values encoded in
        /// memory. They convert implicitly to and from int or float, which is why casts appear
        /// throughout.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt curLevel;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurLevel
        {
            get
            {
                return this.curLevel;
            }
            protected set
            {
                this.curLevel = value;
            }
        }

        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat curExp;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat CurExp
        {
            get
            {
                return this.curExp;
            }
            private set
            {
                this.curExp = value;
            }
        }

        /// <summary>
        /// True only at MaxLevel with experience at or above the level's requirement minus one.
        /// That is exactly the value AddExp clamps to at the cap.
        /// </summary>
        public bool ReachCurMaxLevel
        {
            get
            {
                return this.CurLevel >= Singleton<CommonData>.Instance.MaxLevel && this.CurExp >= Singleton<CommonData>.Instance.LevelUpDic[this.CurLevel] - 1f;
            }
        }

        /// <summary>
        /// Indexes LevelUpDic by the current level, so a level missing from the table throws
        /// KeyNotFoundException.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LvlUpNeedExp
        {
            get
            {
                return Singleton<CommonData>.Instance.LevelUpDic[this.CurLevel];
            }
        }

        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bagCapacity;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BagCapacity
        {
            get
            {
                return this.bagCapacity;
            }
            private set
            {
                this.bagCapacity = value;
            }
        }

        /// <summary>
        /// Same test AddNewEquipToBag uses to reject new pieces.
        /// </summary>
        public bool IsBagFull
        {
            get
            {
                return this.BagEquipList.Count >= this.BagCapacity;
            }
        }

		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt curMaxStage;
		/// <summary>
		/// Assigning through this setter casts the SetCurMaxStage event. RebornHero and the load
		/// methods write the field directly, so no event fires there.
		/// </summary>
		public virtual CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurMaxStage
		{
			get
			{
				return this.curMaxStage;
			}
			set{
				this.curMaxStage = value;
				Singleton<MessageManager>.Instance.CastEvent("Data", null, this.curMaxStage, "SetCurMaxStage");
			}
		}

        /// <summary>
        /// Fixed at three, matching the three keys seeded into SkillSlotInfo.
        /// </summary>
        public int UnlockedSkillSlotNum
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// One slot to start, one more at max stage 63, another at 123, plus one per rebirth level.
        /// Example: MaxStage 100 and ReBornLevel 2 give 1 + 1 + 2 = 4. GeniusSlotInfo has six keys,
        /// and nothing here caps the count at six.
        /// </summary>
        public int UnlockedGeniusNum
        {
            get
            {
                int num = 1;
                if (Singleton<GameStatisticsData>.Instance.MaxStage >= 63)
                {
                    num++;
                }
                if (Singleton<GameStatisticsData>.Instance.MaxStage >= 123)
                {
                    num++;
                }
                num += (int)Singleton<UpgradeManager>.Instance.ReBornLevel;
                return num;
            }
        }

        /// <summary>
        /// Stage ids whose chest was collected, saved with the common data.
        /// </summary>
        public List<int> StageChestGetList = new List<int>();

        /// <summary>
        /// Set by RefreshData from the statistics max stage.
        /// </summary>
        public bool IsAutoSkill;
        private string userHeroName;
        public string UserHeroName
        {
            get {
                return this.userHeroName;
            }
            set {
                this.userHeroName = value;
            }
        }
		
		public virtual int FrameID
		{
			get
			{
				return this.UpgradeLevel;
			}
		}
        #endregion

        #region //关于属性的情况
		/// <summary>
		/// Pending point allocation not yet confirmed. It is only assigned through
		/// UnSavedAttribute, so it must be set before AddAttri, RecomAddAttri, ConfirmUnsavedAttri,
		/// ResetUserAttri or RebornHero use it.
		/// </summary>
		private FLAttribute unSavedAttri;
		public FLAttribute UnSavedAttribute{
			get
			{
				return unSavedAttri;
			}
			set
			{
				unSavedAttri = value;
			}
		}
		
		/// <summary>
		/// Second-level totals rebuilt by UpdateUniversalData. Every combat stat property reads
		/// this field, so stats reflect whatever the last rebuild computed.
		/// </summary>
		protected SLAttribute finalAttribute;
		public SLAttribute FinalAttribute
		{
			get
			{
				return finalAttribute;
			}
		}
		
		/// <summary>
		/// First-level totals from the same rebuild. They cover base, confirmed points, equipment
		/// colour attributes and jewels only; refine, artifact and pet bonuses go solely into
		/// finalAttribute.
		/// </summary>
		protected FLAttribute finalFLAttribute;
		public virtual FLAttribute FinalFLAttribute
		{
			get
			{
				return finalFLAttribute;
			}
		}

		/// <summary>
		/// Unspent attribute points. AddExp adds 5 per level, ResetUserAttri and RebornHero
		/// recompute it, and AddAttri and MinusAttri move points between it and unSavedAttriNum.
		/// </summary>
		private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt leftAttribute;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt LeftAttribute{
			get
			{
				return leftAttribute;
			}
			set
			{
				leftAttribute = value;
			}
		}

        /// <summary>
        /// Count of points sitting in unSavedAttri. The sum of leftAttribute and this count is kept
        /// constant by AddAttri and MinusAttri.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt unSavedAttriNum;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt UnSavedAttriNum
        {
            get
            {
                return this.unSavedAttriNum;
            }
        }

        private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat gold;
        /// <summary>
        /// Every assignment casts a Data "Gold" event with the old and new values, then runs a full
        /// SaveCommonData, both local and server. Writes to the gold field elsewhere skip both.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Gold
        {
            get
            {
                return this.gold;
            }
            set
            {
                float old = this.gold;
                this.gold = value;
                Singleton<MessageManager>.Instance.CastEvent("Data", old, value, "Gold");
                this.SaveCommonData();
            }
        }

        /// <summary>
        /// Same event-then-save pattern as Gold, under the "Melt" event name.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt meltValue;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt MeltValue
        {
            get
            {
                return this.meltValue;
            }
            set
            {
                int old = this.meltValue;
                this.meltValue = value;
                Singleton<MessageManager>.Instance.CastEvent("Data", old, value, "Melt");
                this.SaveCommonData();
            }
        }

		/// <summary>
		/// Same event-then-save pattern, under the "CurrentHonourChange" event name.
		/// </summary>
		private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt currentHonour;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurrentHonour{
			get
			{
				return this.currentHonour;
			}
			set
			{
				int old = this.currentHonour;
				this.currentHonour = value;
				Singleton<MessageManager>.Instance.CastEvent("Data", old, value, "CurrentHonourChange");
				this.SaveCommonData();
			}
		}
		
		/// <summary>
		/// Same event-then-save pattern, under the "TotalHonourChange" event name.
		/// </summary>
		private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalHonour;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TotalHonour
		{
			get
			{
				return  this.totalHonour;
			}
			set
			{
				int old = this.totalHonour;
				this.totalHonour = value;
				Singleton<MessageManager>.Instance.CastEvent("Data", old, value, "TotalHonourChange");
				this.SaveCommonData();
			}
		}

        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt diamond;
        /// <summary>
        /// An AntiCheat "PreChangeDiamond" event is cast before the value changes. After that come
        /// the Data event with old and new values and a SaveCommonData.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Diamond
        {
            get
            {
                return this.diamond;
            }
            set
            {
                Singleton<MessageManager>.Instance.CastEvent("AntiCheat", "PreChangeDiamond");
                
                int old = diamond;
                this.diamond = value;
                Singleton<MessageManager>.Instance.CastEvent("Data", old, value, "Diamond");
                this.SaveCommonData();
            }
        }

        /// <summary>
        /// Same event-then-save pattern as Gold, under the "FriendCoin" event name.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt friendCoin;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt FriendCoin
        {
            get
            {
                return this.friendCoin;
            }
            set
            {
                int old = this.friendCoin;
                this.friendCoin = value;
                Singleton<MessageManager>.Instance.CastEvent("Data", old, value, "FriendCoin");
                this.SaveCommonData();
            }
        }

        /// <summary>
        /// Plain counters with no events or saves, unlike the currency properties above.
        /// </summary>
        private int bonusScore;
        public int BonusScore
        {
            get
            {
                return this.bonusScore;
            }
            set
            {
                this.bonusScore = value;
            }
        }
        private int winCount;
        public int WinCount
        {
            get
            {
                return this.winCount;
            }
            set
            {
                this.winCount = value;
            }
        }
        private int loseCount;
        public int LoseCount
        {
            get
            {
                return this.loseCount;
            }
            set
            {
                this.loseCount = value;
            }
        }

        /// <summary>
        /// Stored as given; nothing in this class computes it.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt totalPower;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TotalPower
        {
            get
            {
                return this.totalPower;
            }
            set
            {
                this.totalPower = value;
            }
        }

        /// <summary>
        /// Only a subclass can set this, through the protected setter.
        /// </summary>
        private SimpleGuildData mySimpleGuildData;
        public SimpleGuildData MySimpleGuildData
        {
            get
            {
                return this.mySimpleGuildData;
            }
            protected set
            {
                this.mySimpleGuildData = value;
            }
        }
        #endregion

        #region //装备
        /// <summary>
        /// Replaces whatever is in the piece's slot. The old piece gets OnGetOff after the slot is
        /// overwritten, then the new piece gets OnEquiped. The old piece is not returned to
        /// BagEquipList here. JewelManager receives old as null when the slot was empty. The
        /// position must be a seeded key, or the indexer throws.
        /// </summary>
        public void WearEquip(EquipInfo equip)
        {
            EquipInfo old = null;
            if (EquipedList[equip.EquipPosition] == null)
            {
                EquipedList[equip.EquipPosition] = equip;
                equip.OnEquiped();
            }
            else
            {
                old = EquipedList[equip.EquipPosition];
                EquipedList[equip.EquipPosition] = equip;
                old.OnGetOff();
                equip.OnEquiped();
            }
            // Jewels move with the equipment change before the save, so the saved state and the
            // TotalPower recalculation both see the new arrangement.
            Singleton<JewelManager>.Instance.ChangeEquip(old, equip);
            // Reports a behaviour record carrying the piece's colour and position.
            ServerManager.Instance.UserBehavior("穿戴装备", equip.EquipColor.ToString()+" "+equip.EquipPosition.ToString());
            this.SaveEquipData();
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Jewel");
            Singleton<MessageManager>.Instance.CastEvent("Data", old, equip, "ChangeEquip");
        }

        /// <summary>
        /// ContainsKey is true for every seeded position, including empty ones. On an empty slot,
        /// Info is null and OnGetOff throws, so callers pass only occupied positions; RebornHero
        /// does this by collecting non-null positions first.
        /// </summary>
        public void GetOffEquip(EquipPos pos)
        {
            if (this.EquipedList.ContainsKey(pos))
            {
                EquipInfo Info = this.EquipedList[pos];
                Info.OnGetOff();
                this.EquipedList[pos] = null;
                Singleton<JewelManager>.Instance.TakeOffEquip(pos);
                this.SaveEquipData();
                Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Jewel");
                Singleton<MessageManager>.Instance.CastEvent("Data",Info,null,"ChangeEquip");
            }
        }

        public void AddNewEquipToBag(EquipInfo equip)
        {
            AddNewEquipToBag(equip, true);
        }

        /// <summary>
        /// A full bag makes the call return silently, with no event and no save. A piece already in
        /// the bag is not added again, but the save still runs when needSave is true.
        /// </summary>
        public void AddNewEquipToBag(EquipInfo equip, bool needSave)
        {
            if (this.BagEquipList.Count >= this.BagCapacity)
            {
                return;
            }
            if(!this.BagEquipList.Contains(equip))
            {
                this.BagEquipList.Add(equip);
                // When auto-sell is on for the piece's colour, Sell is called right after the add,
                // and no GetEquip event is cast for that piece.
                if (Singleton<GameSetting>.Instance.EquipAutoSellData[equip.EquipColor]) {
                    equip.Sell();
                } else {
                    Singleton<MessageManager>.Instance.CastEvent("Data", null, equip, "GetEquip");
                }
            }
            if(needSave)
			{
            	this.SaveEquipData();
			}
        }
        #endregion

        #region //物品
        /// <summary>
        /// Adds num to the existing count, so the item must already be a key; InitClassData seeds
        /// every item at 0. A negative num is not rejected. For item ID 22 the AntiCheat
        /// PreChangePetCoin event is cast before the count changes.
        /// </summary>
        public void AddNewItem(ItemInfo item, int num)
        {
            if(item.ID == 22)
            {
		        Singleton<MessageManager>.Instance.CastEvent("AntiCheat", "PreChangePetCoin");
            }
            this.ItemInfoList[item] = (int)this.ItemInfoList[item] + num;
            Singleton<MessageManager>.Instance.CastEvent("Data", "ItemChange");
            this.SaveItemData();
        }

        /// <summary>
        /// Acts only when the held count covers num; otherwise it logs and changes nothing.
        /// Example: count 5, num 3, SellPrice 10 leaves 2 items and adds 30 to gold.
        /// </summary>
        public void RemoveItem(ItemInfo item, int num)
        {
            int count = this.ItemInfoList[item];
            if (count >= num)
            {
                if(item.ID == 22)
                {
		            Singleton<MessageManager>.Instance.CastEvent("AntiCheat", "PreChangePetCoin");
                }
                this.ItemInfoList[item] = count - num;
				// Gold is credited through the field, not the Gold setter, so no Gold event fires
				// and common data is not saved by this step.
				this.gold = (float)this.gold + (int)item.SellPrice * num;
				Singleton<MessageManager>.Instance.CastEvent("Data", "ItemChange");
				this.SaveItemData();
                // The consumption log receives the count remaining after removal.
                ChuJianDataLog.LogItemConsume(item.ID, item.Name, num,(int)this.ItemInfoList[item], ChuJianDataLog.ItemConsumeType.Default);
            }
            else
            {
                Debug.Log("物品数量不足");
            }
        }

        #endregion

        #region //时装
        /// <summary>
        /// Mirrors WearEquip for fashion: the new piece replaces the slot occupant, OnGetOff runs
        /// for the old piece and OnEquiped for the new. The role's appearance is refreshed before
        /// the event and save.
        /// </summary>
        public void WearFashion(FashionInfo fashion)
        {
            FashionInfo old = null;
            if (this.BodyFashionList[fashion.FaPosition] == null)
            {
                this.BodyFashionList[fashion.FaPosition] = fashion;
                fashion.OnEquiped();
            }
            else
            {
                old = this.BodyFashionList[fashion.FaPosition];
                this.BodyFashionList[fashion.FaPosition] = fashion;
                old.OnGetOff();
                fashion.OnEquiped();
            }
            Singleton<FashionManager>.Instance.RefreshMyselfRoleFashion();
            Singleton<MessageManager>.Instance.CastEvent("Data", old, fashion, "ChangeFashion");
            this.SaveFashionData();
        }

        /// <summary>
        /// As with GetOffEquip, every seeded position passes ContainsKey, so the position must hold
        /// a piece or OnGetOff is called on null.
        /// </summary>
        public void GetOffFashion(FashionPos pos)
        {
            if (this.BodyFashionList.ContainsKey(pos))
            {
                FashionInfo fashionInfo = this.BodyFashionList[pos];
                fashionInfo.OnGetOff();
                this.BodyFashionList[pos] = null;
                Singleton<FashionManager>.Instance.RefreshMyselfRoleFashion();
                Singleton<MessageManager>.Instance.CastEvent("Data", fashionInfo, null, "ChangeFashion");
                this.SaveFashionData();
            }
        }

        /// <summary>
        /// There is no capacity check for fashion. A duplicate triggers neither event nor save.
        /// </summary>
        public void AddNewFashionToBag(FashionInfo fashion)
        {
            if (!this.BagFashionList.Contains(fashion))
            {
                this.BagFashionList.Add(fashion);
                Singleton<MessageManager>.Instance.CastEvent("Data", null, fashion, "GetFashion");
                this.SaveFashionData();
            }
        }
        #endregion

        #region //技能
        /// <summary>
        /// Duplicates are detected by skill Id through ContainsSkill, so a different SkillInfo
        /// object with the same Id is refused.
        /// </summary>
        public void GainSkill(SkillInfo skill)
        {
            if (!this.ContainsSkill(skill))
            {
                this.SkillList.Add(skill);
                Singleton<MessageManager>.Instance.CastEvent("Data", null, skill, "GainSkill");
                ServerManager.Instance.UserBehavior("技能解锁", "解锁技能"+skill.SkillName);
                this.SaveSkillData();
            }
        }

        /// <summary>
        /// The skill must be in SkillList by List.Contains equality, not by Id, or the call returns
        /// silently. slotId must be a seeded key (1 to 3). The previous occupant is deselected
        /// before the new skill is selected into the slot.
        /// </summary>
        public void EquipSkill(int slotId, SkillInfo skill)
        {
            if (!this.SkillList.Contains(skill))
            {
                return;
            }
            if (this.SkillSlotInfo[slotId] != null)
            {
                this.SkillSlotInfo[slotId].CancelSelect();
            }
            skill.Select(slotId);
            this.SkillSlotInfo[slotId] = skill;
            Singleton<MessageManager>.Instance.CastEvent("Data", "EquipSkill");
            
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Skill");
            this.SaveSkillData();
        }

        /// <summary>
        /// Matches by Id, unlike the List.Contains check in EquipSkill.
        /// </summary>
        public bool ContainsSkill(SkillInfo skill)
        {
            SkillInfo si = this.SkillList.Find((SkillInfo s) => s.Id == skill.Id);
            return si != null;
        }

        /// <summary>
        /// Resets every known skill in place. Slot assignments in SkillSlotInfo are left as they
        /// are.
        /// </summary>
        public void ResetAllSkill()
        {
            foreach (SkillInfo s in this.SkillList)
            {
                s.Reset();
            }
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Skill");
            this.SaveSkillData();
            Singleton<MessageManager>.Instance.CastEvent("Data", "ResetSkill");
        }
        #endregion

        #region //天赋

        /// <summary>
        /// Reads then writes the fragment count for geId, so geId must be a seeded key (one per
        /// genius in GeniusManager.AllGeniusList). Otherwise the read throws KeyNotFoundException.
        /// </summary>
        public void GainGeniusFrag(int geId, int num)
        {
            this.GeniusFragList[geId] = this.GeniusFragList[geId] + num;
			Singleton<MessageManager>.Instance.CastEvent("Data", "GeFragChange");
            
            ServerManager.Instance.UserBehavior("获得天赋碎片", "获得天赋碎片ID:"+geId+" 获得数量:"+num);
            this.SaveGeniusData();
        }

        /// <summary>
        /// Subtracts without checking the balance, so callers must make sure num does not exceed
        /// the current count.
        /// </summary>
        public void ExpendGeniusFrag(int geId, int num)
        {
            this.GeniusFragList[geId] = this.GeniusFragList[geId] - num;
			Singleton<MessageManager>.Instance.CastEvent("Data", "GeFragChange");
            this.SaveGeniusData();
        }

        /// <summary>
        /// Adds and unlocks only when no genius with the same Id is held. It writes nothing to
        /// storage itself; the list is persisted by the next SaveGeniusData.
        /// </summary>
        public void GainNewGenius(GeniusInfo geInfo)
        {
            GeniusInfo ge = this.GeniusList.Find((GeniusInfo t) => t.Id == geInfo.Id);
            if (ge == null) 
            {
                this.GeniusList.Add(geInfo);
				geInfo.Unlock();
				Singleton<MessageManager>.Instance.CastEvent("Data", "GainNewGenius");
            }
        }

        /// <summary>
        /// The slot's previous occupant is flagged unequipped before the new one is flagged
        /// equipped. MyGeniusList filters on that flag. The slot must be a seeded key (1 to 6);
        /// UnlockedGeniusNum is not consulted here.
        /// </summary>
        public void EquipGenius(int slotId, GeniusInfo geInfo)
        {
			GeniusInfo old = this.GeniusSlotInfo[slotId];
			if(old!=null)
            {
                old.IsEquiped = false;
            }
			
            geInfo.IsEquiped = true;

            this.GeniusSlotInfo[slotId] = geInfo;
            Singleton<MessageManager>.Instance.CastEvent("Data", old, geInfo, "EquipGenius");
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Genius");
            this.SaveGeniusData();
        }
		
		/// <summary>
		/// An empty slot makes this a no-op with no event.
		/// </summary>
		public void UnEquipGenius(int slotId)
		{
			GeniusInfo old = this.GeniusSlotInfo[slotId];
			if(old!=null)
            {
                old.IsEquiped = false;
				this.GeniusSlotInfo[slotId]= null;
                Singleton<MessageManager>.Instance.CastEvent("Data", old, null, "UnEquipGenius");
                Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Genius");
            }
		}

        public bool ContainsGenius(GeniusInfo geInfo)
        {
            GeniusInfo ge = this.GeniusList.Find((GeniusInfo g)=>g.Id==geInfo.Id); 
            return ge != null;
        }

        #endregion

        #region //作战记录
        /// <summary>
        /// Looks up the artifact tied to the dungeon and adds it only if no artifact with the same
        /// Id is already held. The event carries placeholder zeros rather than the artifact.
        /// </summary>
        public void UnlockArtifact(int dungeonId)
        {
            ArtifactInfo unlockArtifact = Singleton<ArtifactManager>.Instance.GetArtifactByDungeonId(dungeonId);
            ArtifactInfo ai = this.ArtifactList.Find((ArtifactInfo a) => a.Id == unlockArtifact.Id);
            if (ai != null)
            {
                return;
            }
            this.ArtifactList.Add(unlockArtifact);
            Singleton<MessageManager>.Instance.CastEvent("Data", 0, 0, "UnlockArtifact");
            this.SaveArtifactData();
        }
        #endregion

        #region //强化

        /// <summary>
        /// Knight maps to Spirit, Archer to Agility and Mage to Intelligence. Warrior and any type
        /// not listed fall back to Strength.
        /// </summary>
        public FLAttri GetMainAttri()
        {
            FLAttri mainAttri = FLAttri.Strength;
            switch (this.HeroType)
            {
                case HeroType.Warrior:
                    mainAttri = FLAttri.Strength;
                    break;
                case HeroType.Knight:
                    mainAttri = FLAttri.Spirit;
                    break;
                case HeroType.Archer:
                    mainAttri = FLAttri.Agility;
                    break;
                case HeroType.Mage:
                    mainAttri = FLAttri.Intelligence;
                    break;
            }
            return mainAttri;
        }

		/// <summary>
		/// Levels the position's refine unconditionally; eligibility checks belong to the caller.
		/// Two Data events follow: "Refine" carries the RefineInfo, and "RefineTask" carries a
		/// count of 1.
		/// </summary>
		public void RefineLevelUp(EquipPos pos)
		{
			RefineInfo r = this.PosRefineData[pos];
			r.LevelUp();
			Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Attri");
			Singleton<MessageManager>.Instance.CastEvent("Data", null, r, "Refine");
			Singleton<MessageManager>.Instance.CastEvent("Data", null,  1, "RefineTask");
			this.SaveRefineData();
		}

		/// <summary>
		/// Each pass of the outer loop levels every eligible position once, so levels are spread
		/// round-robin. Example: two equipped positions that can each rise two levels give pass one
		/// +1 each, pass two +1 each, and count 4. The loop ends only when LevelUp eventually makes
		/// every position ineligible.
		/// </summary>
		public void QuickRefine()
		{
			int count = 0;
			while(this.HaveAnyNormalRefine())
			{
				foreach(RefineInfo r in this.PosRefineData.Values)
				{
					if(r.CanLevelUp && !r.ReachMaxLevel && EquipedList[r.EquipPosition]!=null)
					{
						r.LevelUp();
						count ++;
					}
				}
			}

			Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Attri");
			// A single QuickRefine event carries the total number of levels gained, and the refine
			// data is saved once after all passes.
			Singleton<MessageManager>.Instance.CastEvent("Data", null, count, "QuickRefine");
			this.SaveRefineData();
		}

		/// <summary>
		/// A position counts when it can level, is below its maximum and has equipment worn in the
		/// matching EquipedList slot. QuickRefine uses the same three-part test.
		/// </summary>
		public bool HaveAnyNormalRefine()
		{
			foreach(RefineInfo r in this.PosRefineData.Values)
			{
				if(r.CanLevelUp && !r.ReachMaxLevel && EquipedList[r.EquipPosition]!=null)
					return true;
			}
			return false;
		}

        /// <summary>
        /// Raises the position's rank rather than its level, and does not check eligibility itself.
        /// </summary>
        public void RefineRankUp(EquipPos pos)
        {
            RefineInfo r = this.PosRefineData[pos];
            r.RankUp();
            Singleton<MessageManager>.Instance.CastEvent("Data", null, r, "Refine");
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Attri");
            this.SaveRefineData();
        }
        #endregion

        #region //重生
        /// <summary>
        /// Runs in a fixed order. Gold is converted to diamonds and then zeroed; equipment is taken
        /// off and the bag melted; refine and skills are reset; stage and dungeon progress,
        /// artifacts, level, experience and points are reset; non-retained items are emptied and
        /// forge slots regenerated. Last comes the save of refine, dungeon, genius and artifact
        /// data.
        /// </summary>
        public void RebornHero()
        {

            {
                // The exchange must run before Gold is zeroed. Note that it reads
                // User.Me.CurHero.Gold, which matches this hero only when this instance is the
                // current hero.
                int diamondAddNum = this.exchangeGoldToDiamond();
                // The Diamond and Gold setters each run SaveCommonData here, while level,
                // experience and points still hold their pre-rebirth values.
                this.Diamond = (int)this.Diamond + diamondAddNum;
                this.Gold = 0;
				// Positions are collected first so EquipedList is not modified while it is being
				// enumerated. The null check also means GetOffEquip only receives occupied
				// positions.
				List<EquipPos> posList = new List<EquipPos>(); 
                foreach (EquipInfo equip in this.EquipedList.Values)
                {
                    if(equip!=null)
					{
						posList.Add(equip.EquipPosition);
					}
                }
				for(int i = 0; i < posList.Count; i++)
				{
					GetOffEquip(posList[i]);
				}
				// Iterates a snapshot of the bag, so the loop is unaffected by any change Melten
				// makes to BagEquipList.
				List<EquipInfo> tempEquipList = new List<EquipInfo>(); 
                this.BagEquipList.ForEach((EquipInfo equip) =>
                {
                    tempEquipList.Add(equip);
                });
                foreach (EquipInfo equip in tempEquipList)
                {
                    equip.Melten();
                }
            }

            foreach (var kvInfo in this.PosRefineData)
            {
                kvInfo.Value.ResetLevel();
            }

            foreach (SkillInfo skillInfo in this.SkillList)
            {
                skillInfo.Reset();
            }

            // The field is written directly, so the CurMaxStage event does not fire. Every known
            // dungeon goes back to stage 1, the same value InitClassData seeds.
            this.curMaxStage = 1;
            this.DungeonPassList.Clear();
            this.ArtifactList.Clear();
            foreach (int dungeonId in Singleton<DungeonManager>.Instance.AllDungeonList.Keys)
            {
                this.DungeonPassList.Add(dungeonId, 1);
            }
            this.CurLevel = 1;
            this.CurExp = 0;
            this.userBaseFLAttribute.Clear();
            this.unSavedAttriNum = 0;
            this.unSavedAttri.Clear();
            // Unspent points restart at 100 per rebirth level. Example: ReBornLevel 2 gives 200,
            // the same as ResetUserAttri's formula at level 1.
            this.leftAttribute = 100 * Singleton<UpgradeManager>.Instance.ReBornLevel;
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "RefreshAll");
            // Every item key is kept: items flagged NeedRemain keep their count and the rest drop
            // to 0. Later indexer reads on ItemInfoList therefore still find each key.
            Dictionary<ItemInfo, ObscuredInt> tempItems = new Dictionary<ItemInfo, ObscuredInt>();
            foreach (KeyValuePair<ItemInfo, ObscuredInt> kv in this.ItemInfoList)
            {

                if(kv.Key.NeedRemain)
                {
                    tempItems.Add(kv.Key, kv.Value);
                }
                else
                {
                    tempItems.Add(kv.Key, 0);
                }
            }

            // Regenerates the three forge slots, keys 1 to 3 of MakeEquipList.
            Singleton<EquipManager>.Instance.CreateEquipToMake(1);
            Singleton<EquipManager>.Instance.CreateEquipToMake(2);
            Singleton<EquipManager>.Instance.CreateEquipToMake(3);
            // Only refine, dungeon, genius and artifact data are written here; item, skill and
            // attribute changes reach storage through their own save calls.
            this.ItemInfoList = tempItems;
            this.SaveRefineData();
            this.SaveDungeonData();
            this.SaveGeniusData();
            this.SaveArtifactData();
        }

        /// <summary>
        /// Keeps the rate rows whose Id equals the current rebirth level, in table order. It
        /// returns the DiamondNum of the first row whose GoldNum is at least the current gold.
        /// Example: rows (1000 gold, 5) and (5000 gold, 20) with 3000 gold skip the first row and
        /// return 20. At least one row must exist for the level, or indexing at Count - 1 throws.
        /// </summary>
        private int exchangeGoldToDiamond()
        {
            int result = 0;
            // 拿到重生等级匹配的 RebornExchangeRateData
            List<RebornExchangeRate> rebornRateList = new List<RebornExchangeRate>();
            rebornRateList.Clear();
            foreach (var item in LocalData.Instance.RebornExchangeRateData)
            {
                if (item.Id == (int)Singleton<UpgradeManager>.Instance.ReBornLevel)
                {
                    rebornRateList.Add(item);
                }
            }
            foreach (var item in rebornRateList)
            {
                if ((float)User.Me.CurHero.Gold - item.GoldNum <= 0f)
                {
                    result = item.DiamondNum;
                    return result;
                }
            }

            // If gold exceeds every matching row, the last row for this rebirth level is used.
            int rateCount = rebornRateList.Count;
            return rebornRateList[rateCount - 1].DiamondNum;
        }
        #endregion

        #region 升级赠送的属性加点处理
        /// <summary>
        /// Overwrites the confirmed points with the pending set and resets the pending count.
        /// leftAttribute is set to extraAttri, replacing its previous value rather than adding to
        /// it.
        /// </summary>
        public void GetBonusAttriWhenUpgrade(int extraAttri)
        {
			userBaseFLAttribute = unSavedAttri;
            this.unSavedAttriNum = 0;
            this.unSavedAttri.Clear();

            this.leftAttribute = extraAttri;
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "RefreshAll");
            this.SaveAttriData();
        }
        #endregion

        #region //属性面板
        /// <summary>
        /// Adds the pending points to the confirmed ones and reports each non-empty attribute with
        /// its value. It then empties the pending set, so SaveCommonData (left plus pending) now
        /// stores only the true remaining points.
        /// </summary>
        public void ConfirmUnsavedAttri()
        {
            this.userBaseFLAttribute = this.userBaseFLAttribute  + this.unSavedAttri;
            
			Dictionary<FLAttri, float> list = this.unSavedAttri.GetNonEmptyAttriList();
			StringBuilder sb = new StringBuilder();
			// Builds one fragment per non-empty attribute: the attribute's display string, its
			// value, then a fixed suffix and a space.
			foreach(KeyValuePair<FLAttri, float> kv in list)
			{
				sb.Append(AttributeUIUtil.GetFLAttriString(kv.Key));
				sb.Append(kv.Value);
				sb.Append("点 ");
			}
			ServerManager.Instance.UserBehavior("属性加点", sb.ToString());
			
            this.unSavedAttriNum = 0;
            this.unSavedAttri.Clear();

            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Attri");
            this.SaveAttriData();
            this.SaveCommonData();
            Singleton<MessageManager>.Instance.CastEvent("Data", "ConfirmUnsavedAttri");
        }

        /// <summary>
        /// Discards the current pending allocation and redistributes all available points using the
        /// hero type's recommendation. Example: 10 unspent and 5 pending yield a 15-point
        /// recommended allocation, a pending count of 15 and 0 unspent.
        /// </summary>
        public void RecomAddAttri()
        {
            this.unSavedAttri.Clear();
            HeroRecomGrowInfo hrgInfo = new HeroRecomGrowInfo(
                LocalData.Instance.HeroAttriRecomDataList.Find((HeroAttriRecomData t) => t.HeroType == this.HeroType.ToString()));
			
            // The total is read before either counter changes. Adding leftAttribute to the pending
            // count then gives that same total.
            this.unSavedAttri = this.unSavedAttri + hrgInfo.GetRecomAttri((int)this.leftAttribute + this.unSavedAttriNum);
            this.unSavedAttriNum = this.unSavedAttriNum + this.leftAttribute;
            this.leftAttribute = 0;
			
            Singleton<MessageManager>.Instance.CastEvent("Data", "RecomAddAttri");
        }

        /// <summary>
        /// Moves num points from unspent to pending for one attribute, refusing if fewer than num
        /// remain. Example: 3 unspent and AddAttri(Strength, 2) leave 1 unspent and 2 pending.
        /// Nothing is saved; SaveCommonData counts pending points as unspent anyway.
        /// </summary>
        public void AddAttri(FLAttri attri, int num = 1)
        {
            if (this.leftAttribute < num)
            {
                return;
            }
            this.unSavedAttriNum = this.unSavedAttriNum + num;
            this.unSavedAttri.AddAttriValue(attri, num);
            this.leftAttribute = this.leftAttribute - num;
			
            Singleton<MessageManager>.Instance.CastEvent("Data", "AddAttri");
        }

        /// <summary>
        /// The guard compares num with the total pending count across all attributes, not with the
        /// amount pending on this attribute.
        /// </summary>
        public void MinusAttri(FLAttri attri, int num = 1)
        {
            if (this.unSavedAttriNum < num)
            {
                return;
            }
            this.unSavedAttriNum = this.unSavedAttriNum - num;
            this.unSavedAttri.AddAttriValue(attri, -num);
            this.leftAttribute = this.leftAttribute + num;
			
            Singleton<MessageManager>.Instance.CastEvent("Data", "MinusAttri");
        }

        /// <summary>
        /// Rebuilds the totals, then scales HP and both attack stats by the guild tech bonuses, and
        /// finally pushes the totals to the server. Example: HP 1000 with an HP bonus of 0.1
        /// becomes 1100, and MaxHP later applies the fashion bonus on top of that.
        /// </summary>
        public virtual void UpdateFinalAttribute()
        {
            this.UpdateUniversalData();
            this.finalAttribute.HP = this.finalAttribute.HP * (1f + Singleton<GuildDataManager>.Instance.MyCurrentGuildStatus.TechInfo.HPbonusValue);
            this.finalAttribute.PhyAttack = this.finalAttribute.PhyAttack * (1f + Singleton<GuildDataManager>.Instance.MyCurrentGuildStatus.TechInfo.DMGbonusValue);
            this.finalAttribute.MagAttack = this.finalAttribute.MagAttack * (1f + Singleton<GuildDataManager>.Instance.MyCurrentGuildStatus.TechInfo.DMGbonusValue);
			//同步玩家总属性到服务器
			Singleton<ServerDataManager>.Instance.SaveHeroTotalAttri();
        }
		
		
		//更新通用数据
		public void UpdateUniversalData()
		{
			// 基础属性计算
            finalAttribute = BaseFLAttribute.GetSLAttri(this.HeroType);
			// Both totals restart from the base values on each rebuild, so calling it repeatedly
			// does not accumulate.
			finalFLAttribute = BaseFLAttribute;
			
            // 加点属性计算
            finalAttribute = finalAttribute + userBaseFLAttribute.GetSLAttri(this.HeroType);
			finalFLAttribute = finalFLAttribute + userBaseFLAttribute;
			
			// 装备属性计算
			foreach(EquipInfo equip in EquipedList.Values)
			{
				if (equip != null)
				{
					// Each worn piece adds its final second-level attribute, and only its colour
					// attribute goes into the first-level total. Empty slots are skipped.
					finalAttribute = finalAttribute + equip.FinalAttribute;
					finalFLAttribute = finalFLAttribute + equip.ColorAttribute;
				}
			}
			
			// 宝石属性计算
            finalAttribute = finalAttribute + Singleton<JewelManager>.Instance.GetJewelAttribute(this.MyJewelList).GetSLAttri(User.Me.CurHero.HeroType);
            // The jewel attribute is computed twice, once per total. The second-level conversion
            // uses User.Me.CurHero's hero type rather than this instance's.
            finalFLAttribute = finalFLAttribute + Singleton<JewelManager>.Instance.GetJewelAttribute(this.MyJewelList);
			
			
			// 强化属性计算
			foreach (RefineInfo refineInfo in PosRefineData.Values)
			{
				// Refine bonuses are added for every position in PosRefineData, whether or not
				// equipment is worn there.
				finalAttribute = finalAttribute + refineInfo.GetCurFinalRefineAttri(this.HeroType);
			}
			
			// 神器属性加成
			foreach(ArtifactInfo info in ArtifactList)
			{
				finalAttribute = finalAttribute + info.GetFinalAttribute();
			}
			//宠物属性加成
            foreach (KeyValuePair<int, PetInfo> info in Singleton<PetManager>.Instance.CurrentPetSlot)
            {
                if (info.Value != null)
                {
                    // Pet bonuses come from PetManager's current slots, skipping empty ones, and
                    // affect the second-level total only.
                    finalAttribute = finalAttribute + info.Value.GetAttribute();
                }
            }
            // Example: an AttackSpeed total of 0.25 gives 1.3333 × 1.25 ≈ 1.667 attacks per
            // second, an interval of 0.6 s.
            attackSpeed = 1.33333334f * (1f + finalAttribute.AttackSpeed);
			
		}
		
		/// <summary>
		/// Sums the bonus for one attribute over all worn fashion pieces, skipping empty positions
		/// and pieces without that key. With no bonus, 0 is returned and the stat is left unscaled.
		/// </summary>
		public float GetFashionBonus(SLAttri attriType)
		{
			float bonus = 0;
			
			foreach(var kvInfo in this.BodyFashionList)
			{
				if (kvInfo.Value != null)
				if (kvInfo.Value.BonusDic.ContainsKey(attriType))
				{
					bonus = bonus + kvInfo.Value.BonusDic[attriType];
				}
			}
			
			return bonus;
		}

        #endregion

        #region //重置加点属性
        public void ResetUserAttri()
        {
            this.userBaseFLAttribute.Clear();
            // Pending points go back into the pool too, so they are not counted twice.
            this.unSavedAttriNum = 0;
            this.unSavedAttri.Clear();
            // Refunds every point earned: 5 per level above 1, plus 100 per rebirth level.
            // Example: level 21 with one rebirth gives 20 × 5 + 100 = 200.
            this.leftAttribute = ((this.CurLevel - 1) * 5) + (Singleton<UpgradeManager>.Instance.ReBornLevel * 100);
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Attri");
            this.SaveAttriData();
            this.SaveCommonData();
            Singleton<MessageManager>.Instance.CastEvent("Data", "ResetUserAttri");
        }

        /// <summary>
        /// Runs a full UpdateFinalAttribute, server sync included, although the result uses only
        /// base plus confirmed points. The total is truncated to an int.
        /// </summary>
        public int GetFLAttriNum()
        {
            this.UpdateFinalAttribute();
            float result = (BaseFLAttribute + UserBaseFLAttribute).CountTotal();
            return (int)result;
        }
        #endregion

        #region //升级处理
        /// <summary>
        /// 升级需要弹升级特效、 加上升级赠送属性
        /// </summary>
        public void AddExp(float exp)
        {
            // Adds the experience, then levels up while it covers the current level's requirement.
            // Example: needs of 100 then 150, starting at 0 exp, and gaining 300 reach level 2
            // with 200, then level 3 with 50. Two level-ups add 10 unspent points. LevelUpDic
            // needs an entry for every level reached.
            this.CurExp = this.CurExp + exp;
            while (this.CurExp >= Singleton<CommonData>.Instance.LevelUpDic[this.CurLevel])
            {
                // At the level cap, the surplus is clamped to one below the requirement and the
                // loop ends. ReachCurMaxLevel tests for that exact value.
                if (this.CurLevel >= Singleton<CommonData>.Instance.MaxLevel && this.CurExp >= Singleton<CommonData>.Instance.LevelUpDic[this.CurLevel])
                {
                    this.CurExp = Singleton<CommonData>.Instance.LevelUpDic[this.CurLevel] - 1f;
                    break;
                }
                this.CurExp = this.CurExp - Singleton<CommonData>.Instance.LevelUpDic[this.CurLevel];

                this.CurLevel = this.CurLevel + 1;

                this.leftAttribute = this.leftAttribute + 5;
                Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Attri");

                // Each level-up casts its own LevelUp event with the old and new level, so gaining
                // several levels at once fires several events.
                Singleton<MessageManager>.Instance.CastEvent("Data", (int)this.CurLevel - 1, this.CurLevel, "LevelUp");
                DataAnalysisManager.SharedInstance.SetLevel((int)this.CurLevel);
            }

            // Common data is saved once after the loop, not per level.
            this.SaveCommonData();
            Singleton<MessageManager>.Instance.CastEvent("Data", null, this.CurExp, "GainExp");

        }
        #endregion

        
        public void EnlargeBagCap()
        {
            // The cost is looked up by the current capacity before it grows. The deduction and the
            // log therefore read the same EnlargeBagCost entry; with capacity 50 both use
            // EnlargeBagCost[50], and capacity then becomes 60. The balance is not checked here.
            this.Diamond -= Singleton<CommonData>.Instance.EnlargeBagCost[this.BagCapacity];
            ChuJianDataLog.LogConsumeMoney(ChuJianDataLog.MoneyType.Diamond, (int)Singleton<CommonData>.Instance.EnlargeBagCost[this.BagCapacity], (int)User.Me.CurHero.Diamond, ChuJianDataLog.ConsumeChangeType.EnlargeBag, "0");
            this.BagCapacity = (int)this.BagCapacity + 10;
            // The Diamond setter saved before the capacity grew, so the new capacity is saved here.
            this.SaveCommonData();
            Singleton<MessageManager>.Instance.CastEvent("Data", "EnlargeBagCap");
        }

        #region //数据保存相关
        /// <summary>
        /// Identifies the hero; BaseKey prefixes the PlayerPrefs keys used for forge cost and item
        /// data.
        /// </summary>
        private string heroUUID;
        public string HeroUUID
        {
            get { return this.heroUUID; }
            set { this.heroUUID = value; }
        }

        public string BaseKey
        {
            get
            {
                return this.HeroUUID;
            }
        }
        
        /// <summary>
        /// Sets first-run defaults through fields and non-public setters, so no events or saves
        /// fire. Diamond and friend coin are not touched.
        /// </summary>
        public void InitCommonData()
        {
            this.IsAutoSkill = false;
            this.BagCapacity = 50;
            this.curMaxStage = 1;
            this.leftAttribute = 0;
            this.CurLevel = 1;
            this.CurExp = 0;
            this.gold = 0;
            this.meltValue = 0;
            this.currentHonour = 0;
            this.totalHonour = 0;
        }

        /// <summary>
        /// Saves left plus pending points as LeftAttribute, so unconfirmed points come back as
        /// unspent after a reload. Example: 4 unspent and 6 pending save as 10. Writes local data,
        /// a last-save timestamp and the server copy, and returns the object built.
        /// </summary>
        public HeroCommonSaveData SaveCommonData()
        {
            HeroCommonSaveData saveData = new HeroCommonSaveData();
            saveData.BagCapacity = this.BagCapacity;
            saveData.CurMaxStage = this.CurMaxStage;
            saveData.LeftAttribute = (int)this.leftAttribute + (int)this.unSavedAttriNum;
            saveData.CurLevel = this.CurLevel;
            saveData.CurExp = this.CurExp;
            saveData.Gold = this.Gold;
            saveData.FriendCoin = this.FriendCoin;
            saveData.MeltValue = this.MeltValue;
            saveData.CurrentHonour = this.CurrentHonour;
            saveData.TotalHonour = this.TotalHonour;
            saveData.Diamond = this.Diamond;
            saveData.StageChestGetData = StageChestGetList;
            LocalSaveDataManager.Instance.SaveHeroData("_CommonSaveData", saveData);
            LocalSaveDataManager.Instance.SaveDateTime ("_LastSaveTime", ServerManager.Instance.CurrentServerTime);
			Singleton<ServerDataManager>.Instance.SaveHeroCommonData(saveData);
            return saveData;
        }

        /// <summary>
        /// Writes fields directly, so none of the currency events or saves fire while loading. A
        /// missing chest list becomes an empty list; the pending point count is not touched.
        /// </summary>
        public void LoadCommonData()
        {
            HeroCommonSaveData saveData = LocalSaveDataManager.Instance.LoadHeroData<HeroCommonSaveData>("_CommonSaveData");
            this.BagCapacity = saveData.BagCapacity;
            this.curMaxStage = saveData.CurMaxStage;
            this.leftAttribute = saveData.LeftAttribute;
            this.CurLevel = saveData.CurLevel;
            this.CurExp = saveData.CurExp;
            this.gold = saveData.Gold;
            this.friendCoin = saveData.FriendCoin;
            this.meltValue = saveData.MeltValue;
            this.currentHonour = saveData.CurrentHonour;
            this.totalHonour = saveData.TotalHonour;
            this.diamond = saveData.Diamond;
            StageChestGetList = saveData.StageChestGetData == null ? new List<int>() : saveData.StageChestGetData;
        }

        public void InitGeniusData()
        {
        }

        /// <summary>
        /// Saves every held genius, only occupied slots as (slot, genius id) pairs, every fragment
        /// count and the chest genius list. Each is written locally, and all four go to the server
        /// together.
        /// </summary>
        public void SaveGeniusData()
        {
            List<GeniusSaveData> geSaveDataList = new List<GeniusSaveData>();
            foreach (GeniusInfo geInfo in this.GeniusList)
            {
                geSaveDataList.Add(geInfo.GetSaveData());
            }
            List<GeniusSlotSaveData> gsDataList = new List<GeniusSlotSaveData>();
            foreach (var kvInfo in this.GeniusSlotInfo)
            {
                if (kvInfo.Value != null)
                {
                    gsDataList.Add(new GeniusSlotSaveData(kvInfo.Key, kvInfo.Value.Id));
                }
            }
            List<GeniusFragSaveData> gfDataList = new List<GeniusFragSaveData>();
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> kv in this.GeniusFragList)
            {
                gfDataList.Add(new GeniusFragSaveData((int)kv.Key, (int)kv.Value));
            }
            List<ChestGenuisInfo> cgDataList = new List<ChestGenuisInfo>();
            foreach (var kv in ChestGeniusList)
            {
                cgDataList.Add(kv);
            }
            LocalSaveDataManager.Instance.SaveHeroData("_GeniusSaveData", geSaveDataList);
            LocalSaveDataManager.Instance.SaveHeroData("_GeniusSlotSaveData", gsDataList);
            LocalSaveDataManager.Instance.SaveHeroData("_GeniusFragSaveData", gfDataList);
            LocalSaveDataManager.Instance.SaveHeroData("_GeniusChestSaveData", cgDataList);
			Singleton<ServerDataManager>.Instance.SaveHeroGeniusData(geSaveDataList, gsDataList, gfDataList, cgDataList);
        }

        public void LoadGeniusData()
        {
            List<GeniusSaveData> geSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<GeniusSaveData>("_GeniusSaveData");
            List<GeniusSlotSaveData> gsDataList = LocalSaveDataManager.Instance.LoadHeroDataList<GeniusSlotSaveData>("_GeniusSlotSaveData");
            List<GeniusFragSaveData> gfDataList = LocalSaveDataManager.Instance.LoadHeroDataList<GeniusFragSaveData>("_GeniusFragSaveData");
            List<ChestGenuisInfo> cgDataList = LocalSaveDataManager.Instance.LoadHeroDataList<ChestGenuisInfo>("_GeniusChestSaveData");
            this.LoadGeniusData(geSaveDataList, gsDataList, gfDataList, cgDataList);
        }

        /// <summary>
        /// GeniusList and ChestGeniusList are cleared, but GeniusSlotInfo and GeniusFragList are
        /// not. Slots and fragment ids absent from the data keep their previous values. A slot
        /// whose genius id matches no loaded genius becomes null.
        /// </summary>
        public void LoadGeniusData(List<GeniusSaveData> geSaveDataList, List<GeniusSlotSaveData> gsDataList, List<GeniusFragSaveData> gfDataList, List<ChestGenuisInfo> cgDataList)
        {
            this.GeniusList.Clear();
            if (geSaveDataList != null && geSaveDataList.Count > 0)
            {
                foreach (GeniusSaveData gsData in geSaveDataList)
                {
                    this.GeniusList.Add(new GeniusInfo(gsData));
                }
            }

            if (gsDataList != null && gsDataList.Count > 0)
            {
                foreach (GeniusSlotSaveData gsData in gsDataList)
                {
                    this.GeniusSlotInfo[gsData.SlotID] = this.GeniusList.Find((GeniusInfo g) => g.Id == gsData.GeniusID);
                }
            }
            if (gfDataList != null && gfDataList.Count > 0)
            {
                foreach (GeniusFragSaveData gfData in gfDataList)
                {
                    this.GeniusFragList[gfData.GeniusID] = gfData.CurNum;
                }
            }

            this.ChestGeniusList.Clear();
            if (cgDataList != null && cgDataList.Count > 0)
            {
                foreach (ChestGenuisInfo g in cgDataList)
                {
                    this.ChestGeniusList.Add(g);
                }
            }
        }

        public void InitEquipData()
        {

        }

        /// <summary>
        /// Same serialization as SaveEquipData but local only, with the lists and forge-cost string
        /// handed back through the out parameters. Forge costs are joined from keys 1 to 3: costs
        /// 10, 0 and 25 give "10,0,25".
        /// </summary>
        public void SaveEquipData(out List<EquipSaveData> epBagSaveData, out List<EquipSaveData> epWearSaveData, out List<EquipSaveData> forgeEquipData, out string forgeCost)
        {
            List<EquipSaveData> equipBagSaveData = new List<EquipSaveData>();
            foreach (EquipInfo equip in this.BagEquipList)
            {
                equipBagSaveData.Add(equip.GetSaveData());
            }
            epBagSaveData = equipBagSaveData;
            List<EquipSaveData> equipWearSaveData = new List<EquipSaveData>();
            foreach (EquipInfo equip in this.EquipedList.Values)
            {
                if (equip != null)
                {
                    equipWearSaveData.Add(equip.GetSaveData());
                }
            }
            epWearSaveData = equipWearSaveData;
            List<EquipSaveData> makeEquipData = new List<EquipSaveData>();
            foreach (EquipInfo equip in this.MakeEquipList.Values)
            {
                if (equip != null)
                {
                    makeEquipData.Add(equip.GetSaveData());
                }
            }
            forgeEquipData = makeEquipData;
            StringBuilder sbEquipMeltCost = new StringBuilder();
            sbEquipMeltCost.Append((int)MakeEquipMeltCost[1]);
            sbEquipMeltCost.Append(",");
            sbEquipMeltCost.Append((int)MakeEquipMeltCost[2]);
            sbEquipMeltCost.Append(",");
            sbEquipMeltCost.Append((int)MakeEquipMeltCost[3]);
            LocalSaveDataManager.Instance.SaveHeroData("_BagEquipSaveData", equipBagSaveData);
            LocalSaveDataManager.Instance.SaveHeroData("_WearEquipSaveData", equipWearSaveData);
            LocalSaveDataManager.Instance.SaveHeroData("_ForgeEquipSaveData", makeEquipData);
            // The forge-cost string goes to PlayerPrefs under BaseKey rather than through
            // LocalSaveDataManager.
            PlayerPrefs.SetString(BaseKey + "_ForgeEquipCostSaveData",sbEquipMeltCost.ToString());
            forgeCost = sbEquipMeltCost.ToString();
        }

        /// <summary>
        /// Serializes bag, worn and forge equipment (skipping null slots) plus the forge costs,
        /// locally and to the server. MakeEquipMeltCost must hold keys 1 to 3, as InitClassData
        /// seeds them.
        /// </summary>
        public void SaveEquipData()
        {
            List<EquipSaveData> equipBagSaveData = new List<EquipSaveData>();
            foreach (EquipInfo equip in this.BagEquipList)
            {
                equipBagSaveData.Add(equip.GetSaveData());
            }
            List<EquipSaveData> equipWearSaveData = new List<EquipSaveData>();
            foreach (EquipInfo equip in this.EquipedList.Values)
            {
                if (equip != null)
                {
                    equipWearSaveData.Add(equip.GetSaveData());
                }
            }
            List<EquipSaveData> makeEquipData = new List<EquipSaveData>();
            foreach (EquipInfo equip in this.MakeEquipList.Values)
            {
                if (equip != null)
                {
                    makeEquipData.Add(equip.GetSaveData());
                }
            }
            StringBuilder sbEquipMeltCost = new StringBuilder();
            sbEquipMeltCost.Append((int)MakeEquipMeltCost[1]);
            sbEquipMeltCost.Append(",");
            sbEquipMeltCost.Append((int)MakeEquipMeltCost[2]);
            sbEquipMeltCost.Append(",");
            sbEquipMeltCost.Append((int)MakeEquipMeltCost[3]);
            LocalSaveDataManager.Instance.SaveHeroData("_BagEquipSaveData", equipBagSaveData);
            LocalSaveDataManager.Instance.SaveHeroData("_WearEquipSaveData", equipWearSaveData);
            LocalSaveDataManager.Instance.SaveHeroData("_ForgeEquipSaveData", makeEquipData);
            PlayerPrefs.SetString(BaseKey + "_ForgeEquipCostSaveData", sbEquipMeltCost.ToString());
			Singleton<ServerDataManager>.Instance.SaveHeroEquipData(equipBagSaveData, equipWearSaveData, makeEquipData, sbEquipMeltCost.ToString());
        }

        public void LoadEquipData()
        {
            List<EquipSaveData> epBagSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<EquipSaveData>("_BagEquipSaveData");
            List<EquipSaveData> epWearSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<EquipSaveData>("_WearEquipSaveData");
            List<EquipSaveData> forgeEquipDataList = LocalSaveDataManager.Instance.LoadHeroDataList<EquipSaveData>("_ForgeEquipSaveData");
            string forgeCostData = PlayerPrefs.GetString(BaseKey + "_ForgeEquipCostSaveData");
            this.LoadEquipData(epBagSaveDataList, epWearSaveDataList, forgeEquipDataList, forgeCostData);
        }

        /// <summary>
        /// The bag is cleared and rebuilt. Worn pieces go into EquipedList by their own position,
        /// and positions absent from the data keep their previous occupant. Every piece is built
        /// with User.Me.CurHero as owner, not this instance. Forge pieces fill keys 1, 2, 3 in list
        /// order.
        /// </summary>
        public void LoadEquipData(List<EquipSaveData> epBagSaveDataList, List<EquipSaveData> epWearSaveDataList, List<EquipSaveData> forgeEquipDataList, string forgeCostData)
        {
            this.BagEquipList.Clear();
            if (epBagSaveDataList != null && epBagSaveDataList.Count > 0)
            {
                foreach (EquipSaveData data in epBagSaveDataList)
                {
                    this.BagEquipList.Add(new EquipInfo(data, User.Me.CurHero));
                }
            }
            if (epWearSaveDataList != null && epWearSaveDataList.Count > 0)
            {
                foreach (EquipSaveData data in epWearSaveDataList)
                {
                    EquipInfo equip = new EquipInfo(data, User.Me.CurHero);
                    this.EquipedList[equip.EquipPosition] = equip;
                }
            }
            if (forgeEquipDataList != null && forgeEquipDataList.Count > 0)
            {
                int i = 1;
                foreach (EquipSaveData data in forgeEquipDataList)
                {
                    EquipInfo equip = new EquipInfo(data, User.Me.CurHero);
                    this.MakeEquipList[i] = equip;
                    i++;
                }
            }
            // forgeCostData must be comma-separated integers; only the first three entries are
            // used. int.Parse throws FormatException on anything else, including an empty entry.
            string[] meltCosts = forgeCostData.Split(',');
            for (int i = 0; i < meltCosts.Length; i++)
            {
                if(i < 3)
                {
                    this.MakeEquipMeltCost[i + 1] = int.Parse(meltCosts[i]);
                }
            }
        }
        
        /// <summary>
        /// Saves every bag fashion and each non-null worn piece, locally and to the server.
        /// </summary>
        public void SaveFashionData()
        {
            List<FashionSaveData> bagFashionSaveDataList = new List<FashionSaveData>();
            foreach (FashionInfo fashion in this.BagFashionList)
            {
                bagFashionSaveDataList.Add(fashion.GetSaveData());
            }
            List<FashionSaveData> faWearSaveDataList = new List<FashionSaveData>();
            foreach (FashionInfo fashion in this.BodyFashionList.Values)
            {
                if (fashion != null)
                {
                    faWearSaveDataList.Add(fashion.GetSaveData());
                }
            }
            LocalSaveDataManager.Instance.SaveHeroData("_BagFashionSaveData", bagFashionSaveDataList);
            LocalSaveDataManager.Instance.SaveHeroData("_WearFashionSaveData", faWearSaveDataList);
            Singleton<ServerDataManager>.Instance.SaveHeroFashionData(bagFashionSaveDataList, faWearSaveDataList);
        }

        public void LoadFashionData()
        {
            List<FashionSaveData> bagFashionSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<FashionSaveData>("_BagFashionSaveData");
            List<FashionSaveData> faWearSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<FashionSaveData>("_WearFashionSaveData");
            this.LoadFashionData(bagFashionSaveDataList, faWearSaveDataList);
        }

        /// <summary>
        /// The bag list is cleared and each piece rebuilt from its FashionId through
        /// FashionManager. Worn pieces go to their own FaPosition; positions absent from the data
        /// are not cleared.
        /// </summary>
        public void LoadFashionData(List<FashionSaveData> bagFashionSaveDataList, List<FashionSaveData> faWearSaveDataList)
        {
            this.BagFashionList.Clear();
            if (bagFashionSaveDataList != null && bagFashionSaveDataList.Count > 0)
            {
                foreach (FashionSaveData fsData in bagFashionSaveDataList)
                {
                    this.BagFashionList.Add(Singleton<FashionManager>.Instance.GetFashionCopy(fsData.FashionId));
                }
            }
            if (faWearSaveDataList != null && faWearSaveDataList.Count > 0)
            {
                foreach (FashionSaveData fsData in faWearSaveDataList)
                {
                    FashionInfo fashion = Singleton<FashionManager>.Instance.GetFashionCopy(fsData.FashionId);
                    this.BodyFashionList[fashion.FaPosition] = fashion;
                }
            }
        }

        /// <summary>
        /// Needs at least three skills for the hero type. Copies of the first three are gained and
        /// placed in slots 1 to 3; since GainSkill and EquipSkill each save, this writes skill data
        /// six times.
        /// </summary>
        public void InitSkillData()
        {
            List<SkillInfo> skillList = Singleton<SkillManager>.Instance.GetHeroAllSkillList(this.HeroType);
            SkillInfo skill1 = skillList[0].GetCopy();
            this.GainSkill(skill1);
            this.EquipSkill(1, skill1);

            SkillInfo skill2 = skillList[1].GetCopy();
            this.GainSkill(skill2);
            this.EquipSkill(2, skill2);

            SkillInfo skill3 = skillList[2].GetCopy();
            this.GainSkill(skill3);
            this.EquipSkill(3, skill3);
        }

        /// <summary>
        /// Same serialization as SaveSkillData, but local only, returning the lists through the out
        /// parameters.
        /// </summary>
        public void SaveSkillData(out List<SkillSaveData> outSkillSaveData, out List<SkillSlotSaveData> outssDataList)
        {
            List<SkillSaveData> skillSaveDataList = new List<SkillSaveData>();
            foreach (SkillInfo skill in this.SkillList)
            {
                skillSaveDataList.Add(skill.GetSaveData());
            }
            List<SkillSlotSaveData> ssDataList = new List<SkillSlotSaveData>();
            foreach (var kvInfo in this.SkillSlotInfo)
            {
                if (kvInfo.Value != null)
                {
                    ssDataList.Add(new SkillSlotSaveData(kvInfo.Key, kvInfo.Value.Id));
                }
            }
            LocalSaveDataManager.Instance.SaveHeroData("_SkillSaveData", skillSaveDataList);
            LocalSaveDataManager.Instance.SaveHeroData("_SkillSlotSaveData", ssDataList);
            outSkillSaveData = skillSaveDataList;
            outssDataList = ssDataList;
        }

        public void SaveSkillData()
        {
            List<SkillSaveData> skillSaveDataList = new List<SkillSaveData>();
            foreach (SkillInfo skill in this.SkillList)
            {
                skillSaveDataList.Add(skill.GetSaveData());
            }
            List<SkillSlotSaveData> ssDataList = new List<SkillSlotSaveData>();
            foreach (var kvInfo in this.SkillSlotInfo)
            {
                if (kvInfo.Value != null)
                {
                    ssDataList.Add(new SkillSlotSaveData(kvInfo.Key, kvInfo.Value.Id));
                }
            }
            LocalSaveDataManager.Instance.SaveHeroData("_SkillSaveData", skillSaveDataList);
            LocalSaveDataManager.Instance.SaveHeroData("_SkillSlotSaveData", ssDataList);
			Singleton<ServerDataManager>.Instance.SaveHeroSkillData(skillSaveDataList, ssDataList);
        }

        public void LoadSkillData()
        {
            List<SkillSaveData> skillSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<SkillSaveData>("_SkillSaveData");
            List<SkillSlotSaveData> ssDataList = LocalSaveDataManager.Instance.LoadHeroDataList<SkillSlotSaveData>("_SkillSlotSaveData");
            this.LoadSkillData(skillSaveDataList, ssDataList);
        }

        /// <summary>
        /// Replaces SkillList with skills built from the data, then restores the slots. Each slot's
        /// SkillID must match a loaded skill, because the found skill is selected without a null
        /// check. Slots absent from the data are not cleared.
        /// </summary>
        public void LoadSkillData(List<SkillSaveData> skillSaveDataList, List<SkillSlotSaveData> ssDataList)
        {
            this.SkillList.Clear();
            if (skillSaveDataList != null && skillSaveDataList.Count > 0)
            {
                foreach (SkillSaveData skillData in skillSaveDataList)
                {
                    SkillInfo si = new SkillInfo(skillData);
                    this.SkillList.Add(si);
                }
            }
            if (ssDataList != null && ssDataList.Count > 0)
            {
                foreach (SkillSlotSaveData ssData in ssDataList)
                {
                    SkillInfo skill = this.SkillList.Find((SkillInfo s) => s.Id == ssData.SkillID);
                    this.SkillSlotInfo[ssData.SlotID] = skill;
                    skill.Select(ssData.SlotID);
                }
            }
        }

        public void InitRefineData()
        {

        }

        /// <summary>
        /// Positions are saved by enum name so LoadRefineData can parse them back. The server call
        /// takes no arguments.
        /// </summary>
        public void SaveRefineData()
        {
            List<RefineAttriSaveData> refineSaveDataList = new List<RefineAttriSaveData>();
            foreach (RefineInfo info in this.PosRefineData.Values)
            {
                RefineAttriSaveData refinedata = new RefineAttriSaveData();
                refinedata.Position = info.EquipPosition.ToString();
                refinedata.CurrentLevel = info.CurLevel;
                refinedata.CurrentRank = info.CurRank;
                refineSaveDataList.Add(refinedata);
            }
            LocalSaveDataManager.Instance.SaveHeroData("_RefineSaveData", refineSaveDataList);
            Singleton<ServerDataManager>.Instance.SaveHeroRefineData();
        }

        /// <summary>
        /// PosRefineData is cleared and holds only positions present in the save. A duplicate
        /// position makes Add throw ArgumentException, and an unknown name makes Enum.Parse throw.
        /// </summary>
        public void LoadRefineData()
        {
            this.PosRefineData.Clear();
            List<RefineAttriSaveData> refineSaveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<RefineAttriSaveData>("_RefineSaveData");
            if (refineSaveDataList != null && refineSaveDataList.Count > 0)
            {
                foreach (RefineAttriSaveData data in refineSaveDataList)
                {
                    EquipPos pos = (EquipPos)Enum.Parse(typeof(EquipPos), data.Position);
                    this.PosRefineData.Add(pos, new RefineInfo(data));
                }
            }
        }

        public void InitItemData()
        {

        }

        /// <summary>
        /// Encodes items as id#count pairs joined by commas, for example "5#3,9#0". The trailing
        /// comma is trimmed with Substring, which needs at least one entry; InitClassData provides
        /// that by seeding every item.
        /// </summary>
        public void SaveItemData(out string outSaveData)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<ItemInfo, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> kv in this.ItemInfoList)
            {
                sb.Append(kv.Key.ID);
                sb.Append("#");
                sb.Append((int)kv.Value);
                sb.Append(",");
            }
            string saveStr = sb.ToString();
            saveStr = saveStr.Substring(0, saveStr.Length - 1);
            PlayerPrefs.SetString(BaseKey + "_ItemSaveData", saveStr);
            outSaveData = saveStr;
        }

        /// <summary>
        /// Same encoding, written to PlayerPrefs and to the server.
        /// </summary>
        public void SaveItemData()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<ItemInfo, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> kv in this.ItemInfoList)
            {
                sb.Append(kv.Key.ID);
                sb.Append("#");
                sb.Append((int)kv.Value);
                sb.Append(",");
            }
            string saveStr = sb.ToString();
            saveStr = saveStr.Substring(0, saveStr.Length - 1);
            PlayerPrefs.SetString(BaseKey + "_ItemSaveData", saveStr);
			Singleton<ServerDataManager>.Instance.SaveHeroItemData(saveStr);
        }

        /// <summary>
        /// Does nothing when no item key exists. Otherwise each id#count pair is parsed and stored;
        /// every id must exist in AllItemDic, and a malformed pair throws.
        /// </summary>
        public void LoadItemData()
        {
            if (PlayerPrefs.HasKey(BaseKey+"_ItemSaveData"))
            {
                string saveStr = PlayerPrefs.GetString(BaseKey + "_ItemSaveData");
                string[] itemList = saveStr.Split(',');
                for (int i = 0; i < itemList.Length; i++)
                {
                    string[] itemTmp = itemList[i].Split('#');
                    int id = int.Parse(itemTmp[0]);
                    int num = int.Parse(itemTmp[1]);
                    this.ItemInfoList[Singleton<ItemManager>.Instance.AllItemDic[id]] = num;
                }
            }
        }

        public void InitAttriData()
        {

        }

        /// <summary>
        /// Copies the six confirmed attributes, saves them locally and returns them through the out
        /// parameter, without a server write.
        /// </summary>
        public void SaveAttriData(out UserAttriSaveData outSaveData)
        {
            UserAttriSaveData data = new UserAttriSaveData();
            data.Strength = this.userBaseFLAttribute.Strength;
            data.Spirit = this.userBaseFLAttribute.Spirit;
            data.Intelligence = this.userBaseFLAttribute.Intelligence;
            data.Agility = this.userBaseFLAttribute.Agility;
            data.Stamina = this.userBaseFLAttribute.Stamina;
            data.Luck = this.userBaseFLAttribute.Luck;
            LocalSaveDataManager.Instance.SaveHeroData("_UserAttriSaveData", data);
            outSaveData = data;
        }

        public void SaveAttriData()
        {
            UserAttriSaveData data = new UserAttriSaveData();
            data.Strength = this.userBaseFLAttribute.Strength;
            data.Spirit = this.userBaseFLAttribute.Spirit;
            data.Intelligence = this.userBaseFLAttribute.Intelligence;
            data.Agility = this.userBaseFLAttribute.Agility;
            data.Stamina = this.userBaseFLAttribute.Stamina;
            data.Luck = this.userBaseFLAttribute.Luck;
            LocalSaveDataManager.Instance.SaveHeroData("_UserAttriSaveData", data);
			Singleton<ServerDataManager>.Instance.SaveHeroAttriData(this.userBaseFLAttribute);
        }

        /// <summary>
        /// Writes into the existing userBaseFLAttribute, so it must already exist; InitClassData
        /// creates it.
        /// </summary>
        public void LoadAttriData()
        {
            UserAttriSaveData data = LocalSaveDataManager.Instance.LoadHeroData<UserAttriSaveData>("_UserAttriSaveData");
            this.userBaseFLAttribute.Strength = data.Strength;
            this.userBaseFLAttribute.Spirit = data.Spirit;
            this.userBaseFLAttribute.Intelligence = data.Intelligence;
            this.userBaseFLAttribute.Agility = data.Agility;
            this.userBaseFLAttribute.Stamina = data.Stamina;
            this.userBaseFLAttribute.Luck = data.Luck;
        }

        public void InitArtifactData()
        {

        }

        public void SaveArtifactData()
        {
            List<ArtifactSaveData> saveDataList = new List<ArtifactSaveData>();
            foreach (ArtifactInfo info in this.ArtifactList)
            {
                saveDataList.Add(info.GetSaveData());
            }
            LocalSaveDataManager.Instance.SaveHeroData("_ArtifactSaveData", saveDataList);
			Singleton<ServerDataManager>.Instance.SaveHeroArtifactData(saveDataList);
        }

        /// <summary>
        /// Replaces ArtifactList entirely with the saved artifacts.
        /// </summary>
        public void LoadArtifactData()
        {
            this.ArtifactList.Clear();
            List<ArtifactSaveData> saveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<ArtifactSaveData>("_ArtifactSaveData");
            if (saveDataList != null && saveDataList.Count > 0)
            {
                foreach (ArtifactSaveData data in saveDataList)
                {
                    this.ArtifactList.Add(new ArtifactInfo(data));
                }
            }
        }

        public void InitDungeonData()
        {

        }

        public void SaveDungeonData()
        {
            List<DungeonSaveData> saveDataList = new List<DungeonSaveData>();
            foreach (KeyValuePair<int,int> kv in this.DungeonPassList)
            {
                DungeonSaveData data = new DungeonSaveData();
                data.DungeonId = kv.Key;
                data.PassStageId = kv.Value;
                saveDataList.Add(data);
            }
            LocalSaveDataManager.Instance.SaveHeroData("_DungeonSaveData", saveDataList);
			Singleton<ServerDataManager>.Instance.SaveHeroDungeonData(saveDataList);
        }

        /// <summary>
        /// Overwrites the pass stage for each saved dungeon; others keep their seeded stage 1.
        /// ForEach runs on the returned list directly, so LoadHeroDataList must return a non-null
        /// list here.
        /// </summary>
        public void LoadDungeonData()
        {
            List<DungeonSaveData> saveDataList = LocalSaveDataManager.Instance.LoadHeroDataList<DungeonSaveData>("_DungeonSaveData");
            saveDataList.ForEach((DungeonSaveData duSaveData) =>
            {
                this.DungeonPassList[duSaveData.DungeonId] = duSaveData.PassStageId;
            });
        }

        /// <summary>
        /// Seeds every slot dictionary with its fixed keys: 8 equipment positions, 3 forge slots, 6
        /// fashion positions, all items, 3 skill slots, 8 refine positions, every genius and 6
        /// genius slots, plus every dungeon. Only EquipedList is cleared first, so a second call on
        /// the same instance throws ArgumentException on the first duplicate Add.
        /// </summary>
        protected void InitClassData()
        {
            this.EquipedList.Clear();
            this.EquipedList.Add(EquipPos.Armour, null);
            this.EquipedList.Add(EquipPos.Boots, null);
            this.EquipedList.Add(EquipPos.Glove, null);
            this.EquipedList.Add(EquipPos.Helmet, null);
            this.EquipedList.Add(EquipPos.Necklace, null);
            this.EquipedList.Add(EquipPos.OHWeapon, null);
            this.EquipedList.Add(EquipPos.Ring, null);
            this.EquipedList.Add(EquipPos.Weapon, null);

            this.MakeEquipList.Add(1, null);
            this.MakeEquipList.Add(2, null);
            this.MakeEquipList.Add(3, null);

            this.MakeEquipMeltCost.Add(1, 0);
            this.MakeEquipMeltCost.Add(2, 0);
            this.MakeEquipMeltCost.Add(3, 0);

            this.BodyFashionList.Add(FashionPos.Belt, null);
            this.BodyFashionList.Add(FashionPos.Bracer, null);
            this.BodyFashionList.Add(FashionPos.Helmet, null);
            this.BodyFashionList.Add(FashionPos.Mask, null);
            this.BodyFashionList.Add(FashionPos.Weapon, null);
            this.BodyFashionList.Add(FashionPos.Wing, null);

            // Every item known to ItemManager starts at count 0, which the item methods and
            // SaveItemData depend on.
            List<ItemInfo> itemList = Singleton<ItemManager>.Instance.AllItemDic.Values.ToList<ItemInfo>();
            itemList.ForEach(delegate(ItemInfo item) {
                this.ItemInfoList.Add(item, 0);
            });


            this.SkillSlotInfo.Add(1, null);
            this.SkillSlotInfo.Add(2, null);
            this.SkillSlotInfo.Add(3, null);

            this.PosRefineData.Add(EquipPos.Armour, new RefineInfo(EquipPos.Armour));
            this.PosRefineData.Add(EquipPos.Boots, new RefineInfo(EquipPos.Boots));
            this.PosRefineData.Add(EquipPos.Glove, new RefineInfo(EquipPos.Glove));
            this.PosRefineData.Add(EquipPos.Helmet, new RefineInfo(EquipPos.Helmet));
            this.PosRefineData.Add(EquipPos.Necklace, new RefineInfo(EquipPos.Necklace));
            this.PosRefineData.Add(EquipPos.OHWeapon, new RefineInfo(EquipPos.OHWeapon));
            this.PosRefineData.Add(EquipPos.Ring, new RefineInfo(EquipPos.Ring));
            this.PosRefineData.Add(EquipPos.Weapon, new RefineInfo(EquipPos.Weapon));

            // One zero fragment count per genius, so fragment gain and spend can read the indexer.
            Singleton<GeniusManager>.Instance.AllGeniusList.ForEach(delegate(GeniusInfo geInfo) {
                this.GeniusFragList.Add(geInfo.Id, 0);
            });

            this.GeniusSlotInfo.Add(1, null);
            this.GeniusSlotInfo.Add(2, null);
            this.GeniusSlotInfo.Add(3, null);
            this.GeniusSlotInfo.Add(4, null);
            this.GeniusSlotInfo.Add(5, null);
            this.GeniusSlotInfo.Add(6, null);
            foreach (int dungeonId in Singleton<DungeonManager>.Instance.AllDungeonList.Keys)
            {
                this.DungeonPassList.Add(dungeonId, 1);
            }

            this.userBaseFLAttribute = new FLAttribute();
        }

        /// <summary>
        /// Sets up a brand-new hero. Only InitSkillData and InitCommonData have bodies; the other
        /// Init methods are empty.
        /// </summary>
        public void InitHeroData()
        {
            this.InitAttriData();
            this.InitGeniusData();
            this.InitEquipData();
            this.InitSkillData();
            this.InitRefineData();
            this.InitArtifactData();
            this.InitCommonData();
            this.InitItemData();
        }

        /// <summary>
        /// Writes every category; each of these save overloads also pushes its data to the server.
        /// </summary>
        public void SaveHeroData()
        {
            this.SaveAttriData();
            this.SaveGeniusData();
            this.SaveEquipData();
            this.SaveSkillData();
            this.SaveRefineData();
            this.SaveArtifactData();
            this.SaveCommonData();
            this.SaveItemData();
            this.SaveDungeonData();
            this.SaveFashionData();
        }

        /// <summary>
        /// Restores every category from local storage. Equipment loads before common data, and both
        /// depend on User.Me.CurHero being set for owner references.
        /// </summary>
        public void LoadHeroData()
        {
            this.LoadAttriData();
            this.LoadGeniusData();
            this.LoadEquipData();
            this.LoadSkillData();
            this.LoadRefineData();
            this.LoadArtifactData();
            this.LoadCommonData();
            this.LoadItemData();
            this.LoadDungeonData();
            this.LoadFashionData();

        }

        /// <summary>
        /// Auto skill turns on once the statistics max stage is above 8: stage 9 enables it, stage
        /// 8 does not.
        /// </summary>
        public void RefreshData()
        {
            if (Singleton<GameStatisticsData>.Instance.MaxStage > 8)
            {
                IsAutoSkill = true;
            }
            else
            {
                IsAutoSkill = false;
            }
        }
        
		//服务器数据
        public void LoadServerData(LitJson.JsonData data)
        {
            // HeroCommonSaveData  
            LitJson.JsonData heroCommonJsonData = data["heroCommonData"];
            // The common block parses each JSON value's string form. Gold, MeltValue,
            // CurrentHonour, TotalHonour, FriendCoin and Diamond are set through their public
            // setters, so each one casts its event and runs SaveCommonData mid-load with partly
            // loaded values; Diamond also casts its AntiCheat event.
            this.BagCapacity = int.Parse(heroCommonJsonData["BagCapacity"].ToString());
            this.curMaxStage = int.Parse(heroCommonJsonData["CurMaxStage"].ToString());
            this.LeftAttribute = int.Parse(heroCommonJsonData["LeftAttribute"].ToString());
            this.CurLevel = int.Parse(heroCommonJsonData["CurLevel"].ToString());
            this.CurExp = float.Parse(heroCommonJsonData["CurExp"].ToString());
            this.Gold = float.Parse(heroCommonJsonData["Gold"].ToString());
            this.MeltValue = int.Parse(heroCommonJsonData["MeltValue"].ToString());
            this.CurrentHonour = int.Parse(heroCommonJsonData["CurrentHonour"].ToString());
            this.TotalHonour = int.Parse(heroCommonJsonData["TotalHonour"].ToString());
            this.FriendCoin = int.Parse(heroCommonJsonData["FriendCoin"].ToString());
            this.Diamond = int.Parse(heroCommonJsonData["Diamond"].ToString());
            // The chest list comes from a string form parsed by DBHelper, unlike the local path,
            // which stores the list directly.
            this.StageChestGetList = DBHelper.GetIntListFromString(heroCommonJsonData["StageChestData"].ToString());
              
            // HeroEquipSaveData
            LitJson.JsonData heroEquipJsonData = data["heroEquipData"];
            List<EquipSaveData> epBagSaveDataList = JsonHelper.JsonToClasses<EquipSaveData>(heroEquipJsonData["BagEquipData"].ToString());
            List<EquipSaveData> epWearSaveDataList = JsonHelper.JsonToClasses<EquipSaveData>(heroEquipJsonData["WearEquipData"].ToString());
            List<EquipSaveData> forgeEquipDataList = JsonHelper.JsonToClasses<EquipSaveData>(heroEquipJsonData["ForgeEquipData"].ToString());
            string forgeCostData = heroEquipJsonData["ForgeCostData"].ToString();
            // Equipment, fashion, genius and skill blocks reuse the same load overloads as the
            // local path, so the same merge rules apply.
            this.LoadEquipData(epBagSaveDataList, epWearSaveDataList, forgeEquipDataList, forgeCostData);

            // HeroFashionSaveData
            LitJson.JsonData heroFashionJsonData = data["heroFashionData"];
            List<FashionSaveData> bagFashionSaveDataList = JsonHelper.JsonToClasses<FashionSaveData>(heroFashionJsonData["BagFashionData"].ToString());
            List<FashionSaveData> faWearSaveDataList = JsonHelper.JsonToClasses<FashionSaveData>(heroFashionJsonData["WearFashionData"].ToString());
            this.LoadFashionData(bagFashionSaveDataList, faWearSaveDataList);

            // HeroGeniusSaveData
            LitJson.JsonData heroGeniusJsonData = data["heroGeniusData"];
            List<GeniusSaveData> geSaveDataList = JsonHelper.JsonToClasses<GeniusSaveData>(heroGeniusJsonData["GeniusData"].ToString());
            List<GeniusSlotSaveData> gsDataList = JsonHelper.JsonToClasses<GeniusSlotSaveData>(heroGeniusJsonData["GeniusSlotData"].ToString());
            List<GeniusFragSaveData> gfDataList = JsonHelper.JsonToClasses<GeniusFragSaveData>(heroGeniusJsonData["GeniusFragData"].ToString());
            List<ChestGenuisInfo> cgDataList = JsonHelper.JsonToClasses<ChestGenuisInfo>(heroGeniusJsonData["GeniusChestData"].ToString());
            this.LoadGeniusData(geSaveDataList, gsDataList, gfDataList, cgDataList);

            // SkillSaveData
            LitJson.JsonData heroSkillJsonData = data["heroSkillData"];
            List<SkillSaveData> skillSaveDataList = JsonHelper.JsonToClasses<SkillSaveData>(heroSkillJsonData["SkillData"].ToString());
            List<SkillSlotSaveData> ssDataList = JsonHelper.JsonToClasses<SkillSlotSaveData>(heroSkillJsonData["SkillSlotData"].ToString());
            this.LoadSkillData(skillSaveDataList, ssDataList);

            // RefineAttriSaveData
            this.PosRefineData.Clear();
            LitJson.JsonData heroRefineJsonData = data["heroRefineData"];
            // The node is treated as an array before Count and indexing. PosRefineData was cleared
            // just above, so only positions in the payload remain.
            heroRefineJsonData.SetJsonType(LitJson.JsonType.Array);
            for (int i = 0; i < heroRefineJsonData.Count; i ++)
            {
                LitJson.JsonData itemData = heroRefineJsonData[i];
                RefineAttriSaveData refinedata = new RefineAttriSaveData();
                refinedata.Position = itemData["Position"].ToString();
                refinedata.CurrentLevel = int.Parse(itemData["CurrentLevel"].ToString());
                refinedata.CurrentRank = int.Parse(itemData["CurrentRank"].ToString());
                EquipPos pos = (EquipPos)Enum.Parse(typeof(EquipPos), refinedata.Position);
                this.PosRefineData.Add(pos, new RefineInfo(refinedata));
            }

            // ItemSaveData
            LitJson.JsonData heroItemJsonData = data["heroItemData"];
            // Uses the same id#count comma format as SaveItemData, with the same parsing
            // requirements as LoadItemData.
            string saveStr = heroItemJsonData["ItemData"].ToString();
            string[] itemList = saveStr.Split(',');
            for (int i = 0; i < itemList.Length; i++)
            {
                string[] itemTmp = itemList[i].Split('#');
                int id = int.Parse(itemTmp[0]);
                int num = int.Parse(itemTmp[1]);
                this.ItemInfoList[Singleton<ItemManager>.Instance.AllItemDic[id]] = num;
            }

            // UserAttriSaveData
            LitJson.JsonData heroAttriJsonData = data["heroAttriData"];
            // Unlike LoadAttriData, a new FLAttribute replaces the confirmed points instead of
            // writing into the existing object.
            this.userBaseFLAttribute = new FLAttribute();
            this.userBaseFLAttribute.Strength = float.Parse(heroAttriJsonData["Strength"].ToString());
            this.userBaseFLAttribute.Spirit = float.Parse(heroAttriJsonData["Spirit"].ToString());
            this.userBaseFLAttribute.Intelligence = float.Parse(heroAttriJsonData["Intelligence"].ToString());
            this.userBaseFLAttribute.Agility = float.Parse(heroAttriJsonData["Agility"].ToString());
            this.userBaseFLAttribute.Stamina = float.Parse(heroAttriJsonData["Stamina"].ToString());
            this.userBaseFLAttribute.Luck = float.Parse(heroAttriJsonData["Luck"].ToString());

            // ArtifactSaveData
            LitJson.JsonData heroArtifactJsonData = data["heroArtifactData"];
            // Artifacts are rebuilt field by field from the JSON, with ArtifactId and
            // ArtifactLevel mapped onto Id and Level.
            this.ArtifactList.Clear();
            heroArtifactJsonData.SetJsonType(LitJson.JsonType.Array);
            for (int i = 0; i < heroArtifactJsonData.Count; i++)
            {
                LitJson.JsonData itemData = heroArtifactJsonData[i];
                ArtifactSaveData artifactData = new ArtifactSaveData();
                artifactData.Id = int.Parse(itemData["ArtifactId"].ToString());
                artifactData.Level = int.Parse(itemData["ArtifactLevel"].ToString());
                artifactData.IsActivateAttri1 = bool.Parse(itemData["IsActivateAttri1"].ToString());
                artifactData.IsActivateAttri2 = bool.Parse(itemData["IsActivateAttri2"].ToString());
                artifactData.IsActivateAttri3 = bool.Parse(itemData["IsActivateAttri3"].ToString());
                artifactData.IsActivateAttri4 = bool.Parse(itemData["IsActivateAttri4"].ToString());
                artifactData.IsDoubleAttri1 = bool.Parse(itemData["IsDoubleAttri1"].ToString());
                artifactData.IsDoubleAttri2 = bool.Parse(itemData["IsDoubleAttri2"].ToString());
                artifactData.IsDoubleAttri3 = bool.Parse(itemData["IsDoubleAttri3"].ToString());
                artifactData.IsDoubleAttri4 = bool.Parse(itemData["IsDoubleAttri4"].ToString());
                this.ArtifactList.Add(new ArtifactInfo(artifactData));
            }

            // DungeonSaveData
            LitJson.JsonData heroDungeonJsonData = data["heroDungeonData"];
            heroDungeonJsonData.SetJsonType(LitJson.JsonType.Array);
            for (int i = 0; i < heroDungeonJsonData.Count; i++)
            {
                LitJson.JsonData itemData = heroDungeonJsonData[i];
                int dungeonId = int.Parse(itemData["DungeonId"].ToString());
                int passStageId = int.Parse(itemData["PassStageId"].ToString());
                // Overwrites only the dungeons present in the payload; others keep their current
                // pass stage.
                this.DungeonPassList[dungeonId] = passStageId;
            }
        }
        #endregion
    }
}
