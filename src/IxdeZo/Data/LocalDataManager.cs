/*
 * Runs each lifecycle step for a hero's local data across the game's singleton managers: creating
 * defaults for a new hero, writing and reading each manager's saved state, recalculating derived
 * values, and resetting state when the user changes. OnNewDataCreated chains the new-hero
 * defaults, a full save and an immediate cache flush. Every method is a fixed, sequential list
 * with no error handling, so a manager must be added to each list that applies to it, and an
 * exception in one call skips the rest of that list.
 */
using LitJson;
using UnityEngine;
using MMGame;
using IxdeZo.Lua;
using XLua;

namespace IxdeZo.Data
{
    /// <summary>
    /// 控制所有游戏中本地数据的加载，保存，和更新。
    /// 主要要控制 保存，加载，初始化(有分 新用户和老用户)，和更新大概这四个操作。
    /// 每次开始游戏，或者切换用户的时候都需要加载，初始化，或者更新所有数据。
    /// 游戏中，所有的修改都会保存，然后定期向服务器更新。
    /// </summary>
    [Hotfix(HotfixFlag.Stateless)]
    [LuaCallCSharp(GenFlag.No)]
    public class LocalDataManager:Singleton<LocalDataManager>
    {
        /// <summary>
        /// 这里需要主要每次切换用户的时候单例都需要reset
        /// </summary>
        public void InitAllDataForNewHero()
        {
            // The hero object is initialised ahead of every manager; unlike ResetData, this list
            // also covers the hero itself, GameSetting and SignUpManager.
            User.Me.CurHero.InitHeroData();
            EDTaskManager.Instance.InitNewHeroData();
            StoreManager.Instance.InitNewHeroData();
            EDActivityManager.Instance.InitNewHeroData();
            MonthCardManager.Instance.InitNewHeroData();
            DressStoreManager.Instance.InitNewHeroData();
            GeniusStoreManager.Instance.InitNewHeroData();
            SecretStageManager.Instance.InitNewHeroData();
            GameStatisticsData.Instance.InitNewHeroData();
            PrivilegeManager.Instance.InitNewHeroData();
            DailyDataManager.Instance.InitNewHeroData();
            MagicCardManager.Instance.InitNewHeroData();
            PvpManager.Instance.InitNewHeroData();
            UpgradeManager.Instance.InitNewHeroData();
            GameSetting.Instance.InitNewHeroData();
            SignUpManager.Instance.InitNewHeroData();
            MMGame.Guider.GuiderManager.Instance.InitNewHeroData();
            StageManager.Instance.InitNewHeroData();
            TurnPlateManager.Instance.InitNewHeroData();
            PetManager.Instance.InitNewHeroData();
            PetDrawingManager.Instance.InitNewHeroData();
            EDStageChestManager.Instance.InitNewHeroData();
            PurchaseActivityManager.Instance.InitNewHeroData();
            TimeLimitedGiftManager.Instance.InitNewHeroData();
            HappySevenDayManager.Instance.InitNewHeroData();
            DevelopFundManager.Instance.InitNewHeroData();
            EDTotalRankManager.Instance.InitNewHeroData();
            GuildTaskManager.Instance.InitNewHeroData();
            JewelManager.Instance.InitNewHeroData();
            GuildDataManager.Instance.InitNewHeroData();
            // Lua-side data uses its own initialiser, InitLuaDataForNewHero, and comes just before
            // chat data, the final step.
            LuaDataManager.Instance.InitLuaDataForNewHero();
            ChatRoomDataManager.Instance.InitNewHeroData();
        }

