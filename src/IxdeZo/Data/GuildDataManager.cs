/*
 * Holds the hero's guild state in one singleton: the guild status with its tech bonuses, the guild
 * coins, the boss prize records and the running boss damage. Coins and boss records each have a
 * save that writes a local hero key and then pushes the same object to the server. Each also has
 * two loads, one from that local key and one from a named block of a server reply. InitNewHeroData
 * replaces every field, so it has to run before any load fills values in.
 */
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会：我的公会状态和科技加成、公会币（"saveGuildCommonData"）、公会 Boss 奖励领取记录
    /// （"saveGuildBossRewardData"），以及本场公会 Boss 战累计造成的伤害。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuildDataManager : Singleton<GuildDataManager>
    {
        public GuildStatusInfo MyCurrentGuildStatus = new GuildStatusInfo();

        /// <summary>本场公会 Boss 战中英雄造成的伤害。</summary>
        public long FightDamageCount;

        public int MyGuildGold;

        public GuildBossRewardSaveData BossRewardData = new GuildBossRewardSaveData();

        /// <summary>
        /// Resets all four fields, including the boss damage and the guild status, which are never
        /// saved or loaded here.
        /// </summary>
        public override void InitNewHeroData()
        {
            MyCurrentGuildStatus = new GuildStatusInfo();
            FightDamageCount = 0;
            MyGuildGold = 0;
            BossRewardData = new GuildBossRewardSaveData();
        }

        public void SaveGuildCommonData()
        {
            // The coin count goes into a fresh save object, and the local and server writes both
            // receive that same object, local first.
            GuildCommonSaveData data = new GuildCommonSaveData { MyGuildGold = MyGuildGold };
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildCommonData", data);
            Singleton<ServerDataManager>.Instance.SaveGuildData(data);
        }

        public void SaveGuildBossRewardData()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildBossRewardData", BossRewardData);
            Singleton<ServerDataManager>.Instance.SaveGuildBossRewardData(BossRewardData);
        }

        public void LoadGuildCommonData()
        {
            GuildCommonSaveData data = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<GuildCommonSaveData>("_GuildCommonData");
            // With no local record the coin count stays as it is, for example 0 after
            // InitNewHeroData.
            if (data != null)
            {
                MyGuildGold = data.MyGuildGold;
            }
        }

        public void LoadGuildBossRewardData()
        {
            // With no local record the existing object is kept, so its lists stay as they were.
            BossRewardData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<GuildBossRewardSaveData>("_GuildBossRewardData") ?? BossRewardData;
        }

        /// <summary>公会币是以文本上传的整数。</summary>
        public void LoadGuildCommonDataFromServer(JsonData json)
        {
            JsonData data = json["saveGuildCommonData"];
            if (data != null)
            {
                // int.Parse throws if the server text is not an integer.
                MyGuildGold = int.Parse(data["guildGold"].ToString());
            }
        }

        public void LoadGuildBossRewardDataFromServer(JsonData json)
        {
            JsonData data = json["saveGuildBossRewardData"];
            if (data != null)
            {
                // The server block replaces the whole record, and each prize list is parsed from
                // its own JSON text.
                BossRewardData = new GuildBossRewardSaveData
                {
                    GuildRankPrizeRecord = int.Parse(data["guildRankRewardRecord"].ToString()),
                    BossTotalDamagePrizeRecordList = JsonHelper.JsonToClasses<int>(data["totalDamageRewardRecord"].ToString()),
                    BossKillPrizeRecordList = JsonHelper.JsonToClasses<int>(data["killRewardRecord"].ToString())
                };
            }
        }
    }
}
