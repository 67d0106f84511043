using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 一个装备部位的强化：等级和阶。Each rank caps the level at its table row's LimitLevel; at the
    /// cap the rank goes up and levelling continues to the next rank's cap.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class RefineInfo
    {
        public EquipPos EquipPosition { get; private set; }
        public int CurLevel { get; private set; }
        public int CurRank { get; private set; }

        public RefineInfo(EquipPos pos)
        {
            EquipPosition = pos;
        }

        public RefineInfo(RefineAttriSaveData data)
        {
            EquipPosition = (EquipPos)Enum.Parse(typeof(EquipPos), data.Position);
            CurLevel = data.CurrentLevel;
            CurRank = data.CurrentRank;
        }

        /// <summary>
        /// 这个部位第 rank 阶的表行：the current hero's refine table lists each position's ranks in
        /// order; null past the last rank.
        /// </summary>
        private RefineAttriData GetRankData(int rank)
        {
            string pos = EquipPosition.ToString();
            List<RefineAttriData> rows = EquipRefineManager.Instance.RefineAttriList.FindAll(t => t.Position == pos);
            return rank < rows.Count ? rows[rank] : null;
        }

        /// <summary>当前阶的等级上限（表里没有这一阶时为 0）</summary>
        public int LimitLevel
        {
            get
            {
                RefineAttriData data = GetRankData(CurRank);
                return data == null ? 0 : data.LimitLevel;
            }
        }

        public bool ReachMaxLevel
        {
            get { return CurLevel >= LimitLevel; }
        }

        /// <summary>升一级的金币：100 × 目标等级</summary>
        public int LevelUpCost
        {
            get { return 100 * (CurLevel + 1); }
        }

        /// <summary>金币够升一级（等级上限另由 ReachMaxLevel 判断）</summary>
        public bool CanLevelUp
        {
            get { return (float)User.Me.CurHero.Gold >= LevelUpCost; }
        }

        /// <summary>到了本阶上限且表里有下一阶</summary>
        public bool CanRankUp
        {
            get
            {
                RefineAttriData next = GetRankData(CurRank + 1);
                return ReachMaxLevel && next != null && next.LimitLevel > CurLevel;
            }
        }

        /// <summary>扣金币升一级；钱不够或已到上限时不变</summary>
        public void LevelUp()
        {
            if (!CanLevelUp || ReachMaxLevel)
            {
                return;
            }
            User.Me.CurHero.Gold = (float)User.Me.CurHero.Gold - LevelUpCost;
            CurLevel++;
        }

        public void RankUp()
        {
            if (CanRankUp)
            {
                CurRank++;
            }
        }

        /// <summary>重生时清空强化</summary>
        public void ResetLevel()
        {
            CurLevel = 0;
            CurRank = 0;
        }

        /// <summary>
        /// 强化带来的二级属性：当前阶每级的属性乘以等级。The table is the current hero's, which is
        /// the hero type every caller passes. Example: HP 30 per level at level 10 gives 300 HP.
        /// </summary>
        public SLAttribute GetCurFinalRefineAttri(HeroType heroType)
        {
            SLAttribute result = new SLAttribute();
            RefineAttriData data = GetRankData(CurRank);
            if (data == null)
            {
                return result;
            }
            result.HP = data.HP * CurLevel;
            result.PhyAttack = data.PhyAttack * CurLevel;
            result.MagAttack = data.MagAttack * CurLevel;
            result.Critical = data.Critical * CurLevel;
            result.Armour = data.Armour * CurLevel;
            result.MagicRes = data.MagicRes * CurLevel;
            result.Dodge = data.Dodge * CurLevel;
            result.Hit = data.Hit * CurLevel;
            result.Tenacity = data.Tenacity * CurLevel;
            result.Arp = data.Arp * CurLevel;
            result.Mgp = data.Mgp * CurLevel;
            return result;
        }
    }
}
