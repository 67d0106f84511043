/*
 * Loads per-class equipment templates and color tables from local data, and rolls random equipment
 * for crafting offers, shop stock and melting rewards. InitLocalData must run first to fill the
 * four class lists and dictionaries, plus the color ratio, melt value, new-equipment chance and
 * make-entry tables. SetTableToUseBasedOnCurHero then points the public EquipList and
 * ColorAttriDic at one class's data. The create methods filter EquipList by a level snapped
 * through GetClosestLevel, copy a random match and give it color attributes. Melting calls Melten
 * on each item, may add a higher-color item to the current hero's bag, then saves and raises an
 * event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using System.Linq;

namespace IxdeZo.Data
{
	/// <summary>
	/// XLua attributes: Hotfix lets Lua patch these methods at runtime, and LuaCallCSharp generates
	/// bindings so Lua can call this class.
	/// </summary>
	[Hotfix]
	[LuaCallCSharp]
	public class EquipManager : Singleton<EquipManager>
	{
		/// <summary>
		/// Each class list is filled once by InitAllEquip.
		/// </summary>
		private List<EquipInfo> WarriorEquipList = new List<EquipInfo>();
		private List<EquipInfo> KnightEquipList = new List<EquipInfo>();
		private List<EquipInfo> ArcherEquipList = new List<EquipInfo>();
		private List<EquipInfo> MageEquipList = new List<EquipInfo>();
		/// <summary>
		/// Starts as its own empty list, so the create methods find nothing until
		/// SetTableToUseBasedOnCurHero makes it the same object as one class list.
		/// </summary>
		public List<EquipInfo> EquipList = new List<EquipInfo>();

		/// <summary>
		/// Keyed by each color row's QualityLevel; Dictionary.Add throws on a duplicate level.
		/// </summary>
		private Dictionary<int, FLAttribute> WarriorColorAttriDic = new Dictionary<int, FLAttribute>();
		private Dictionary<int, FLAttribute> KnightColorAttriDic = new Dictionary<int, FLAttribute>();
		private Dictionary<int, FLAttribute> ArcherColorAttriDic = new Dictionary<int, FLAttribute>();
		private Dictionary<int, FLAttribute> MageColorAttriDic = new Dictionary<int, FLAttribute>();

		/// <summary>
		/// Swapped together with EquipList, always holding the same class's table.
		/// </summary>
		public Dictionary<int, FLAttribute> ColorAttriDic = new Dictionary<int, FLAttribute>();
		/// <summary>
		/// These three are keyed by color names parsed in InitColorAttriRatio.
		/// </summary>
		public Dictionary<EquipColor, float> ColorAttriRatioDic = new Dictionary<EquipColor, float>();
		public Dictionary<EquipColor, int> EquipColorMeltDic = new Dictionary<EquipColor, int>();
		public Dictionary<EquipColor, float> NewEquipChanceDic = new Dictionary<EquipColor, float>();

		/// <summary>
		/// Walked in data order by the roll in CreateEquipToMake and CreateEquipToStore, so an
		/// entry's winning range depends on every entry before it.
		/// </summary>
		public List<MakeEquipDataInfo> MakeEquipInfoList = new List<MakeEquipDataInfo>();

		/// <summary>
		/// Rolls a make entry, builds current-hero equipment from it, and stores both the equipment
		/// and the entry's melt cost in slot posId of the current hero before saving; posId must
		/// index both collections.
		/// </summary>
		public MakeEquipInfo CreateEquipToMake(int posId)
		{
			MakeEquipInfo makeInfo = null;
			// Random.Range with int bounds excludes the upper bound, so this rolls 1..100. Each
			// entry's Chance (a fraction) subtracts its percent, rounded, since a float such as 0.59
			// times 100 falls just below 59; e.g. chances 0.6 and 0.4 pick the first entry for
			// rolls 1..60 and the second for 61..100.
			int chanceValue = UnityEngine.Random.Range(1, 101);
			foreach (MakeEquipDataInfo dataInfo in MakeEquipInfoList)
			{
				chanceValue -= Mathf.RoundToInt(dataInfo.Chance * 100);
				if (chanceValue <= 0)
				{
					makeInfo = CreateEquipToMakeByData(dataInfo);
					User.Me.CurHero.MakeEquipMeltCost[posId] = dataInfo.MeltValueCost;
					break;
				}
			}
			User.Me.CurHero.MakeEquipList[posId] = makeInfo.EquipToMake;
			User.Me.CurHero.SaveEquipData();
			return makeInfo;
		}

		/// <summary>
		/// Uses the same roll as CreateEquipToMake but changes no hero state. It returns null when
		/// no entry is reached, e.g. when the rounded percents total 90 and the roll is 95.
		/// </summary>
		public MakeEquipInfo CreateEquipToStore()
		{
			MakeEquipInfo makeInfo = null;
			int chanceValue = UnityEngine.Random.Range(1, 101);
			foreach (MakeEquipDataInfo dataInfo in MakeEquipInfoList)
			{
				chanceValue -= Mathf.RoundToInt(dataInfo.Chance * 100);
				if (chanceValue <= 0)
				{
					makeInfo = CreateEquipToMakeByData(dataInfo);
					break;
				}
			}
			return makeInfo;
		}

		/// <summary>
		/// 根据等级创建一个装备
		/// </summary>
		/// <param name="level">Level.</param>
		public EquipInfo CreateEquip(int level, EquipColor color, bool isAllHero = true)
		{
			int finalLevel = GetClosestLevel(level);
			List<EquipInfo> findList = EquipList.FindAll(equip => 
				{
					return equip.QualityLevel == finalLevel
						&& (equip.MatchCurHero || isAllHero);
				});
			int num = UnityEngine.Random.Range(0, findList.Count);
			EquipInfo einfo = findList[num].GetCopy();
			einfo.CreateColorAttribute(color);
			return einfo;
		}

		/// <summary>
		/// Same as the other overload, but also requires the template's EquipPosition to equal pos.
		/// </summary>
		public EquipInfo CreateEquip(int level, EquipColor color, bool isAllHero, EquipPos pos)
		{
			int finalLevel = GetClosestLevel(level);
			List<EquipInfo> findList = EquipList.FindAll(equip => 
				{
					return equip.QualityLevel == finalLevel
					&& (equip.MatchCurHero || isAllHero) && equip.EquipPosition == pos;
				});
			int num = UnityEngine.Random.Range(0, findList.Count);
			EquipInfo einfo = findList[num].GetCopy();
			einfo.CreateColorAttribute(color);
			return einfo;
		}

		/// <summary>
		/// Same as CreateEquip with isAllHero false.
		/// </summary>
		public EquipInfo CreateEquipMatchCurHero(int level, EquipColor color)
		{
			int finalLevel = GetClosestLevel(level);
			List<EquipInfo> findList = EquipList.FindAll(equip => 
			{
				return equip.QualityLevel == finalLevel
					&& equip.MatchCurHero;
			});
			int num = UnityEngine.Random.Range(0, findList.Count);
			EquipInfo einfo = findList[num].GetCopy();
			einfo.CreateColorAttribute(color);
			return einfo;
		}

		/// <summary>
		/// Rounds level down to a multiple of 5 and clamps it to a range that depends on the count
		/// of EquipDisplayData entries. For example, with 8 display entries: level 3 or any
		/// negative level gives 1, level 12 gives 10, and level 47 (47 / 5 = 9, which is at least
		/// 8) gives 35.
		/// </summary>
		public int GetClosestLevel(int level)
		{
			// Integer division truncates, so 14 / 5 * 5 = 10.
			int finalLevel = level / 5 * 5;
			if (finalLevel <= 0)
			{
				return 1;
			}
			else if (level / 5 >= MonoSingleton<LocalData>.Instance.EquipDisplayData.Count)
			{
				// The top display entry's index times 5.
				return (MonoSingleton<LocalData>.Instance.EquipDisplayData.Count - 1) * 5;
			}
			else
			{
				return finalLevel;
			}
		}

		/// <summary>
		/// Always picks equipment for the current hero, at the entry's FinalLevel and MakeColor.
		/// </summary>
		private MakeEquipInfo CreateEquipToMakeByData(MakeEquipDataInfo dataInfo)
		{
			EquipInfo einfo = CreateEquipMatchCurHero(dataInfo.FinalLevel, dataInfo.MakeColor);
			return new MakeEquipInfo(einfo, dataInfo.MeltValueCost, dataInfo.DiamondPrice);
		}

		/// <summary>
		/// Float Random.Range includes both ends, so a base ratio of 1.2 yields 1.15 to 1.25.
		/// Throws KeyNotFoundException for a color with no entry.
		/// </summary>
		public float GetRandomRatio(EquipColor color)
		{
			float ratioValue = UnityEngine.Random.Range(-0.05f, 0.05f);
			return ColorAttriRatioDic[color] + ratioValue;
		}

		/// <summary>
		/// Draws from the whole active EquipList at the melted item's exact QualityLevel, without
		/// GetClosestLevel, and raises the color one enum step. Gold stays Gold, so every other
		/// color plus 1 must be a defined EquipColor.
		/// </summary>
		private EquipInfo CreateNewEquipWhenMelt(EquipInfo baseEquip)
		{
			List<EquipInfo> findEquips = EquipList.FindAll(equip => 
				{
						return equip.QualityLevel == baseEquip.QualityLevel;
				});
			int num = UnityEngine.Random.Range(0, findEquips.Count);
			EquipInfo einfo = findEquips[num].GetCopy();
			int colorValue = baseEquip.EquipColor == EquipColor.Gold ? (int)baseEquip.EquipColor : (int)baseEquip.EquipColor + 1;
			einfo.CreateColorAttribute((EquipColor)colorValue);
			return einfo;
		}

		/// <summary>
		/// Returns null when the roll fails. A chance of 0 never succeeds and 1 always does.
		/// </summary>
		private EquipInfo TryGetNewEquipWhenMelt(EquipInfo baseEquip)
		{
			EquipInfo einfo = null;
			float chance = NewEquipChanceDic[baseEquip.EquipColor];
			int randomValue = UnityEngine.Random.Range(1, 101);
			// A 1..100 roll: a chance of 0.3 succeeds on rolls 1..30, i.e. 30 percent.
			if (randomValue <= Mathf.RoundToInt(chance * 100))
			{
				einfo = CreateNewEquipWhenMelt(baseEquip);
			}
			return einfo; 
		}

		/// <summary>
		/// Each item is melted before its reward roll. The hero is saved only once, after the loop.
		/// The returned list holds only the new items, so it is empty when every roll fails.
		/// </summary>
		public List<EquipInfo> MeltSomeEquip(List<EquipInfo> baseEquipList)
		{
			List<EquipInfo> newList = new List<EquipInfo>();
			foreach (EquipInfo equip in baseEquipList)
			{
				equip.Melten();
				EquipInfo newEquip = TryGetNewEquipWhenMelt(equip);
				if (newEquip != null)
				{
					newList.Add(newEquip);
					User.Me.CurHero.AddNewEquipToBag(newEquip, false);
				}
			}
			User.Me.CurHero.SaveEquipData();
			// The event's newValue is the number of items melted, not the number gained.
			Singleton<MessageManager>.Instance.CastEvent("Data", "Melt_EquipNum", FensaVel.UI.MMUIHelper.Hash(new object[] { "newValue", baseEquipList.Count }));
			MonoSingleton<ServerManager>.Instance.UserBehavior("熔炼装备", "熔炼了" + baseEquipList.Count + "件装备");
			return newList;
		}

		/// <summary>
		/// Only sums MeltValue and melts nothing; an empty list gives 0.
		/// </summary>
		public int GetTotalMeltValue(List<EquipInfo> baseEquipList)
		{
			int totalCount = 0;
			foreach (EquipInfo equip in baseEquipList)
			{
				totalCount += equip.MeltValue;
			}
			return totalCount;
		}

		/// <summary>
		/// The GetPoint overloads all reduce to the SLAttribute version.
		/// </summary>
		public int GetPoint(EquipInfo equip)
		{
			return GetPoint(equip.FinalAttribute);
		}

		/// <summary>
		/// Uses the refine attributes for the current hero's class.
		/// </summary>
		public int GetPoint(RefineInfo refine)
		{
			return GetPoint(refine.GetCurFinalRefineAttri(User.Me.CurHero.HeroType));
		}

		/// <summary>
		/// A weighted sum of eleven attributes, using weights from AttriPointDic, truncated by the
		/// int cast. For example, HP 1000 at weight 0.1 plus PhyAttack 50 at weight 2 gives 200.
		/// Each of the eleven keys must exist in AttriPointDic.
		/// </summary>
		public int GetPoint(SLAttribute finalAttri)
		{
			var PointDic = Singleton<CommonData>.Instance.AttriPointDic;
			float finalPoint = 0;
			finalPoint += finalAttri.HP * PointDic[SLAttri.HP];
			finalPoint += finalAttri.PhyAttack * PointDic[SLAttri.PhyAttack];
			finalPoint += finalAttri.MagAttack * PointDic[SLAttri.MagAttack];
			finalPoint += finalAttri.Critical * PointDic[SLAttri.Critical];
			finalPoint += finalAttri.Armour * PointDic[SLAttri.Armour];
			finalPoint += finalAttri.MagicRes * PointDic[SLAttri.MagicRes];
			finalPoint += finalAttri.Dodge * PointDic[SLAttri.Dodge];
			finalPoint += finalAttri.Hit  * PointDic[SLAttri.Hit];
			finalPoint += finalAttri.Tenacity * PointDic[SLAttri.Tenacity];
			finalPoint += finalAttri.Arp * PointDic[SLAttri.Arp];
			finalPoint += finalAttri.Mgp * PointDic[SLAttri.Mgp];
			return (int)finalPoint;
		}

		/// <summary>
		/// Assigns references rather than copies. Any HeroType outside these four cases leaves the
		/// previous tables in place.
		/// </summary>
		public void SetTableToUseBasedOnCurHero(HeroType type)
		{
			switch (type)
			{
				case HeroType.Warrior:
					EquipList = WarriorEquipList;
					ColorAttriDic = WarriorColorAttriDic;
					break;
				case HeroType.Knight:
					EquipList = KnightEquipList;
					ColorAttriDic = KnightColorAttriDic;
					break;
				case HeroType.Archer:
					EquipList = ArcherEquipList;
					ColorAttriDic = ArcherColorAttriDic;
					break;
				case HeroType.Mage:
					EquipList = MageEquipList;
					ColorAttriDic = MageColorAttriDic;
					break;
			}
		}

		/// <summary>
		/// Returns the stored class list itself, or null for any other type.
		/// </summary>
		public List<EquipInfo> GetBaseEquipList(HeroType type)
		{
			List<EquipInfo> infoList = null;
			switch (type)
			{
				case HeroType.Warrior:
					infoList = WarriorEquipList;
					break;
				case HeroType.Knight:
					infoList = KnightEquipList;
					break;
				case HeroType.Archer:
					infoList = ArcherEquipList;
					break;
				case HeroType.Mage:
					infoList = MageEquipList;
					break;
				default:
					break;
			}
			return infoList;
		}

		/// <summary>
		/// Order matters only in that each step fills its own collections. A second call appends
		/// duplicate templates and throws on the dictionaries' duplicate keys.
		/// </summary>
		public override void InitLocalData()
		{
			InitAllEquip();
			InitColorData();
			InitColorAttriRatio();
			InitMakeEquipData();
		}

		private void InitAllEquip()
		{
			MonoSingleton<LocalData>.Instance.WarriorEquipDataList.ForEach(eData => WarriorEquipList.Add(new EquipInfo(eData)));
			MonoSingleton<LocalData>.Instance.KnightEquipDataList.ForEach(eData => KnightEquipList.Add(new EquipInfo(eData)));
			MonoSingleton<LocalData>.Instance.ArcherEquipDataList.ForEach(eData => ArcherEquipList.Add(new EquipInfo(eData)));
			MonoSingleton<LocalData>.Instance.MageEquipDataList.ForEach(eData => MageEquipList.Add(new EquipInfo(eData)));
		}

		private void InitColorData()
		{
			MonoSingleton<LocalData>.Instance.WarriorColorData.ForEach(clData => WarriorColorAttriDic.Add(clData.QualityLevel, new FLAttribute(clData)));
			MonoSingleton<LocalData>.Instance.KnightColorData.ForEach(clData => KnightColorAttriDic.Add(clData.QualityLevel, new FLAttribute(clData)));
			MonoSingleton<LocalData>.Instance.ArcherColorData.ForEach(clData => ArcherColorAttriDic.Add(clData.QualityLevel, new FLAttribute(clData)));
			MonoSingleton<LocalData>.Instance.MageColorData.ForEach(clData => MageColorAttriDic.Add(clData.QualityLevel, new FLAttribute(clData)));
		}

		private void InitColorAttriRatio()
		{
			foreach (ColorRelateData cData in MonoSingleton<LocalData>.Instance.ColorRelateDataList)
			{
				// Enum.Parse is case-sensitive and throws ArgumentException for a name that isn't
				// an EquipColor; Add throws if a color appears twice.
				EquipColor color = (EquipColor)Enum.Parse(typeof(EquipColor), cData.ColorType);
				ColorAttriRatioDic.Add(color, cData.RatioValue);
				EquipColorMeltDic.Add(color, cData.MeltValue);
				NewEquipChanceDic.Add(color, cData.NewEquipChance);
			}
		}

		/// <summary>
		/// Entries are appended in data order, which fixes each entry's slice of the 1..100 roll.
		/// </summary>
		public void InitMakeEquipData()
		{
			foreach (MakeEquipData dataInfo in MonoSingleton<LocalData>.Instance.MakeEquipDataList)
			{
				EquipColor makeColor = (EquipColor)System.Enum.Parse(typeof(EquipColor), dataInfo.Color);
				MakeEquipDataInfo info = new MakeEquipDataInfo(dataInfo.ID, dataInfo.MeltValue, makeColor, dataInfo.ExtraLevel, dataInfo.Chance, dataInfo.DiamondPrice);
				MakeEquipInfoList.Add(info);
			}
		}
	}
}
