/*
 * Two float bonus values; each is zero on a new instance.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 公会科技加成（按比例）：生命、伤害。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuildTechInfo
    {
        public float HPbonusValue;
        public float DMGbonusValue;
    }
}