        /// <summary>
        /// 将数据写到文件。
        /// </summary>
        public void SaveAllData()
        {
            // Some managers (PetManager, PetDrawingManager, GuildTaskManager, GuildDataManager,
            // ChatRoomDataManager, JewelManager) need several calls because they keep separate
            // pieces of state, and each of those calls has a matching load call in LoadAllData.
            User.Me.CurHero.SaveHeroData();
            StoreManager.Instance.SaveCommonStoreData();
            GeniusStoreManager.Instance.SaveGeniusStoreSaveData();
            EDTaskManager.Instance.Save();
            GameStatisticsData.Instance.Save();
            UpgradeManager.Instance.Save();
            SignUpManager.Instance.SaveSignUpManagerData();
            PrivilegeManager.Instance.Save();
            GameSetting.Instance.Save();
            DailyDataManager.Instance.Save();
            EDActivityManager.Instance.Save();
            MMGame.Guider.GuiderManager.Instance.Save();
            OffLineRewardManager.Instance.Save();
            SecretStageManager.Instance.Save();
            DressStoreManager.Instance.Save();
            MagicCardManager.Instance.Save();
            TurnPlateManager.Instance.Save();
            HappySevenDayManager.Instance.Save();
            EDStageChestManager.Instance.SaveStageChestData();
            PetManager.Instance.SavePetData();
            PetManager.Instance.SavePetFragData();
            PetManager.Instance.SavePetSlotData();
            PetDrawingManager.Instance.SavePetDrawingData();
            PetDrawingManager.Instance.SavePetEggData();
            PetDrawingManager.Instance.SavePetGiftData();
            PetActivityManager.Instance.Save();
            PurchaseActivityManager.Instance.Save();
            PurchaseActivityManager.Instance.SaveSevenDayData();
            TimeLimitedGiftManager.Instance.Save();
            DevelopFundManager.Instance.Save();
            GuildTaskManager.Instance.Save();
            GuildTaskManager.Instance.SaveTaskList();
            GuildStoreManager.Instance.Save();
            EDTotalRankManager.Instance.Save();
            GuildDataManager.Instance.SaveGuildCommonData();
            GuildDataManager.Instance.SaveGuildBossRewardData();
            ChatRoomDataManager.Instance.SaveGuildChatLastTime();
            ChatRoomDataManager.Instance.SaveBlackListData();
            JewelManager.Instance.SaveBagJewel();
            JewelManager.Instance.SaveEquipedList();
            JewelManager.Instance.SaveJewelTaskData();
            // Lua data is written last, after all the C# managers.
            LuaDataManager.Instance.SaveLuaData();
        }

