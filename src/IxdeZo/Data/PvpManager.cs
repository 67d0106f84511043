namespace IxdeZo.Data
{
    /// <summary>
    /// 竞技场：换英雄时随其他管理器一起重置（基类的 InitNewHeroData）；对战在服务器上进行。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class PvpManager : Singleton<PvpManager>
    {
    }
}
