/*
 * Plain holder for one hero's arena damage board entry; the constructor copies its four arguments
 * into public fields that stay writable afterwards.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 竞技场伤害榜上的一个英雄。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class PvpDamageAccountInfo
    {
        public string HeroUUID;
        public string Name;
        public int PvpRank;
        public int PvpDamage;

        public PvpDamageAccountInfo(string heroUUID, string name, int pvpRank, int damage)
        {
            HeroUUID = heroUUID;
            Name = name;
            PvpRank = pvpRank;
            PvpDamage = damage;
        }
    }
}
