/*
 * Tracks a hero's per-day allowances: remaining attempts for stage sweeps, dungeon stages and PVP,
 * plus counters of how many times each paid purchase or refresh has been used today. Every public
 * setter calls Save, which writes the whole set to local hero storage and to the server. The init,
 * reset and load paths assign the backing fields directly, so they write nothing unless they call
 * Save themselves. InitLocalData must run before InitNewHeroData or ResetDailyData, since both
 * read the default table it fetches. Remaining-purchase counts are derived from the current
 * privilege limits, and PurchaseTimes and IsRefreshTimeAvailable check them before spending
 * coupons or diamonds.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using XLua;

namespace IxdeZo.Data
{
    /// <summary>
    /// Hotfix lets xLua replace these methods from Lua at runtime, and LuaCallCSharp generates
    /// bindings so Lua scripts can call this class.
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class DailyDataManager: Singleton<DailyDataManager>
    {
        /// <summary>
        /// Default daily allowances, taken from the first row of the local data table in
        /// InitLocalData. ResetDailyData and InitNewHeroData read it, so it is null until that
        /// call.
        /// </summary>
        public DailyCommonData DailyCommonData;
        /// <summary>
        /// Friend-coin receive and send counts are set only from the account reset payload in
        /// LoadResetData, and they are not part of the snapshot Save writes.
        /// </summary>
        public ObscuredInt LeftFriCoinReceiveTime;
        public ObscuredInt LeftFriCoinSendTime;

        /// <summary>
        /// Remaining attempts for the three daily activities. PurchaseTimes raises them by one per
        /// purchase, and they can stay above the default across a daily reset.
        /// </summary>
        private ObscuredInt leftStageRushTime;
        private ObscuredInt leftDungeonStageRushTime;
        private ObscuredInt leftPvpRushTime;
        /// <summary>
        /// Purchase and refresh counters start at 1, so each one holds the number of the next use
        /// rather than the count of uses so far. Price lookups pass it as that index, and the Left*
        /// properties add 1 back to compensate.
        /// </summary>
        private ObscuredInt stageRushBuyTime_num;
        private ObscuredInt dungeonStageRushBuyTime_num;
        private ObscuredInt pvpBuyTimes_Num;
        private ObscuredInt blackStoreTimes_Num;
        private ObscuredInt buildTime_num;
        private ObscuredInt fastFight_num;
        private ObscuredInt purchaseGoldTime_num;
        private ObscuredInt refreshPetTime_num;
        private ObscuredInt petDrawingOnceTimes;
        private ObscuredInt dressStoreRefreshTime;
        private ObscuredInt guildTaskRefreshTimes;
        private ObscuredInt guildStoreRefreshTime;

        /// <summary>
        /// Fetched from PrivilegeManager on every read, so the Left* limits follow privilege
        /// changes without any resync in this class.
        /// </summary>
        public PrivilegeDataInfo PrivilegeData
        {
            get
            {
                return Singleton<PrivilegeManager>.Instance.Privilege;
            }
        }

        /// <summary>
        /// Writing here saves the whole daily state at once, so each increment causes one local
        /// save and one server save.
        /// </summary>
        public ObscuredInt LeftStageRushTime
        {
            get
            {
                return leftStageRushTime;
            }
            set
            {
                leftStageRushTime = value;
                Save();
            }
        }

        public ObscuredInt LeftDungeonStageRushTime
        {
            get
            {
                return leftDungeonStageRushTime;
            }
            set
            {
                leftDungeonStageRushTime = value;
                Save();
            }
        }

        public ObscuredInt LeftPvpRushTime
        {
            get
            {
                return leftPvpRushTime;
            }
            set
            {
                leftPvpRushTime = value;
                Save();
            }
        }

        public ObscuredInt StageRushBuyTime_Num
        {
            get
            {
                return stageRushBuyTime_num;
            }
            set
            {
                stageRushBuyTime_num = value;
                Save();
            }
        }

        /// <summary>
        /// Remaining paid purchases are the limit minus the next index, plus 1. With a limit of 3
        /// and the counter at its reset value of 1, this gives 3. After three purchases the counter
        /// is 4, which gives 0, and PurchaseTimes treats that as used up.
        /// </summary>
        public ObscuredInt LeftStageRushBuyTime
        {
            get
            {
                return PrivilegeData.StageRushBuyTime - StageRushBuyTime_Num + 1;
            }
        }

        public ObscuredInt DungeonStageRushBuyTime_Num
        {
            get
            {
                return dungeonStageRushBuyTime_num;
            }
            set
            {
                dungeonStageRushBuyTime_num = value;
                Save();
            }
        }

        public ObscuredInt LeftDungeonStageRushBuyTime
        {
            get
            {
                return PrivilegeData.DungeonStageRushBuyTime - DungeonStageRushBuyTime_Num + 1;
            }
        }

        public ObscuredInt PvpBuyTimes_Num
        {
            get
            {
                return pvpBuyTimes_Num;
            }
            set
            {
                pvpBuyTimes_Num = value;
                Save();
            }
        }

        public ObscuredInt LeftPvpBuyTime
        {
            get
            {
                return PrivilegeData.PvpBuyTime - PvpBuyTimes_Num + 1;
            }
        }

        public ObscuredInt BlackStoreTimes_Num
        {
            get
            {
                return blackStoreTimes_Num;
            }
            set
            {
                blackStoreTimes_Num = value;
                Save();
            }
        }

        /// <summary>
        /// Same limit-minus-index-plus-one rule, applied to the privilege black store refresh
        /// limit.
        /// </summary>
        public ObscuredInt LeftBlackStoreTime
        {
            get
            {
                return PrivilegeData.BlackStoreRefreshTime - BlackStoreTimes_Num + 1;
            }
        }

        public ObscuredInt BuildTime_Num
        {
            get
            {
                return buildTime_num;
            }
            set
            {
                buildTime_num = value;
                Save();
            }
        }

        public ObscuredInt LeftBuildTime
        {
            get
            {
                return PrivilegeData.BuildTime - BuildTime_Num + 1;
            }
        }

        public ObscuredInt FastFightTime_Num
        {
            get
            {
                return fastFight_num;
            }
            set
            {
                fastFight_num = value;
                Save();
            }
        }

        public ObscuredInt LeftFastFightTime
        {
            get
            {
                return PrivilegeData.FastFightTime - FastFightTime_Num + 1;
            }
        }

        public ObscuredInt PurchaseGoldTime_Num
        {
            get
            {
                return purchaseGoldTime_num;
            }
            set
            {
                purchaseGoldTime_num = value;
                Save();
            }
        }

        public ObscuredInt LeftPurchaseGoldTime
        {
            get
            {
                return PrivilegeData.PurchaseGoldTime - PurchaseGoldTime_Num + 1;
            }
        }

        /// <summary>
        /// The pet refresh, single pet drawing, dress store refresh and guild task refresh counters
        /// have no remaining-count property here. This class only resets them to 1 and persists
        /// them.
        /// </summary>
        public ObscuredInt RefreshPetTime_num
        {
            get
            {
                return refreshPetTime_num;
            }
            set
            {
                refreshPetTime_num = value;
                Save();
            }
        }

        public ObscuredInt PetDrawingOnceTimes
        {
            set
            {
                petDrawingOnceTimes = value;
                Save();
            }
            get
            {
                return petDrawingOnceTimes;
            }
        }

        public ObscuredInt DressStoreRefreshTime
        {
            set
            {
                dressStoreRefreshTime = value;
                Save();
            }
            get
            {
                return dressStoreRefreshTime;
            }
        }

        public ObscuredInt GuildTaskRefreshTimes
        {
            set
            {
                guildTaskRefreshTimes = value;
                Save();
            }
            get
            {
                return guildTaskRefreshTimes;
            }
        }

        /// <summary>
        /// Same rule applied to the guild store refresh counter: a limit of 2 and a counter of 3
        /// gives 0.
        /// </summary>
        public ObscuredInt LeftGuildStoreRefresh
        {
            get
            {
                return PrivilegeData.GuildStoreRefreshTime - GuildStoreRefreshTime + 1;
            }
        }

        public ObscuredInt GuildStoreRefreshTime
        {
            get
            {
                return guildStoreRefreshTime;
            }
            set
            {
                guildStoreRefreshTime = value;
                Save();
            }
        }

        /// <summary>
        /// Loads the default table row and sets every value to its start-of-day state through the
        /// fields, so nothing is saved here. The PVP allowance starts at PvpTime, without the
        /// activity doubling that ResetDailyData applies.
        /// </summary>
        public override void InitLocalData()
        {
            // Only the first row of the table is used.
            DailyCommonData = MonoSingleton<LocalData>.Instance.DailyCommonData[0];
            leftStageRushTime = DailyCommonData.LeftStageRushTime;
            leftDungeonStageRushTime = DailyCommonData.LeftDungeonStageRushTime;
            leftPvpRushTime = DailyCommonData.PvpTime;
            stageRushBuyTime_num = 1;
            dungeonStageRushBuyTime_num = 1;
            pvpBuyTimes_Num = 1;
            blackStoreTimes_Num = 1;
            buildTime_num = 1;
            fastFight_num = 1;
            purchaseGoldTime_num = 1;
            refreshPetTime_num = 1;
            petDrawingOnceTimes = 1;
            guildTaskRefreshTimes = 1;
            guildStoreRefreshTime = 1;
            dressStoreRefreshTime = 1;
        }

        /// <summary>
        /// Daily rollover, run on the server refresh event or when the account reset payload
        /// requests it. Each remaining-attempt count is restored to the default only when it has
        /// fallen to or below that default, so extra attempts carry over. With a default of 5, a
        /// count of 2 becomes 5 and a count of 7 stays 7.
        /// </summary>
        public void ResetDailyData()
        {
            leftStageRushTime = (LeftStageRushTime <= DailyCommonData.LeftStageRushTime) ? (ObscuredInt)DailyCommonData.LeftStageRushTime : LeftStageRushTime;
            // When the dungeon double-reward activity is on, the refill value is twice the
            // default. The comparison on the next line still uses the undoubled default, so with a
            // default of 5 a count of 8 stays 8 and a count of 4 becomes 10.
            ObscuredInt dungeonstage = Singleton<EDActivityManager>.Instance.IsDungeonRewardDouble ? (DailyCommonData.LeftDungeonStageRushTime * 2) : DailyCommonData.LeftDungeonStageRushTime;
            leftDungeonStageRushTime = (LeftDungeonStageRushTime <= DailyCommonData.LeftDungeonStageRushTime) ? dungeonstage : LeftDungeonStageRushTime;
            // Counters go back to 1 through their fields, so the single Save at the end writes
            // everything once instead of once per field.
            stageRushBuyTime_num = 1;
            dungeonStageRushBuyTime_num = 1;
            // PVP follows the same double-or-default pattern as dungeons, while stage sweeps are
            // never doubled.
            ObscuredInt pvpTimes = Singleton<EDActivityManager>.Instance.IsPvpRewardDouble ? (DailyCommonData.PvpTime * 2) : DailyCommonData.PvpTime;
            leftPvpRushTime = (LeftPvpRushTime <= DailyCommonData.PvpTime) ? pvpTimes : LeftPvpRushTime;
            pvpBuyTimes_Num = 1;
            blackStoreTimes_Num = 1;
            buildTime_num = 1;
            fastFight_num = 1;
            purchaseGoldTime_num = 1;
            refreshPetTime_num = 1;
            petDrawingOnceTimes = 1;
            guildTaskRefreshTimes = 1;
            guildStoreRefreshTime = 1;
            dressStoreRefreshTime = 1;
            Save();
        }
        
        /// <summary>
        /// Uses the same start values as InitLocalData but does not re-read the table, so it relies
        /// on DailyCommonData already being set. It saves nothing.
        /// </summary>
        public override void InitNewHeroData()
        {
            leftStageRushTime = DailyCommonData.LeftStageRushTime;
            leftDungeonStageRushTime = DailyCommonData.LeftDungeonStageRushTime;
            leftPvpRushTime = DailyCommonData.PvpTime;
            stageRushBuyTime_num = 1;
            dungeonStageRushBuyTime_num = 1;
            pvpBuyTimes_Num = 1;
            blackStoreTimes_Num = 1;
            buildTime_num = 1;
            fastFight_num = 1;
            purchaseGoldTime_num = 1;
            refreshPetTime_num = 1;
            petDrawingOnceTimes = 1;
            guildTaskRefreshTimes = 1;
            guildStoreRefreshTime = 1;
            dressStoreRefreshTime = 1;
        }

        /// <summary>
        /// Hooks the account reset payload and the server daily refresh. The handlers are added
        /// with += and are not removed here, so each extra call adds another subscription and the
        /// reset then runs once per subscription.
        /// </summary>
        public override void InitEventListener()
        {
            Singleton<AccountManager>.Instance.ResetEvent += LoadResetData;
            MonoSingleton<ServerManager>.Instance.DailyCommonRefreshServer += ResetDailyData;
        }

        /// <summary>
        /// Builds a snapshot from the current values and writes it under the key DailyResetData,
        /// both to local hero storage and through ServerDataManager. Load reads the same key.
        /// </summary>
        public void Save()
        {
            DailyCommonSaveData tmpData = new DailyCommonSaveData();
            tmpData.LeftStageRushTime = LeftStageRushTime;
            tmpData.LeftDungeonStageRushTime = LeftDungeonStageRushTime;
            tmpData.StageRushBuyTime_Num = StageRushBuyTime_Num;
            tmpData.DungeonStageRushBuyTime_Num = DungeonStageRushBuyTime_Num;
            tmpData.LeftPvpRushTime = LeftPvpRushTime;
            tmpData.PvpBuyTimes_Num = PvpBuyTimes_Num;
            tmpData.BlackStoreTimes_Num = BlackStoreTimes_Num;
            tmpData.BuildTime_Num = BuildTime_Num;
            tmpData.FastFightTime_Num = FastFightTime_Num;
            tmpData.PurchaseGoldTime_Num = PurchaseGoldTime_Num;
            tmpData.RefreshPetTime_num = RefreshPetTime_num;
            tmpData.PetDrawingOnceTimes = PetDrawingOnceTimes;
            tmpData.GuildTaskRefreshTimes = guildTaskRefreshTimes;
            tmpData.GuildStoreRefreshTime = guildStoreRefreshTime;
            tmpData.DressStoreRefreshTime = dressStoreRefreshTime;
            
            LocalSaveDataManager.Instance.SaveHeroData("DailyResetData", tmpData);           
            Singleton<ServerDataManager>.Instance.SaveDailyResetData(tmpData);
        }             
        
        /// <summary>
        /// Restores values from local storage. If nothing is stored, the current values are left
        /// unchanged. Fields are assigned directly, so loading does not trigger a save back.
        /// </summary>
        public void Load()
        {

            DailyCommonSaveData dailySaveData = LocalSaveDataManager.Instance.LoadHeroData<DailyCommonSaveData>("DailyResetData");
            if (dailySaveData != null)
            {
                leftStageRushTime = dailySaveData.LeftStageRushTime;
                leftDungeonStageRushTime = dailySaveData.LeftDungeonStageRushTime;
                stageRushBuyTime_num = dailySaveData.StageRushBuyTime_Num;
                dungeonStageRushBuyTime_num = dailySaveData.DungeonStageRushBuyTime_Num;
                leftPvpRushTime = dailySaveData.LeftPvpRushTime;
                pvpBuyTimes_Num = dailySaveData.PvpBuyTimes_Num;
                blackStoreTimes_Num = dailySaveData.BlackStoreTimes_Num;
                buildTime_num = dailySaveData.BuildTime_Num;
                fastFight_num = dailySaveData.FastFightTime_Num;
                purchaseGoldTime_num = dailySaveData.PurchaseGoldTime_Num;
                refreshPetTime_num = dailySaveData.RefreshPetTime_num;
                petDrawingOnceTimes = dailySaveData.PetDrawingOnceTimes;
                guildTaskRefreshTimes = dailySaveData.GuildTaskRefreshTimes;
                guildStoreRefreshTime = dailySaveData.GuildStoreRefreshTime;
                dressStoreRefreshTime = dailySaveData.DressStoreRefreshTime;
            }
        }
        
        /// <summary>
        /// Reads the nested dailyResetData, DailyResetData entry from a server reply and returns
        /// early if it is null. It then turns the entry back into JSON text so JsonHelper can
        /// deserialize it into the same save type used locally.
        /// </summary>
        public void LoadServerData(JsonData data)
        {
            JsonData saveData = data["dailyResetData"];
            var tmpData = saveData["DailyResetData"];
            if (tmpData == null)
                return;

            DailyCommonSaveData dailySaveData = JsonHelper.Deserialize<DailyCommonSaveData>(tmpData.ToString());
            if (dailySaveData != null)
            {
                leftStageRushTime = dailySaveData.LeftStageRushTime;
                leftDungeonStageRushTime = dailySaveData.LeftDungeonStageRushTime;
                stageRushBuyTime_num = dailySaveData.StageRushBuyTime_Num;
                dungeonStageRushBuyTime_num = dailySaveData.DungeonStageRushBuyTime_Num;
                leftPvpRushTime = dailySaveData.LeftPvpRushTime;
                pvpBuyTimes_Num = dailySaveData.PvpBuyTimes_Num;
                blackStoreTimes_Num = dailySaveData.BlackStoreTimes_Num;
                buildTime_num = dailySaveData.BuildTime_Num;
                fastFight_num = dailySaveData.FastFightTime_Num;
                purchaseGoldTime_num = dailySaveData.PurchaseGoldTime_Num;
                refreshPetTime_num = dailySaveData.RefreshPetTime_num;
                petDrawingOnceTimes = dailySaveData.PetDrawingOnceTimes;
                guildTaskRefreshTimes = dailySaveData.GuildTaskRefreshTimes;
                guildStoreRefreshTime = dailySaveData.GuildStoreRefreshTime;
                dressStoreRefreshTime = dailySaveData.DressStoreRefreshTime;
            }
            
        }

        /// <summary>
        /// Sends the current hero's UUID with the confirmRefresh message. No local state changes.
        /// </summary>
        public void ConfirmRefresh()
        {
            JsonData jsonData = new JsonData();
            jsonData["heroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("confirmRefresh", jsonData);
        }

        /// <summary>
        /// Handler for the account reset event. The friend-coin values are parsed from their string
        /// form, so a non-numeric value throws from int.Parse before the refresh flag is checked.
        /// </summary>
        private void LoadResetData(JsonData data)
        {
            LeftFriCoinReceiveTime = int.Parse(data["FCReceiveTime"].ToString());
            LeftFriCoinSendTime = int.Parse(data["FCSendTime"].ToString());
            // When the payload asks for it, the full daily reset runs and saves.
            bool needRefreshCommonData = (bool)data["needRefreshCommonData"];
            if(needRefreshCommonData)
            {
                ResetDailyData();
            }
        }

        /// <summary>
        /// Opens the purchase dialog for dungeon, stage or PVP attempts, showing the current index,
        /// the remaining purchases and the diamond price for that index. The callback carries out
        /// the purchase when the player confirms. Any other type does nothing.
        /// </summary>
        public void PurchaseTimes(PurchaseTimesType type)
        {
            switch (type)
            {
                case PurchaseTimesType.Dungeon:
                    ObscuredInt dtPrice = Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.Dungeon, DungeonStageRushBuyTime_Num);
                    // The price is captured when the dialog opens, so the callback charges that
                    // amount. A coupon is spent first if the hero holds one. It adds an attempt
                    // without raising the purchase counter or costing diamonds, so coupons neither
                    // use up the daily purchase allowance nor are limited by it.
                    MessageHelper.ShowPurchaseTimesMessage(type, DungeonStageRushBuyTime_Num, LeftDungeonStageRushBuyTime, dtPrice, () => {
                        if (User.Me.CurHero.ItemInfoList[Singleton<ItemManager>.Instance.AllItemDic[21]] > 0)//有购买券
                        {
                            User.Me.CurHero.RemoveItem(Singleton<ItemManager>.Instance.AllItemDic[21], 1);
                            LeftDungeonStageRushTime++;
                            Singleton<MessageManager>.Instance.CastEvent(MESSAGE_TYPE.Data, "purchaseTimeSuccess");
                            // Reopens the dialog so the next purchase shows the updated index,
                            // remaining count and price.
                            PurchaseTimes(type);
                            MessageHelper.ShowShortMessage("购买成功！");
                        }
                        else if(LeftDungeonStageRushBuyTime <= 0)
                        {
                            MessageHelper.ShowTimesUsedUpMessage(type);
                        }
                        else if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, dtPrice, "购买每日地牢挑战次数",ChuJianDataLog.ConsumeChangeType.PurchaseDailyDungeon))
                        {
                            // The counter is raised first, then the attempts. Each property write
                            // saves, so one diamond purchase saves twice.
                            DungeonStageRushBuyTime_Num++;
                            LeftDungeonStageRushTime++;
                            Singleton<MessageManager>.Instance.CastEvent(MESSAGE_TYPE.Data, "purchaseTimeSuccess");
                            PurchaseTimes(type);
                            MessageHelper.ShowShortMessage("购买成功！");
                        }
                    });
                    break;
                case PurchaseTimesType.Stage:
                    ObscuredInt stPrice = Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.Stage, StageRushBuyTime_Num);
                    MessageHelper.ShowPurchaseTimesMessage(type, StageRushBuyTime_Num, LeftStageRushBuyTime, stPrice , () => {
                        // Same flow as the dungeon case, but with a different item key for the
                        // coupon.
                        if (User.Me.CurHero.ItemInfoList[Singleton<ItemManager>.Instance.AllItemDic[20]] > 0)//有购买券
                        {
                            User.Me.CurHero.RemoveItem(Singleton<ItemManager>.Instance.AllItemDic[20], 1);
                            LeftStageRushTime++;
                            Singleton<MessageManager>.Instance.CastEvent(MESSAGE_TYPE.Data, "purchaseTimeSuccess");
                            PurchaseTimes(type);
                            MessageHelper.ShowShortMessage("购买成功！");
                        }
                        else if (LeftStageRushBuyTime <= 0)
                        {
                            MessageHelper.ShowTimesUsedUpMessage(type);
                        }
                        else if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, stPrice , "购买每日扫荡次数", ChuJianDataLog.ConsumeChangeType.PurchaseDailyRush))
                        {
                            StageRushBuyTime_Num++;
                            LeftStageRushTime++;
                            Singleton<MessageManager>.Instance.CastEvent(MESSAGE_TYPE.Data, "purchaseTimeSuccess");
                            PurchaseTimes(type);
                            MessageHelper.ShowShortMessage("购买成功！");
                        }
                    });
                    break;
                case PurchaseTimesType.Pvp:
                    ObscuredInt pvpPrice = Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.Pvp, PvpBuyTimes_Num);
                    MessageHelper.ShowPurchaseTimesMessage(type, PvpBuyTimes_Num, LeftPvpBuyTime, pvpPrice, () => {
                        // PVP has no coupon branch; only the daily limit and the diamond cost
                        // apply.
                        if (LeftPvpBuyTime <= 0)
                        {
                            MessageHelper.ShowTimesUsedUpMessage(type);
                        }
                        else if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, pvpPrice, "购买每日竞技场挑战次数",ChuJianDataLog.ConsumeChangeType.PurchaseDailyPvp))
                        {
                            PvpBuyTimes_Num++;
                            LeftPvpRushTime++;
                            Singleton<MessageManager>.Instance.CastEvent(MESSAGE_TYPE.Data, "purchaseTimeSuccess");
                            PurchaseTimes(type);
                            MessageHelper.ShowShortMessage("购买成功！");
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// Checks a refresh or one-off purchase. It shows the used-up message and returns false
        /// when no uses remain, and otherwise returns the result of the diamond cost check. It does
        /// not raise any counter, so callers must increment the matching counter after a true
        /// result, or the price and remaining count will not advance.
        /// </summary>
        public bool IsRefreshTimeAvailable(PurchaseTimesType type)
        {
            switch (type)
            {
                case PurchaseTimesType.BlackStore:
                    if(LeftBlackStoreTime <= 0)
                    {
                        MessageHelper.ShowTimesUsedUpMessage(type);
                        return false;
                    }
                    return RewardHelper.IsCostAvailable(UsedItemType.Diamond, Singleton<CommonData>.Instance.GetTimesDiamondPrice(type, BlackStoreTimes_Num), "刷新黑店", ChuJianDataLog.ConsumeChangeType.BlackStoreRefresh);
                case PurchaseTimesType.GuildStore:
                    if (LeftGuildStoreRefresh <= 0)
                    {
                        MessageHelper.ShowTimesUsedUpMessage(type);
                        return false;
                    }
                    // The guild store price comes from GuildStoreManager rather than the per-index
                    // price table, so here it does not depend on GuildStoreRefreshTime.
                    return RewardHelper.IsCostAvailable(UsedItemType.Diamond, Singleton<GuildStoreManager>.Instance.GuildRefreshPrice, "刷新公会商店",ChuJianDataLog.ConsumeChangeType.GuildStoreRefresh);
                case PurchaseTimesType.FastFight:
                    if(LeftFastFightTime <= 0)
                    {
                        MessageHelper.ShowTimesUsedUpMessage(type);
                        return false;
                    }
                    return RewardHelper.IsCostAvailable(UsedItemType.Diamond, Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.FastFight, FastFightTime_Num), "快速战斗",ChuJianDataLog.ConsumeChangeType.FastFight);
                case PurchaseTimesType.Build:
                    if (LeftBuildTime <= 0)
                    {
                        MessageHelper.ShowTimesUsedUpMessage(type);
                        return false;
                    }
                    return RewardHelper.IsCostAvailable(UsedItemType.Diamond, Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.Build, BuildTime_Num), "刷新打造装备",ChuJianDataLog.ConsumeChangeType.RefreshMake);
                case PurchaseTimesType.PurchaseGold:
                    if(LeftPurchaseGoldTime <= 0)
                    {
                        MessageHelper.ShowTimesUsedUpMessage(type);
                        return false;
                    }
                    return RewardHelper.IsCostAvailable(UsedItemType.Diamond, Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.PurchaseGold, PurchaseGoldTime_Num), "购买金币", ChuJianDataLog.ConsumeChangeType.PurchaseGoldOnce);
            }

            // Types not listed, including Dungeon, Stage and Pvp, fall through to false with no
            // message.
            return false;
        }
        
    }
}
