/*
 * Keeps the announcement text taken from the hero-selection reply.
 */
using System.Collections;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公告：进入游戏时服务器随 "selectHero" 回复发来（键 "announcement"，文本），公告窗口显示它。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class AnnouncementManager : Singleton<AnnouncementManager>
    {
        public string Announcement = "";

        public void GetAnnouncementWhenLogin(JsonData data)
        {
            // The IDictionary cast checks for the key without reading it, so a reply with no
            // announcement keeps the previous text.
            if (((IDictionary)data).Contains("announcement"))
            {
                Announcement = data["announcement"].ToString();
            }
        }
    }
}
