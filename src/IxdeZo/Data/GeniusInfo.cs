/*
 * Holds one genius record: static fields taken from config, plus the current level and equip
 * state. The GeniusData constructor builds the config record, turning enum names and a
 * comma-separated source list into typed values. The GeniusSaveData constructor looks up that
 * config record by ID in GeniusManager.AllGeniusList, copies its fields, and applies only the
 * saved level and equip flag. Level-based values (final bonus, display text, fight power, next
 * cost) are worked out on each read from CurrentLevel and GeniusManager tables. Unlock and LevelUp
 * spend hero fragments, change the level and save the hero's genius data.
 */
namespace IxdeZo.Data
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using XLua;

	[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
	public class GeniusInfo : DataInterface.IGeniusData
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int id;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GeniusOccupationType occupationType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string baseDes;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private GeniusType theGeniusType;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredFloat bonusBaseValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredFloat bonusDeltaValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredInt qualityLevel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredInt initLevel;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredInt goldPrice;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredInt diamondPrice;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredInt changeFragNum;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int weight;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string commonDescribe;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int firstOccurStage;
		public string SourcesString;
		public ObscuredInt RequestNum;
		public ObscuredInt GiftNum;
		public ObscuredInt GuildGoldGet;
		/// <summary>
		/// The config constructor fills this from SourcesString; the save-data constructor takes
		/// the base record's list instance, so both records share one list.
		/// </summary>
		public List<GeniusSourceType> SourceList;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ObscuredInt currentLevel;
		private bool isEquiped;
		/// <summary>
		/// Leaves CurrentLevel at 0, so a record built from config starts locked. Enum.Parse throws
		/// if NameType, the occupation name or any source token matches no enum name.
		/// </summary>
		public GeniusInfo(GeniusData geData)
		{
			this.SourceList = new List<GeniusSourceType>();
			this.Name = geData.NameString;
			this.Id = geData.ID;
			this.TheGeniusType = (GeniusType) Enum.Parse(typeof(GeniusType), geData.NameType);
			this.GeniusOccupationType = (GeniusOccupationType) Enum.Parse(typeof(GeniusOccupationType), geData.GeniusOccupationType);
			this.BonusBaseValue = geData.EffectValue;
			this.BonusDeltaValue = geData.DevelopValue;
			this.QualityLevel = geData.QualityLevel;
			this.InitLevel = geData.InitLevel;
			this.GeniusBaseDes = geData.EffectString;
			this.GoldPrice = geData.GoldPrice;
			this.DiamondPrice = geData.DiamondPrice;
			this.ChangeFragNum = geData.ChangeFragNum;
			this.Weight = geData.Weight;
			this.CommonDescribe = geData.CommonDescribe;
			this.FirstOccurStage = geData.FirstOccurStage;
			this.SourcesString = geData.SourcesString;
			this.SourceList.Clear();
			this.RequestNum = geData.RequestNum;
			this.GiftNum = geData.GiftNum;
			this.GuildGoldGet = geData.GuildGoldGet;
			// Splits on commas only, so "A,B" gives two sources. An empty SourcesString gives one
			// empty token, and Enum.Parse rejects it with an exception.
			string[] sourceNames = this.SourcesString.Split(new char[] { ',' });
			int index = 0;
			while (index < sourceNames.Length)
			{
				this.SourceList.Add((GeniusSourceType) Enum.Parse(typeof(GeniusSourceType), sourceNames[index]));
				index++;
			}
		}

		/// <summary>
		/// AllGeniusList must already be filled. If no entry has the saved ID, Find returns null
		/// and the next line throws a NullReferenceException.
		/// </summary>
		public GeniusInfo(GeniusSaveData geSaveData)
		{
			this.SourceList = new List<GeniusSourceType>();
			GeniusInfo baseInfo = Singleton<GeniusManager>.Instance.AllGeniusList.Find(geInfo => geInfo.Id == geSaveData.ID);
			this.Name = baseInfo.Name;
			this.Id = baseInfo.Id;
			this.BonusBaseValue = baseInfo.BonusBaseValue;
			this.BonusDeltaValue = baseInfo.BonusDeltaValue;
			this.TheGeniusType = baseInfo.TheGeniusType;
			this.QualityLevel = baseInfo.QualityLevel;
			this.InitLevel = baseInfo.InitLevel;
			this.GeniusBaseDes = baseInfo.GeniusBaseDes;
			this.GoldPrice = baseInfo.GoldPrice;
			this.DiamondPrice = baseInfo.DiamondPrice;
			this.ChangeFragNum = baseInfo.ChangeFragNum;
			this.Weight = baseInfo.Weight;
			this.CommonDescribe = baseInfo.CommonDescribe;
			this.FirstOccurStage = baseInfo.FirstOccurStage;
			this.SourcesString = baseInfo.SourcesString;
			this.SourceList = baseInfo.SourceList;
			this.RequestNum = baseInfo.RequestNum;
			this.GiftNum = baseInfo.GiftNum;
			this.GuildGoldGet = baseInfo.GuildGoldGet;
			this.GeniusOccupationType = baseInfo.GeniusOccupationType;
			// Only the level and equip flag come from the save. IsUnlocked is not read back; it is
			// worked out again from the level.
			this.CurrentLevel = geSaveData.CurLevel;
			this.isEquiped = geSaveData.IsEquiped;
		}

		public GeniusType GeniusType
		{
			get
			{
				return this.TheGeniusType;
			}
		}

		public string GeniusName
		{
			get
			{
				return this.Name;
			}
		}

		/// <summary>
		/// Exposes the level-adjusted final value through the interface, not the base value.
		/// </summary>
		public float GeniusValue
		{
			get
			{
				return this.BonusFinalValue;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			private set
			{
				this.name = value;
			}
		}

		public int Id
		{
			get
			{
				return this.id;
			}
			private set
			{
				this.id = value;
			}
		}

		public GeniusOccupationType GeniusOccupationType
		{
			get
			{
				return this.occupationType;
			}
			private set
			{
				this.occupationType = value;
			}
		}

		public string GeniusBaseDes
		{
			get
			{
				return this.baseDes;
			}
			private set
			{
				this.baseDes = value;
			}
		}

		/// <summary>
		/// Fills placeholders in the base description. For the two convert types, a final value of
		/// 0.1 writes "20%" for #value1# and "30%" for #value2#. MasterCollect writes the plain
		/// number with one decimal, e.g. "0.1". All other types write a percentage, e.g. 0.25
		/// becomes "25%".
		/// </summary>
		public string GeniusDisplayDes
		{
			get
			{
				if ((this.TheGeniusType == GeniusType.MagicGuardConvert) || (this.TheGeniusType == GeniusType.PhysicalDefenceConvert))
				{
					string str = this.GeniusBaseDes.Replace("#value1#", ((this.BonusFinalValue * 2f)).ToString("0%"));
					return str.Replace("#value2#", ((this.BonusFinalValue * 3f)).ToString("0%"));
				}
				if (this.TheGeniusType == GeniusType.MasterCollect)
				{
					return this.GeniusBaseDes.Replace("#value#", this.BonusFinalValue.ToString("0.0"));
				}
				return this.GeniusBaseDes.Replace("#value#", this.BonusFinalValue.ToString("0%"));
			}
		}

		public GeniusType TheGeniusType
		{
			get
			{
				return this.theGeniusType;
			}
			private set
			{
				this.theGeniusType = value;
			}
		}

		/// <summary>
		/// Multiplies the level by the power for this quality in GeniusFightPowerDic, so a locked
		/// genius at level 0 gives 0.
		/// </summary>
		public ObscuredInt GeniusFightPower
		{
			get
			{
				return (this.CurrentLevel * Singleton<GeniusManager>.Instance.GeniusFightPowerDic[this.QualityLevel]);
			}
		}

		public ObscuredFloat BonusBaseValue
		{
			get
			{
				return this.bonusBaseValue;
			}
			private set
			{
				this.bonusBaseValue = value;
			}
		}

		public ObscuredFloat BonusDeltaValue
		{
			get
			{
				return this.bonusDeltaValue;
			}
			private set
			{
				this.bonusDeltaValue = value;
			}
		}

		public ObscuredInt QualityLevel
		{
			get
			{
				return this.qualityLevel;
			}
			private set
			{
				this.qualityLevel = value;
			}
		}

		public ObscuredInt InitLevel
		{
			get
			{
				return this.initLevel;
			}
			private set
			{
				this.initLevel = value;
			}
		}

		public ObscuredInt GoldPrice
		{
			get
			{
				return this.goldPrice;
			}
			private set
			{
				this.goldPrice = value;
			}
		}

		public ObscuredInt DiamondPrice
		{
			get
			{
				return this.diamondPrice;
			}
			private set
			{
				this.diamondPrice = value;
			}
		}

		public ObscuredInt ChangeFragNum
		{
			get
			{
				return this.changeFragNum;
			}
			private set
			{
				this.changeFragNum = value;
			}
		}

		public int Weight
		{
			get
			{
				return this.weight;
			}
			private set
			{
				this.weight = value;
			}
		}

		public string CommonDescribe
		{
			get
			{
				return this.commonDescribe;
			}
			private set
			{
				this.commonDescribe = value;
			}
		}

		public int FirstOccurStage
		{
			get
			{
				return this.firstOccurStage;
			}
			private set
			{
				this.firstOccurStage = value;
			}
		}

		/// <summary>
		/// Saves only the state that can change; the constructor for save data rebuilds all else
		/// from config by ID.
		/// </summary>
		public GeniusSaveData GetSaveData()
		{
			return new GeniusSaveData { ID = this.Id, CurLevel = this.CurrentLevel, IsEquiped = this.isEquiped, IsUnlocked = this.IsUnlocked };
		}

		/// <summary>
		/// Makes a shallow copy. The copy's level and equip state can change on their own, but
		/// reference fields such as SourceList stay shared with the original.
		/// </summary>
		public GeniusInfo GetCopy()
		{
			return (GeniusInfo) base.MemberwiseClone();
		}

		public ObscuredInt CurrentLevel
		{
			get
			{
				return this.currentLevel;
			}
			private set
			{
				this.currentLevel = value;
			}
		}

		/// <summary>
		/// Level 0 means locked; Unlock raises the level to InitLevel.
		/// </summary>
		public bool IsUnlocked
		{
			get
			{
				return (this.CurrentLevel > 0);
			}
		}

		public bool IsEquiped
		{
			get
			{
				return this.isEquiped;
			}
			set
			{
				this.isEquiped = value;
			}
		}

		/// <summary>
		/// Level 1 gives exactly the base value. For example, base 0.1 and delta 0.02 at level 4
		/// give 0.1 + 3 × 0.02 = 0.16. At level 0 the result is one delta below the base.
		/// </summary>
		public ObscuredFloat BonusFinalValue
		{
			get
			{
				return (this.BonusBaseValue + ((this.CurrentLevel - 1) * this.BonusDeltaValue));
			}
		}

		/// <summary>
		/// Gives the fragment cost of the next step. It returns -1 at max level. For a locked
		/// genius it sums the upgrade costs for levels 0 to InitLevel-1, so InitLevel 3 adds the
		/// costs for levels 0, 1 and 2. Otherwise it returns the cost keyed by the current level.
		/// </summary>
		public ObscuredInt unlockNextLevelHonour
		{
			get
			{
				// Uses == here, while ReachMaxLevel uses >=. A level above the maximum therefore
				// falls through to the normal cost lookup.
				if (this.CurrentLevel == Singleton<GeniusManager>.Instance.GetGeniusMaxLevel(this.QualityLevel))
				{
					return -1;
				}
				if (this.CurrentLevel == 0)
				{
					int total = 0;
					int index = 0;
					while (index < this.InitLevel)
					{
						total += Singleton<GeniusManager>.Instance.GetGeniusUpgradeNum(this.QualityLevel, index);
						index++;
					}
					return total;
				}
				return Singleton<GeniusManager>.Instance.GetGeniusUpgradeNum(this.QualityLevel, this.CurrentLevel);
			}
		}

		public bool ReachMaxLevel
		{
			get
			{
				return (this.CurrentLevel >= Singleton<GeniusManager>.Instance.GetGeniusMaxLevel(this.QualityLevel));
			}
		}

		public bool IsLevelUpAvailable
		{
			get
			{
				// At max level the cost is -1, so the fragment test always passes and only the
				// ReachMaxLevel check stops the level-up.
				return ((User.Me.CurHero.GeniusFragList[this.Id] >= this.unlockNextLevelHonour) && !this.ReachMaxLevel);
			}
		}

		/// <summary>
		/// Charges the full unlock cost, moves straight to InitLevel and saves. No fragment count
		/// check happens here; IsLevelUpAvailable is where that check is made.
		/// </summary>
		public void Unlock()
		{
			// The cost has to be read before the level changes, because its result depends on
			// CurrentLevel.
			User.Me.CurHero.ExpendGeniusFrag(this.Id, this.unlockNextLevelHonour);
			this.CurrentLevel = this.InitLevel;
			User.Me.CurHero.SaveGeniusData();
			MonoSingleton<ServerManager>.Instance.UserBehavior("解锁天赋", "天赋ID:" + this.Id);
		}

		public void LevelUp()
		{
			// Charges the cost for the current level, then adds one level. The events fire after
			// the increment, so listeners see the new level, and saving comes last.
			User.Me.CurHero.ExpendGeniusFrag(this.Id, this.unlockNextLevelHonour);
			this.CurrentLevel++;
			Singleton<MessageManager>.Instance.CastEvent("Data", this, this, "GeniusLevelUp");
			Singleton<MessageManager>.Instance.CastEvent("Data", null, Singleton<GeniusManager>.Instance.GetTaskData(), "Task_GeniusLevelUp");
			Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Genius");
			User.Me.CurHero.SaveGeniusData();
			MonoSingleton<ServerManager>.Instance.UserBehavior("升级天赋", string.Concat(new object[] { "天赋ID:", this.Id, " 升级后等级:", this.CurrentLevel }));
		}

		/// <summary>
		/// Changes only the in-memory level: it spends no fragments, fires no events and does not
		/// save.
		/// </summary>
		public void AddCurrentLevelForShow()
		{
			this.CurrentLevel++;
		}

		/// <summary>
		/// Sets the level directly, with no range check, event or save.
		/// </summary>
		public void SetCurrentLevel(int level)
		{
			this.CurrentLevel = level;
		}
	}
}
