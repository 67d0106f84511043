using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 杀怪收益的额外加成（经验、金币），按比例：0.5 表示多得一半。活动开启时写入，默认都为 0。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class BonusManager : Singleton<BonusManager>
    {
        public static Dictionary<BonusEnum, float> BonusDic = new Dictionary<BonusEnum, float>();

        static BonusManager()
        {
            // Every kind has an entry, so MonsterInfo can index the dictionary directly.
            foreach (BonusEnum kind in Enum.GetValues(typeof(BonusEnum)))
            {
                BonusDic[kind] = 0f;
            }
        }
    }
}
