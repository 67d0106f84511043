using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 推荐加点：按推荐表的权重把自由属性点分到六项一级属性上。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class HeroRecomGrowInfo
    {
        private FLAttribute weights;

        public HeroRecomGrowInfo(HeroAttriRecomData data)
        {
            weights.Strength = data.Strength;
            weights.Agility = data.Agility;
            weights.Spirit = data.Spirit;
            weights.Intelligence = data.Intelligence;
            weights.Stamina = data.Stamina;
            weights.Luck = data.Luck;
        }

        /// <summary>
        /// Whole points in proportion to the weights; the points left by rounding down go one each
        /// to the largest remainders. Example: 10 points on weights 3:1 give 8 and 2 (7.5 and 2.5,
        /// the extra point to the first of the tied remainders).
        /// </summary>
        public FLAttribute GetRecomAttri(int points)
        {
            FLAttribute result = new FLAttribute();
            float total = weights.CountTotal();
            if (points <= 0 || total <= 0f)
            {
                return result;
            }
            List<KeyValuePair<FLAttri, float>> remainders = new List<KeyValuePair<FLAttri, float>>();
            int given = 0;
            foreach (FLAttri attri in Enum.GetValues(typeof(FLAttri)))
            {
                float share = points * weights.GetAttriValue(attri) / total;
                int whole = (int)Math.Floor(share);
                result.SetAttriValue(attri, whole);
                given += whole;
                remainders.Add(new KeyValuePair<FLAttri, float>(attri, share - whole));
            }
            // List.Sort is not stable, so ties keep the FLAttri order through the index.
            List<KeyValuePair<FLAttri, float>> order = new List<KeyValuePair<FLAttri, float>>(remainders);
            order.Sort((a, b) => b.Value != a.Value ? b.Value.CompareTo(a.Value) : remainders.IndexOf(a).CompareTo(remainders.IndexOf(b)));
            for (int i = 0; given < points; i++, given++)
            {
                result.AddAttriValue(order[i % order.Count].Key, 1f);
            }
            return result;
        }
    }
}
