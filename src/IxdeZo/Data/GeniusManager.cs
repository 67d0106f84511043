/*
 * Builds the talent tables from LocalData and draws talents by weight. InitLocalData fills the
 * talent list, the power per quality and the fragment cost per quality and level. It then treats
 * the highest quality found as the super quality and records the ids of the physical and magic
 * super talents. Each public draw filters the talent list and hands it to Pick, which returns a
 * copy of the chosen entry; only the class-restricted draw adds a luck bonus to super-talent
 * weights. InitLocalData has to run before any lookup or draw.
 */
using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋表：所有天赋、各品质每级战力和升级所需碎片，按权重随机抽天赋（抽卡、转生奖励），
    /// 以及英雄已装备天赋的战力。最高品质的天赋是"超级天赋"。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GeniusManager : Singleton<GeniusManager>
    {
        /// <summary>按编号排列，编号从 1 开始（商店按 编号-1 取）。</summary>
        public List<GeniusInfo> AllGeniusList = new List<GeniusInfo>();

        /// <summary>品质 -> 每级战力。</summary>
        public Dictionary<int, int> GeniusFightPowerDic = new Dictionary<int, int>();

        /// <summary>品质 -> (等级 -> 从该级升一级所需碎片)。</summary>
        private Dictionary<int, Dictionary<int, int>> upgradeNumDic = new Dictionary<int, Dictionary<int, int>>();

        public List<int> PhysicalSuperGeniusId = new List<int>();
        public List<int> MagicSuperGeniusId = new List<int>();

        public override void InitLocalData()
        {
            LocalData data = MonoSingleton<LocalData>.Instance;
            AllGeniusList.Clear();
            data.GeniusDataList.ForEach(t => AllGeniusList.Add(new GeniusInfo(t)));
            GeniusFightPowerDic.Clear();
            // Add throws if two power rows share a quality level.
            data.GeniusPowerDataList.ForEach(t => GeniusFightPowerDic.Add(t.QualityLevel, t.Value));
            upgradeNumDic.Clear();
            foreach (GeniusUpgradeData row in data.GeniusUpgradeDataList)
            {
                if (!upgradeNumDic.ContainsKey(row.Quality))
                {
                    upgradeNumDic.Add(row.Quality, new Dictionary<int, int>());
                }
                // Rows are grouped by quality into a level-to-fragments map; a repeated level
                // within one quality throws.
                upgradeNumDic[row.Quality].Add(row.Level, row.FragNeed);
            }
            int superQuality = 0;
            // superQuality stays 0 when the talent list is empty, which leaves both super id lists
            // empty.
            AllGeniusList.ForEach(t => superQuality = Math.Max(superQuality, t.QualityLevel));
            PhysicalSuperGeniusId = AllGeniusList.FindAll(t => t.QualityLevel == superQuality && t.GeniusOccupationType == GeniusOccupationType.Physical).ConvertAll(t => t.Id);
            MagicSuperGeniusId = AllGeniusList.FindAll(t => t.QualityLevel == superQuality && t.GeniusOccupationType == GeniusOccupationType.Magic).ConvertAll(t => t.Id);
        }

        /// <summary>升级步数，即最高等级（等级从 0 起，每一步一行）。</summary>
        public int GetGeniusMaxLevel(int quality)
        {
            // This is the count of rows, not the largest level key: levels 0 to 4 listed for a
            // quality give 5. A quality with no rows throws KeyNotFoundException.
            return upgradeNumDic[quality].Count;
        }

        public int GetGeniusUpgradeNum(int quality, int level)
        {
            return upgradeNumDic[quality][level];
        }

        /// <summary>英雄已装备的天赋战力之和。</summary>
        public int GetCurrentGeniusFightPower()
        {
            int power = 0;
            // Only equipped talents count, and each GeniusFightPower is truncated to int before it
            // is added.
            User.Me.CurHero.GeniusList.ForEach(t => power += t.IsEquiped ? (int)t.GeniusFightPower : 0);
            return power;
        }

        /// <summary>天赋升级任务的进度：英雄所有天赋的等级之和。</summary>
        public object GetTaskData()
        {
            int total = 0;
            User.Me.CurHero.GeniusList.ForEach(t => total += t.CurrentLevel);
            return total;
        }

        /// <summary>所有天赋按权重抽一个（银币抽奖）。</summary>
        public GeniusInfo GetRandomGenius()
        {
            return Pick(AllGeniusList, 0);
        }

        /// <summary>
        /// 金币十连：只抽英雄职业（战士、弓手物理，其他魔法）的天赋，超级天赋的权重加上幸运值。
        /// </summary>
        public GeniusInfo GetRandomGenius(HeroType heroType, int luckWeight)
        {
            // Warrior and Archer draw physical talents; every other hero type draws magic ones.
            GeniusOccupationType occupation = (heroType == HeroType.Warrior || heroType == HeroType.Archer) ? GeniusOccupationType.Physical : GeniusOccupationType.Magic;
            return Pick(AllGeniusList.FindAll(t => t.GeniusOccupationType == occupation), luckWeight);
        }

        /// <summary>该品质、该职业类型的天赋按权重抽一个（转生奖励）。</summary>
        public GeniusInfo GetRandomGenius(int quality, GeniusOccupationType occupation)
        {
            return Pick(AllGeniusList.FindAll(t => t.QualityLevel == quality && t.GeniusOccupationType == occupation), 0);
        }

        /// <summary>前两次金币十连必出的物理超级天赋。</summary>
        public GeniusInfo GetPhysicalFirstGenius()
        {
            // Filtering by PhysicalSuperGeniusId gives the physical talents of the super quality.
            // The draw uses table weights with no luck bonus.
            return Pick(AllGeniusList.FindAll(t => PhysicalSuperGeniusId.Contains(t.Id)), 0);
        }

        /// <summary>前两次金币十连必出的魔法超级天赋。</summary>
        public GeniusInfo GetMagicFirstGenius()
        {
            return Pick(AllGeniusList.FindAll(t => MagicSuperGeniusId.Contains(t.Id)), 0);
        }

        /// <summary>按权重抽一个，交出的是天赋表那一项的副本。</summary>
        private GeniusInfo Pick(List<GeniusInfo> list, int superBonus)
        {
            // A talent's weight is its table weight, plus superBonus only if its id is in either
            // super list. Weights 50 and 30 plus a super talent at 20 with luck 20 give a total of
            // 120.
            Func<GeniusInfo, int> weight = t => t.Weight + (PhysicalSuperGeniusId.Contains(t.Id) || MagicSuperGeniusId.Contains(t.Id) ? superBonus : 0);
            int total = 0;
            list.ForEach(t => total += weight(t));
            // Range(int, int) excludes the upper bound, so roll lies between 0 and total - 1. With
            // weights 50, 30 and 40, a roll of 85 leaves 35 after the first entry, 5 after the
            // second, and goes negative at the third, which is returned.
            int roll = UnityEngine.Random.Range(0, total);
            foreach (GeniusInfo info in list)
            {
                roll -= weight(info);
                if (roll < 0)
                {
                    return info.GetCopy();
                }
            }
            // This line is reached only when no entry drove roll below zero, as when every weight
            // is 0. An empty list reaches it with Count 0, and index -1 throws
            // ArgumentOutOfRangeException.
            return list[list.Count - 1].GetCopy();
        }
    }
}
