/*
 * Keeps per-hero play statistics in anti-cheat ints, updated from "Data" messages once
 * InitEventListener has registered EventHandler. Every change calls Save, which writes the same
 * snapshot to local hero storage and to the server. Load and LoadServerSaveData restore through
 * Apply, and InitNewHeroData applies a fresh save object. The best power sits in a private field
 * that the MaxFight getter raises whenever the current hero's TotalPower is higher, so each
 * snapshot records the current peak.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using XLua;

namespace IxdeZo.Data
{
    /// <summary>
    /// 游戏统计：历史最高关卡、最高战力、快速战斗次数、购买金币次数。
    /// 由 "Data" 事件累计（SetCurMaxStage、FastFight、buyGoldOnce、buyGoldFive），进阶和转生时清零两个次数。
    /// </summary>
    [Hotfix(HotfixFlag.Stateless)]
    [LuaCallCSharp(GenFlag.No)]
    public class GameStatisticsData : Singleton<GameStatisticsData>
    {
        public ObscuredInt MaxStage;
        public ObscuredInt TotalFastFightNum;
        public ObscuredInt PurchaseGoldNum;
        private ObscuredInt maxFight;

        /// <summary>
        /// 历史最高战力：读取时与当前战力比较，所以战力一上升就算数。
        /// </summary>
        public ObscuredInt MaxFight
        {
            get
            {
                // Reading this property can write it: the first read after a power rise stores the
                // new value. With no current hero, the stored value is returned unchanged.
                if (User.Me.CurHero != null && User.Me.CurHero.TotalPower > maxFight)
                {
                    maxFight = User.Me.CurHero.TotalPower;
                }
                return maxFight;
            }
        }

        public override void InitEventListener()
        {
            Singleton<MessageManager>.Instance.AddListener(EventHandler, "Data");
        }

        public void EventHandler(string key, Hashtable hash)
        {
            switch (key)
            {
                case "SetCurMaxStage":
                    // The payload is cast to ObscuredInt and then to int, so newValue has to be
                    // stored as an ObscuredInt. Only a higher stage is kept and saved: a 12 after
                    // a 15 changes nothing.
                    int stage = (ObscuredInt)hash["newValue"];
                    if (stage > MaxStage)
                    {
                        MaxStage = stage;
                        Save();
                    }
                    break;
                case "FastFight":
                    TotalFastFightNum++;
                    Save();
                    break;
                case "buyGoldOnce":
                    PurchaseGoldNum++;
                    Save();
                    break;
                case "buyGoldFive":
                    // One five-purchase counts as five purchases, the same as five buyGoldOnce
                    // events.
                    PurchaseGoldNum += 5;
                    Save();
                    break;
            }
        }

        public override void InitNewHeroData()
        {
            // A fresh save object has zero in every int field, so a new hero starts all four
            // statistics at zero.
            Apply(new GameStatisticsSaveData());
        }

        /// <summary>
        /// 进阶或转生后关卡重新开始，快速战斗和买金币的累计收益也重新计算。
        /// </summary>
        public void ResetWhenUpgradeOrRevive()
        {
            TotalFastFightNum = 0;
            PurchaseGoldNum = 0;
            Save();
        }

        public GameStatisticsSaveData Save()
        {
            GameStatisticsSaveData data = new GameStatisticsSaveData
            {
                MaxStage = MaxStage,
                MaxFight = MaxFight,
                TotalFastFightNum = TotalFastFightNum,
                PurchaseGoldNum = PurchaseGoldNum
            };
            // Local storage and the server receive the same object, and it is also returned to the
            // caller.
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GameStatistics", data);
            Singleton<ServerDataManager>.Instance.SaveServerGameStatistics(data);
            return data;
        }

        public void Load()
        {
            GameStatisticsSaveData data = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<GameStatisticsSaveData>("_GameStatistics");
            if (data != null)
            {
                Apply(data);
            }
        }

        public void LoadServerSaveData(JsonData json)
        {
            JsonData data = json["gameStatisticData"];
            if (data != null)
            {
                // The inner GameStatisticData value is turned back into a string and parsed again
                // as a GameStatisticsSaveData.
                Apply(JsonHelper.Deserialize<GameStatisticsSaveData>(data["GameStatisticData"].ToString()));
            }
        }

        private void Apply(GameStatisticsSaveData data)
        {
            MaxStage = data.MaxStage;
            // This sets the private field directly, so restoring does not go through the MaxFight
            // getter; the next read still raises it to the current power.
            maxFight = data.MaxFight;
            TotalFastFightNum = data.TotalFastFightNum;
            PurchaseGoldNum = data.PurchaseGoldNum;
        }
    }
}
