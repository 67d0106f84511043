/*
 * Owns the fund: a purchase flag plus one tier per config ID, built from local config rows.
 * Construction registers a fund entry in the activity manager under its button name. Level-up and
 * purchase events on the Data channel copy the hero's level into every tier's progress, so a tier
 * becomes claimable once its target level is reached and the fund is bought. Save writes the flag
 * and each tier's claim state locally and to the server. Load and LoadFromServer restore that
 * state and need InitLocalData to have built the tiers first.
 */
namespace IxdeZo.Data
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using LitJson;
    using MMGame;
    using FensaVel.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using XLua;

    [LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
    public class DevelopFundManager : Singleton<DevelopFundManager>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObscuredBool _isFundPurchase;
        public Dictionary<int, DevelopFundInfo> AllDevelopFundInfo;

        public DevelopFundManager()
        {
            this.AllDevelopFundInfo = new Dictionary<int, DevelopFundInfo>();
            DevelopFundActivityInfo item = new DevelopFundActivityInfo();
            item.ButtonName = "btn_fund";
            // The button name must be unique in AllActivityDic, because Dictionary.Add throws on a
            // duplicate key.
            Singleton<EDActivityManager>.Instance.AllActivityDic.Add(item.ButtonName, item);
        }

        public void Register(string type)
        {
            Singleton<MessageManager>.Instance.AddListener(new MessageDelegate(this.EventHandler), type);
        }

        public void EventHandler(string key, Hashtable hash)
        {
            if ((key == "LevelUp") || (key == "PurchaseDevelopFund"))
            {
                // A purchase triggers the same refresh, so every tier holds the current level as
                // soon as the fund is bought.
                this.SetFundValue(User.Me.CurHero.CurLevel);
            }
        }

        public ObscuredInt FundPrice
        {
            get
            {
                return Singleton<CommonData>.Instance.DevelopFundPrice;
            }
        }

        public ObscuredBool IsFundPurchase
        {
            get
            {
                return this._isFundPurchase;
            }
            private set
            {
                this._isFundPurchase = value;
            }
        }

        public ObscuredBool IsFundAvailable
        {
            get
            {
                // Without a purchase no tier is available, whatever its progress.
                if (!this.IsFundPurchase.CBool())
                {
                    return false;
                }
                foreach (KeyValuePair<int, DevelopFundInfo> pair in this.AllDevelopFundInfo)
                {
                    if (pair.Value.IsCompleted.CBool() && !pair.Value.IsReceived.CBool())
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void PurchaseFund()
        {
            // At a privilege level below 2, nothing is bought; instead a prompt opens, and its yes
            // action opens the purchase popup.
            if (((int) Singleton<PrivilegeManager>.Instance.UserPrivilege) < 2)
            {
                Action action = () => Singleton<MMUIManager>.Instance.OpenWindow("EDPurchasePopup");
                string popupContent = "VIP2才可购买，是否前往充值？";
                Singleton<MMUIManager>.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash(new object[] { "content", popupContent, "action_yes", action }));
            }
            else if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, this.FundPrice, "成长基金", ChuJianDataLog.ConsumeChangeType.PurchaseDevelopFund))
            {
                // The flag is set, the event cast and the state saved only when the diamond cost
                // check passes.
                this.IsFundPurchase = true;
                // The event goes out on the Data channel, which this manager listens to, so its
                // own EventHandler sets tier progress to the hero level.
                Singleton<MessageManager>.Instance.CastEvent("Data", "PurchaseDevelopFund");
                MessageHelper.ShowShortMessage(new string[] { "购买成功！" });
                this.Save();
            }
        }

        public override void InitNewHeroData()
        {
            // The tiers are rebuilt first and the purchase flag is then cleared, so a new hero
            // starts with no fund and no claims.
            this.InitLocalData();
            this.IsFundPurchase = false;
        }

        public override void InitLocalData()
        {
            // The dictionary is cleared first, so reloading the config does not stack rewards onto
            // old tiers.
            this.AllDevelopFundInfo.Clear();
            MonoSingleton<LocalData>.Instance.DevelopFundList.ForEach(t => this.AddDataToDic(t, this.AllDevelopFundInfo));
        }

        public override void InitEventListener()
        {
            this.Register("Data");
        }

        private void AddDataToDic(EDActivityData data, Dictionary<int, DevelopFundInfo> theDic)
        {
            // Rows that share an ID merge into one tier. The first row sets the name, target and
            // first reward, and later rows only add rewards, so rows (ID 3, gold) and (ID 3, gems)
            // give tier 3 two rewards.
            if (theDic.ContainsKey(data.ID))
            {
                theDic[data.ID].RewardList.Add(new CommonRewardData((CommonRewardType) Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum));
            }
            else
            {
                theDic.Add(data.ID, new DevelopFundInfo(data));
            }
        }

        public void SetFundValue(int level)
        {
            foreach (KeyValuePair<int, DevelopFundInfo> pair in this.AllDevelopFundInfo)
            {
                pair.Value.CurrentValue = level;
            }
        }

        public void Save()
        {
            FundSaveClass obj = new FundSaveClass {
                IsFundPurchase = this.IsFundPurchase.CBool()
            };
            // The purchase flag and the tier list are stored under separate keys, and Load reads
            // back the same two keys.
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("CommonFundData", obj);
            List<EDActivitySaveData> list = new List<EDActivitySaveData>();
            foreach (KeyValuePair<int, DevelopFundInfo> pair in this.AllDevelopFundInfo)
            {
                list.Add(pair.Value.GetSaveData());
            }
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("CommonFundDataList", list);
            // The same flag object and list are also sent to the server.
            Singleton<ServerDataManager>.Instance.SaveDevelopFundData(obj, list);
        }

        public void Load()
        {
            FundSaveClass data = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<FundSaveClass>("CommonFundData");
            // If no save is found, the current flag stays unchanged.
            if (data != null)
            {
                this.IsFundPurchase = data.IsFundPurchase;
            }
            List<EDActivitySaveData> list = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<EDActivitySaveData>("CommonFundDataList");
            if (list != null)
            {
                // Every saved ID must already be a tier key, or the indexer throws, so
                // InitLocalData has to run before this.
                list.ForEach(t => this.AllDevelopFundInfo[t.ID].RefreshActivity(t));
            }
        }

        public void LoadFromServer(JsonData json)
        {
            JsonData data = json["developFund"];
            if (data != null)
            {
                // Each entry under developFund is turned back into text and deserialized into the
                // same classes that the local save uses.
                FundSaveClass fundData = JsonHelper.Deserialize<FundSaveClass>(data["CommonFundData"].ToString());
                if (fundData != null)
                {
                    this.IsFundPurchase = fundData.IsFundPurchase;
                }
                List<EDActivitySaveData> list = JsonHelper.JsonToClasses<EDActivitySaveData>(data["CommonFundDataList"].ToString());
                if (list != null)
                {
                    list.ForEach(t => this.AllDevelopFundInfo[t.ID].RefreshActivity(t));
                }
            }
        }
    }
}
