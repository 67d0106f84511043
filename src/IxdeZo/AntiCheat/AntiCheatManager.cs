/*
 * Sends one report to the server under the event "cheatSuspection", tagged with the current hero's
 * UUID and the given text.
 */
using LitJson;

namespace IxdeZo.AntiCheat
{
    /// <summary>
    /// 作弊嫌疑上报：存档异常等情况发给服务器（"cheatSuspection"，5 秒合并发送一次）。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class AntiCheatManager : MonoSingleton<AntiCheatManager>
    {
        public void SendSuspection(string info)
        {
            JsonData data = new JsonData();
            // Reads the current hero, so a report can only be sent while a hero is selected.
            data["HeroUUID"] = User.Me.CurHero.HeroUUID;
            data["Info"] = info;
            MonoSingleton<ServerManager>.Instance.Send("cheatSuspection", data);
        }
    }
}
