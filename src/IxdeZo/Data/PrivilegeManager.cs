/*
 * Holds the user's privilege level and the per-level reward claim records. The level arrives from
 * the account's time-related event and from "buy" server replies. Both go through
 * HandleLoginOrRefreshEvent, which changes the level only when the JSON has a "privilege" key. For
 * a new hero the claim list gets one entry per table row. The list is saved locally and uploaded
 * together, and a local or server load replaces it whole.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 特权（VIP）：等级由服务器在登录、刷新和充值（"buy" 回复）时发来（键 "privilege"），
    /// 当前等级的特权次数，以及各级特权奖励的领取记录（存本地并上传 "privilegeRewardData"）。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class PrivilegeManager : Singleton<PrivilegeManager>
    {
        /// <summary>
        /// Kept in anti-cheat form; comparisons and the assignments below go through its implicit
        /// int conversions.
        /// </summary>
        public ObscuredInt UserPrivilege;

        public List<PrivilegeRewardSaveData> PrivilegeRewardList = new List<PrivilegeRewardSaveData>();

        /// <summary>当前特权等级的那一行（等级超出表时用最后一行）。</summary>
        public PrivilegeDataInfo Privilege
        {
            get
            {
                List<PrivilegeDataInfo> table = MonoSingleton<LocalData>.Instance.PrivilegeDataList;
                // With table IDs 0 to 10 and level 12, Find misses and the last row is used. An
                // empty table makes the fallback index -1 and throws.
                return table.Find(t => t.ID == UserPrivilege) ?? table[table.Count - 1];
            }
        }

        public override void InitEventListener()
        {
            Singleton<AccountManager>.Instance.TimeRelateEvent += HandleLoginOrRefreshEvent;
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += (eventName, data) =>
            {
                if (eventName == "buy")
                {
                    HandleLoginOrRefreshEvent(data);
                }
            };
        }

        public void HandleLoginOrRefreshEvent(JsonData data)
        {
            if (((System.Collections.IDictionary)data).Contains("privilege"))
            {
                // int.Parse throws FormatException when the value is not integer text.
                UserPrivilege = int.Parse(data["privilege"].ToString());
            }
        }

        /// <summary>新英雄：特权 0，每级奖励都未领取。</summary>
        public override void InitNewHeroData()
        {
            UserPrivilege = 0;
            PrivilegeRewardList = MonoSingleton<LocalData>.Instance.PrivilegeDataList.ConvertAll(t => new PrivilegeRewardSaveData { ID = t.ID });
        }

        public void Save()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PrivilegeReward", PrivilegeRewardList);
            Singleton<ServerDataManager>.Instance.SavePrivilegeData(PrivilegeRewardList);
        }

        public void Load()
        {
            // A null local load keeps the current list, such as the one InitNewHeroData built.
            PrivilegeRewardList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PrivilegeRewardSaveData>("_PrivilegeReward") ?? PrivilegeRewardList;
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["privilegeRewardData"];
            if (data != null)
            {
                PrivilegeRewardList = JsonHelper.JsonToClasses<PrivilegeRewardSaveData>(data["PrivilegeRewardData"].ToString());
            }
        }
    }
}
