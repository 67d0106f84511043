/*
 * Holds adjustable prices and builds lookup tables when the singleton is constructed: level-up
 * experience, skill-level honour and bag-enlargement cost. GetTimesDiamondPrice turns today's
 * purchase count into a diamond price by clamping it into a fixed price ladder for each purchase
 * type. The price fields use the anti-cheat library's ObscuredInt in place of plain int.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
    /// <summary>
    /// 通用数值：各种价格、升级经验、技能升级荣誉、背包扩容价格、装备评分系数。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class CommonData : Singleton<CommonData>
    {
        public ObscuredInt ChangeNamePrice = 200;
        public ObscuredInt DevelopFundPrice = 1000;

        //天赋商店（银币用金币，金币用钻石）
        public ObscuredInt SilverOncePrice = 10000;
        public ObscuredInt SilverTencePrice = 90000;
        public ObscuredInt GoldOncePrice = 280;
        public ObscuredInt GoldTencePrice = 2500;

        //宠物抽奖
        public ObscuredInt PetOncePrice = 280;
        public ObscuredInt PetTencePrice = 2520;
        public ObscuredInt PetWashNum = 10;

        /// <summary>
        /// The constructor's loop reads MaxLevel, so changing it changes the size of both level
        /// tables, whose keys run from 1 to MaxLevel.
        /// </summary>
        public int MaxLevel = 100;
        public const int MaxBagCapacity = 200;

        /// <summary>等级 -> 升到下一级需要的经验（100 * 等级）。</summary>
        public Dictionary<int, float> LevelUpDic = new Dictionary<int, float>();

        /// <summary>技能等级 -> 升到下一级需要的荣誉（50 * 等级）。</summary>
        public Dictionary<int, int> SkillLevelUpDic = new Dictionary<int, int>();

        /// <summary>当前背包容量 -> 扩容 10 格的钻石价格。</summary>
        public Dictionary<int, int> EnlargeBagCost = new Dictionary<int, int>();

        /// <summary>装备评分：每点属性的分数。</summary>
        public Dictionary<SLAttri, float> AttriPointDic = new Dictionary<SLAttri, float>
        {
            { SLAttri.HP, 0.2f }, { SLAttri.PhyAttack, 1f }, { SLAttri.MagAttack, 1f }, { SLAttri.Critical, 2f },
            { SLAttri.Armour, 0.5f }, { SLAttri.MagicRes, 0.5f }, { SLAttri.Dodge, 2f }, { SLAttri.Hit, 2f },
            { SLAttri.Tenacity, 2f }, { SLAttri.Arp, 1.5f }, { SLAttri.Mgp, 1.5f },
        };

        /// <summary>按今天已购买的次数递增的钻石价格，买完价格表后一直按最后一档。</summary>
        private Dictionary<PurchaseTimesType, int[]> timesDiamondPrice = new Dictionary<PurchaseTimesType, int[]>
        {
            { PurchaseTimesType.PurchaseGold, new int[] { 10, 20, 30, 40, 50, 80, 100 } },
            { PurchaseTimesType.PetDrawing, new int[] { 20, 40, 60, 80, 100 } },
            { PurchaseTimesType.Dungeon, new int[] { 50, 100, 150, 200, 300 } },
            { PurchaseTimesType.Stage, new int[] { 50, 100, 150, 200, 300 } },
            { PurchaseTimesType.Pvp, new int[] { 50, 100, 150, 200, 300 } },
            { PurchaseTimesType.BlackStore, new int[] { 20, 50, 100, 200 } },
            { PurchaseTimesType.Build, new int[] { 20, 50, 100, 200 } },
            { PurchaseTimesType.FastFight, new int[] { 20, 40, 60, 80, 100 } },
        };

        public CommonData()
        {
            // Example: level 3 needs 300 experience and 150 honour to advance.
            for (int level = 1; level <= MaxLevel; level++)
            {
                LevelUpDic.Add(level, 100f * level);
                SkillLevelUpDic.Add(level, 50 * level);
            }
            // Keys run 50, 60, …, 190, so capacity 200 and capacities that are not 50 plus a
            // multiple of 10 have no entry. Example: capacity 70 costs 100 + 20 * 10 = 300.
            for (int capacity = 50; capacity < MaxBagCapacity; capacity += 10)
            {
                EnlargeBagCost.Add(capacity, 100 + (capacity - 50) * 10);
            }
        }

        /// <summary>
        /// timesNum 为第几次购买（每天的计数从 1 开始）：第 1 次按价格表第一档。
        /// </summary>
        public ObscuredInt GetTimesDiamondPrice(PurchaseTimesType type, int timesNum)
        {
            // A type with no price ladder throws KeyNotFoundException.
            int[] prices = timesDiamondPrice[type];
            // Clamps the index to 0..Length-1, so a timesNum of 0 or less takes the first price
            // and any count past the ladder keeps the last. Example for PurchaseGold: timesNum 3
            // gives index 2, which is 30, and timesNum 12 gives index 6, which is 100.
            return prices[System.Math.Min(System.Math.Max(timesNum - 1, 0), prices.Length - 1)];
        }
    }
}