        /// <summary>
        /// 在游戏初始化的时候需要加载一次。不需要单例的 Reset
        /// </summary>
        public void LoadAllData()
        {
            // Mirrors SaveAllData with the matching load calls: the hero's data is read first and
            // Lua data last.
            User.Me.CurHero.LoadHeroData();
            StoreManager.Instance.LoadCommonSotreData();
            GeniusStoreManager.Instance.LoadGeniusStoreSaveData();
            EDTaskManager.Instance.Load();
            GameStatisticsData.Instance.Load();
            UpgradeManager.Instance.Load();
            SignUpManager.Instance.LoadSignUpManagerData();
            GameSetting.Instance.Load();
            DailyDataManager.Instance.Load();
            EDActivityManager.Instance.Load();
            SecretStageManager.Instance.Load();
            MMGame.Guider.GuiderManager.Instance.Load();
            PrivilegeManager.Instance.Load();
            MagicCardManager.Instance.Load();
            DressStoreManager.Instance.LoadDressStoreData();
            OffLineRewardManager.Instance.Load();
            TurnPlateManager.Instance.Load();
            HappySevenDayManager.Instance.Load();
            EDStageChestManager.Instance.LoadStageChestData();
            PetManager.Instance.LoadPetSaveData();
            PetManager.Instance.LoadPetFragData();
            PetManager.Instance.LoadPetSlotSaveData();
            PetDrawingManager.Instance.LoadPetDrawingData();
            PetDrawingManager.Instance.LoadPetEggData();
            PetDrawingManager.Instance.LoadPetGiftData();
            PetActivityManager.Instance.Load();
            PurchaseActivityManager.Instance.Load();
            TimeLimitedGiftManager.Instance.Load();
            DevelopFundManager.Instance.Load();
            GuildTaskManager.Instance.Load();
            GuildTaskManager.Instance.LoadTaskList();
            GuildStoreManager.Instance.Load();
            EDTotalRankManager.Instance.Load();
            GuildDataManager.Instance.LoadGuildCommonData();
            GuildDataManager.Instance.LoadGuildBossRewardData();
            ChatRoomDataManager.Instance.LoadGuildChatLastTime();
            ChatRoomDataManager.Instance.LoadBlackList();
            JewelManager.Instance.LoadBagJewel();
            JewelManager.Instance.LoadEquipedList();
            JewelManager.Instance.LoadJewelTaskData();
            LuaDataManager.Instance.LoadLuaData();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void Refresh()
        {
            // Works from the managers' current values rather than reloading them; several lines
            // feed a manager's own stored value back into its setter.
            User.Me.CurHero.RefreshData();
            MMGame.Guider.GuiderManager.Instance.Refresh();
            EDTaskManager.Instance.RefreshData();
            UpgradeManager.Instance.RefreshData();
            StageManager.Instance.Refresh();
            // The stored activity day and the two purchase sums are cast to int and passed back
            // through each manager's setter, so whatever those setters derive is recalculated from
            // the current totals.
            EDActivityManager.Instance.SetActivityValue((int)EDActivityManager.Instance.ActivityDay);
            PurchaseActivityManager.Instance.SetSumUpValue((int)PurchaseActivityManager.Instance.PurchaseActivitySumValue);
            PurchaseActivityManager.Instance.SetDailySumUpValue((int)PurchaseActivityManager.Instance.DailyPurchaseSumValue);
            HappySevenDayManager.Instance.RefreshData();
            PetManager.Instance.RefreshPetSlot();
            NewLogicManager.Instance.Refresh();
            StageStateManager.Instance.Refresh();
            // The development fund is driven by the hero's current level, truncated to int.
            DevelopFundManager.Instance.SetFundValue((int)User.Me.CurHero.CurLevel);
            EDTotalRankManager.Instance.RefreshPowerFight();
            GuildTaskManager.Instance.RefreshData();
            LuaDataManager.Instance.RefreshLuaData();
            // Sent last, after every manager has refreshed, so handlers of the TotalPower
            // RefreshAll event run after all the refresh calls above.
            MessageManager.Instance.CastEvent("TotalPower", "RefreshAll");
        }

        /// <summary>
        /// 重置所有数据，单例 reset
        /// </summary>
        public void ResetData()
        {
            // Unlike InitAllDataForNewHero, this starts with StageStateManager, also resets the UI
            // windows, GuildStoreManager, OfflineBonusManager and rank data, and leaves the hero
            // object, GameSetting and SignUpManager untouched.
            StageStateManager.Instance.InitNewHeroData();
            EDTaskManager.Instance.InitNewHeroData();
            StoreManager.Instance.InitNewHeroData();
            EDActivityManager.Instance.InitNewHeroData();
            MonthCardManager.Instance.InitNewHeroData();
            // DressStoreManager here, and PetDrawingManager further down, use their own reset
            // methods instead of InitNewHeroData.
            DressStoreManager.Instance.ReSetHeroData();
            GeniusStoreManager.Instance.InitNewHeroData();
            SecretStageManager.Instance.InitNewHeroData();
            GameStatisticsData.Instance.InitNewHeroData();
            PrivilegeManager.Instance.InitNewHeroData();
            DailyDataManager.Instance.InitNewHeroData();
            MagicCardManager.Instance.InitNewHeroData();
            UpgradeManager.Instance.InitNewHeroData();
            TurnPlateManager.Instance.InitNewHeroData();
            MMGame.Guider.GuiderManager.Instance.InitNewHeroData();
            FensaVel.UI.MMUIManager.Instance.ResetUIWindow();
            EDStageChestManager.Instance.InitNewHeroData();
            PvpManager.Instance.InitNewHeroData();
            PetManager.Instance.InitNewHeroData();
            PetDrawingManager.Instance.ResetPetDrawing();
            PurchaseActivityManager.Instance.InitNewHeroData();
            TimeLimitedGiftManager.Instance.InitNewHeroData();
            HappySevenDayManager.Instance.InitNewHeroData();
            DevelopFundManager.Instance.InitNewHeroData();
            GuildStoreManager.Instance.InitNewHeroData();
            GuildTaskManager.Instance.InitNewHeroData();
            EDTotalRankManager.Instance.InitNewHeroData();
            StageManager.Instance.InitNewHeroData();
            JewelManager.Instance.InitNewHeroData();
            OfflineBonusManager.Instance.InitNewHeroData();
            GuildDataManager.Instance.InitNewHeroData();
            // EDTotalRankManager gets both InitNewHeroData above and this separate rank reset.
            EDTotalRankManager.Instance.ResetRankData();
            // Lua data uses ResetLuaData here, not the new-hero initialiser.
            LuaDataManager.Instance.ResetLuaData();
            ChatRoomDataManager.Instance.InitNewHeroData();
        }

        /// <summary>
        /// 新英雄数据初始化，并且将数据更新到服务器
        /// </summary>
        public void OnNewDataCreated()
        {
            // Saving follows initialisation so that what each manager writes is the fresh defaults
            // and not whatever it held before.
            InitAllDataForNewHero();
            SaveAllData();
            // SaveImmediately runs SaveLocalData at once: it sends a data tick, saves only dirty
            // cache entries, and does nothing while GameManager.IsGameStart is false.
            LocalCacheDataManager.Instance.SaveImmediately();
        }

        /// <summary>
        /// Sets the hero based data.
        /// </summary>
        /// <param name="type">Hero type.</param>
        public void SetHeroBasedData(HeroType type)
        {
            // The equipment table and the refine table are both chosen from the same hero type, so
            // the two stay in step.
            EquipManager.Instance.SetTableToUseBasedOnCurHero(type);
            EquipRefineManager.Instance.SetRefineTableToUseBasedOnCurHero(type);
        }
    }
}
