/*
 * Builds an outfit from its table row by parsing the position name and the "SLAttri#ratio" bonus
 * list. It then moves the outfit between the current hero's fashion bag and body: OnEquiped takes
 * it out of BagFashionList, OnGetOff puts it back at most once, and IsNew compares it by id with
 * whatever is worn at its slot. Copies share the bonus dictionary with the table entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace IxdeZo.Data
{
    /// <summary>
    /// 一件时装：部位和按比例加成的二级属性（HeroInfo.GetFashionBonus 累加）。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class FashionInfo
    {
        public int Id { get; private set; }
        public string FashionName { get; private set; }
        public FashionPos FaPosition { get; private set; }
        public Dictionary<SLAttri, float> BonusDic { get; private set; }

        public FashionInfo(FashionData data)
        {
            Id = data.ID;
            FashionName = data.Name;
            // Enum.Parse throws on a position name that is not a FashionPos member, so a bad row
            // fails while the table is being built.
            FaPosition = (FashionPos)Enum.Parse(typeof(FashionPos), data.Position);
            BonusDic = new Dictionary<SLAttri, float>();
            if (!string.IsNullOrEmpty(data.Bonus))
            {
                foreach (string pair in data.Bonus.Split(','))
                {
                    string[] kv = pair.Split('#');
                    // "HP#0.1,Armour#0.05" gives HP 0.1 and Armour 0.05. The invariant culture
                    // keeps the dot as the decimal separator, and a repeated attribute keeps its
                    // last ratio because the indexer overwrites.
                    BonusDic[(SLAttri)Enum.Parse(typeof(SLAttri), kv[0])] = float.Parse(kv[1], CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// 还没穿在身上（该部位空着或穿的是别的时装）: the "new outfit, go and wear it" prompts read it.
        /// </summary>
        public bool IsNew
        {
            get
            {
                FashionInfo worn;
                User.Me.CurHero.BodyFashionList.TryGetValue(FaPosition, out worn);
                // The comparison is by Id, so a different instance of the same outfit worn at this
                // slot still counts as not new. An empty slot leaves worn null and counts as new.
                return worn == null || worn.Id != Id;
            }
        }

        /// <summary>副本共用只读的加成表</summary>
        public FashionInfo GetCopy()
        {
            // MemberwiseClone is shallow: the copy has its own property values but points at the
            // same BonusDic.
            return (FashionInfo)MemberwiseClone();
        }

        /// <summary>穿上：从时装背包移到身上（BodyFashionList 由 HeroInfo 改）</summary>
        public void OnEquiped()
        {
            User.Me.CurHero.BagFashionList.Remove(this);
        }

        /// <summary>脱下：回到时装背包</summary>
        public void OnGetOff()
        {
            // The Contains check stops a repeated take-off from adding the instance twice. It
            // compares by reference, since FashionInfo does not override Equals.
            if (!User.Me.CurHero.BagFashionList.Contains(this))
            {
                User.Me.CurHero.BagFashionList.Add(this);
            }
        }

        public FashionSaveData GetSaveData()
        {
            FashionSaveData data = new FashionSaveData();
            data.FashionId = Id;
            return data;
        }
    }
}
