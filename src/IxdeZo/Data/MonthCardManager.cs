/*
 * Keeps the month card and ultra card expiry times and reports each card as active while the
 * server's current time is before its expiry. Both times start at DateTime.MinValue, so a new hero
 * holds neither card. The account's time-related event drives HandleLoginOrRefreshEvent, which
 * replaces only the times whose keys appear in the JSON.
 */
using System;
using System.Collections;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 月卡、至尊卡：到期时间由服务器在登录、刷新和购买（"buy" 回复）时发来，
    /// 键 "monthCardEndTime"、"ultraCardEndTime"（时间戳，秒），没有的键保持原值。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MonthCardManager : Singleton<MonthCardManager>
    {
        public DateTime MonthCardEndTime = DateTime.MinValue;
        public DateTime UltraCardEndTime = DateTime.MinValue;

        public bool IsMonthCardUser
        {
            // The comparison is strict, so at the exact expiry instant the card already counts as
            // expired.
            get { return MonoSingleton<ServerManager>.Instance.CurrentServerTime < MonthCardEndTime; }
        }

        public bool IsUltraCardUser
        {
            get { return MonoSingleton<ServerManager>.Instance.CurrentServerTime < UltraCardEndTime; }
        }

        public override void InitEventListener()
        {
            Singleton<AccountManager>.Instance.TimeRelateEvent += HandleLoginOrRefreshEvent;
        }

        public override void InitNewHeroData()
        {
            MonthCardEndTime = DateTime.MinValue;
            UltraCardEndTime = DateTime.MinValue;
        }

        public void HandleLoginOrRefreshEvent(JsonData data)
        {
            // Viewed as IDictionary so each key can be tested with Contains before it is read.
            IDictionary dic = data;
            if (dic.Contains("monthCardEndTime"))
            {
                MonthCardEndTime = TimeHelper.TimeStampToDateTime(data["monthCardEndTime"].ToString());
            }
            if (dic.Contains("ultraCardEndTime"))
            {
                UltraCardEndTime = TimeHelper.TimeStampToDateTime(data["ultraCardEndTime"].ToString());
            }
        }
    }
}
