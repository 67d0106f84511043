/*
 * Two independent flags describing the current fight. Both start false and change only when
 * assigned.
 */
namespace IxdeZo.Stage
{
    /// <summary>
    /// 战斗场景外壳：当前这场战斗的类型（PVP 敌人、公会 Boss），由开战的一方设置，伤害统计读取。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class StageShell : Singleton<StageShell>
    {
        public bool m_FightingPVPEnemey;
        public bool m_FightingGuildBoss;
    }
}
