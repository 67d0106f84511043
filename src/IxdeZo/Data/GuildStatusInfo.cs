/*
 * Wraps the guild tech bonuses; on a new instance both bonuses are zero.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 我所在公会的状态（服务器发来）；不在公会时科技加成为 0。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuildStatusInfo
    {
        public GuildTechInfo TechInfo = new GuildTechInfo();
    }
}
