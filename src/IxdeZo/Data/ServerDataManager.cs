/*
 * Packs slices of the current hero's game state into LitJson JsonData objects and pushes each one
 * through ServerManager.Instance.Send under its own message name. In the other direction it hands
 * one server JsonData to a long chain of feature managers so each can restore its own part. The
 * save methods share no state: each builds a fresh JsonData, fills named fields from its arguments
 * or from User.Me.CurHero, and sends it at once. Nearly all of them read User.Me.CurHero.HeroUUID
 * at call time, so a current hero must exist before any of them runs. ValidateLocalData checks
 * local key counts and a PlayerPrefsX flag, and SendServerDataRequest sends a recoveryData
 * request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using XLua;
using IxdeZo.Lua;

/// <summary>
/// 服务器数据管理器
/// </summary>


namespace IxdeZo.Data
{
    /// <summary>
    /// XLua's LuaCallCSharp generates wrappers so Lua scripts can call this type's public members,
    /// and Hotfix lets its methods be patched from Lua at runtime, so a running build may execute
    /// Lua in place of these bodies.
    /// </summary>
    [XLua.LuaCallCSharp]
    [Hotfix]

    public class ServerDataManager : Singleton<ServerDataManager>
    {
        /// <summary>
        /// Does nothing, because the class has no fields of its own; every save or load call reads
        /// the other singletons it needs at the moment it runs.
        /// </summary>
        public ServerDataManager()
        {
        }


        /// <summary>
        /// 本地存储key数量
        /// </summary>
        /// <value>The total key number.</value>
        public int TotalKeyNum
        {
            // Read fresh from UniData on every access, with nothing cached here; ValidateLocalData
            // treats this number as the expected count of local keys.
            get
            {
                return UniData.Instance.LocalKeyNum;
            }
        }

        /// <summary>
        /// Copies the scalar fields of commonData one by one into a flat JSON object and sends it
        /// as heroCommonData. CurrentPower and HeroUUID do not come from commonData but from
        /// User.Me.CurHero at send time, so they describe the live hero even when commonData was
        /// built earlier.
        /// </summary>
        public void SaveHeroCommonData(HeroCommonSaveData commonData)
        {
            JsonData initData = new JsonData();

            initData["BagCapacity"] = commonData.BagCapacity;
            initData["CurMaxStage"] = commonData.CurMaxStage;
            initData["LeftAttribute"] = commonData.LeftAttribute;
            initData["CurLevel"] = commonData.CurLevel;
            initData["CurExp"] = commonData.CurExp;
            initData["Gold"] = commonData.Gold;
            initData["MeltValue"] = commonData.MeltValue;
            initData["CurrentHonour"] = commonData.CurrentHonour;
            initData["TotalHonour"] = commonData.TotalHonour;
            initData["FriendCoin"] = commonData.FriendCoin;
            initData["Diamond"] = commonData.Diamond;
            // The explicit int cast fixes the JSON type as an integer; if TotalPower holds a
            // fraction, for example 1234.9, the value sent is 1234.
            initData["CurrentPower"] = (int)User.Me.CurHero.TotalPower;
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            // Stage chest progress goes out as one string built by DBHelper from the int list, not
            // as a JSON array, so the receiver has to split it the same way.
            initData["StageChestData"] = FensaVel.Helper.DBHelper.GetStringFromIntList(commonData.StageChestGetData);

            ServerManager.Instance.Send("heroCommonData", initData);
        }

        /// <summary>
        /// 上传装备数据
        /// </summary>
        /// <param name="epBagSaveDataList">Ep bag save data list.</param>
        /// <param name="epWearSaveDataList">Ep wear save data list.</param>
        /// <param name="forgeEquipDataList">Forge equip data list.</param>
        /// <param name="forgeCostData">Forge cost data.</param>
        public void SaveHeroEquipData(List<EquipSaveData> epBagSaveDataList, List<EquipSaveData> epWearSaveDataList, List<EquipSaveData> forgeEquipDataList, string forgeCostData)
        {
            // Bag, worn and forge equipment lists are each passed through JsonHelper.Serialize and
            // nested under their own key in a single heroEquipData message. forgeCostData arrives
            // as a string from the caller and is stored exactly as given, without parsing.
            JsonData initData = new JsonData();

            initData["BagEquipData"] = JsonHelper.Serialize(epBagSaveDataList);
            initData["WearEquipData"] = JsonHelper.Serialize(epWearSaveDataList);
            initData["ForgeEquipData"] = JsonHelper.Serialize(forgeEquipDataList);
            initData["ForgeCostData"] = forgeCostData;
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;

            ServerManager.Instance.Send("heroEquipData", initData);
		}

        /// <summary>
        /// 上传时装数据
        /// </summary>
        /// <param name="bagFashionSaveDataList">Bag fashion save data list.</param>
        /// <param name="faWearSaveDataList">Fa wear save data list.</param>
        public void SaveHeroFashionData(List<FashionSaveData> bagFashionSaveDataList, List<FashionSaveData> faWearSaveDataList)
		{
            // Bag and worn fashion lists travel together in one heroFashionData message, so the
            // server always receives both halves of the fashion state at once.
            JsonData initData = new JsonData();

            initData["BagFashionData"] = JsonHelper.Serialize(bagFashionSaveDataList);
            initData["WearFashionData"] = JsonHelper.Serialize(faWearSaveDataList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("heroFashionData", initData);
        }

        /// <summary>
        /// 上传天赋数据
        /// </summary>
        /// <param name="geSaveDataList">Ge save data list.</param>
        /// <param name="gsDataList">Gs data list.</param>
        /// <param name="gfDataList">Gf data list.</param>
        /// <param name="cgDataList">Cg data list.</param>
        public void SaveHeroGeniusData(List<GeniusSaveData> geSaveDataList, List<GeniusSlotSaveData> gsDataList, List<GeniusFragSaveData> gfDataList, List<ChestGenuisInfo> cgDataList)
        {
            // Sends the four genius-related lists (talents, slots, fragments and chest entries) in
            // one heroGeniusData message; the chest list's type name ChestGenuisInfo is used as it
            // stands.
            JsonData initData = new JsonData();

            initData["GeniusData"] = JsonHelper.Serialize(geSaveDataList);
            initData["GeniusSlotData"] = JsonHelper.Serialize(gsDataList);
            initData["GeniusFragData"] = JsonHelper.Serialize(gfDataList);
            initData["GeniusChestData"] = JsonHelper.Serialize(cgDataList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;

            ServerManager.Instance.Send("heroGeniusData", initData);
        }

        /// <summary>
        /// 上传技能数据
        /// </summary>
        /// <param name="skillSaveDataList">Skill save data list.</param>
        /// <param name="ssDataList">Ss data list.</param>
        public void SaveHeroSkillData(List<SkillSaveData> skillSaveDataList, List<SkillSlotSaveData> ssDataList)
        {
            // Skill list and skill slot list are serialized side by side so one heroSkillData
            // message carries both.
            JsonData initData = new JsonData();

            initData["SkillData"] = JsonHelper.Serialize(skillSaveDataList);
            initData["SkillSlotData"] = JsonHelper.Serialize(ssDataList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;

            ServerManager.Instance.Send("heroSkillData", initData);
        }


        /// <summary>
        /// 上传英雄精炼数据
        /// </summary>
		public void SaveHeroRefineData()
		{
            // Builds a top-level JSON array with one object per value in the hero's PosRefineData,
            // walking only .Values, so the dictionary keys are not sent. Element order is whatever
            // order .Values yields. Unlike most save methods, HeroUUID is repeated inside every
            // element instead of sitting once at the top.
            JsonData initData = new JsonData();
            // In LitJson a fresh JsonData has no type until Add or an indexer sets one; forcing
            // Array here means a hero with no refine entries still sends an empty array.
            initData.SetJsonType(JsonType.Array);
            foreach(RefineInfo ri in User.Me.CurHero.PosRefineData.Values)
            {
                JsonData tIdData = new JsonData();

                // The equipment position is sent in its string form, not as a number.
                tIdData["Position"] = ri.EquipPosition.ToString();
                tIdData["CurrentLevel"] = ri.CurLevel;
                tIdData["CurrentRank"] = ri.CurRank;
                tIdData["HeroUUID"] = User.Me.CurHero.HeroUUID;
                initData.Add(tIdData);
            }

            ServerManager.Instance.Send("heroRefineData", initData);        
		}

        /// <summary>
        /// 上传拆封消耗品数据data
        /// </summary>
        /// <param name="itemSaveData">Item save data.</param>
		public void SaveHeroItemData(string itemSaveData)
		{
            // itemSaveData is already serialized by the caller and is stored unchanged under
            // ItemData.
            JsonData initData = new JsonData();

            initData["ItemData"] = itemSaveData;
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;

            ServerManager.Instance.Send("heroItemData", initData);
		}

        /// <summary>
        /// 保存自由分配属性点
        /// </summary>
        /// <param name="flAttri">Fl attri.</param>
		public void SaveHeroAttriData(FLAttribute flAttri)
		{
            // Sends the caller's freely assigned attribute points; each of the six values goes
            // through float first, so the number sent carries at most float precision.
            JsonData initData = new JsonData();

            initData["Strength"] = (float)flAttri.Strength;
            initData["Spirit"] = (float)flAttri.Spirit;
            initData["Intelligence"] = (float)flAttri.Intelligence;
            initData["Agility"] = (float)flAttri.Agility;
            initData["Stamina"] = (float)flAttri.Stamina;
            initData["Luck"] = (float)flAttri.Luck;
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;

            ServerManager.Instance.Send("heroAttriData", initData);
		}

		/// <summary>
		/// 上传古物database.
		/// </summary>
		/// <param name="atSaveData">At save data.</param>
		public void SaveHeroArtifactData(List<ArtifactSaveData> atSaveData)
		{
            // Produces a JSON array with one object per artifact, each holding eleven fields: id,
            // level, four activation flags, four doubling flags and HeroUUID. For example, three
            // saved artifacts give an array of three such objects. A null list makes the foreach
            // throw before anything is sent.
            JsonData initData = new JsonData();
            // Same reason as in SaveHeroRefineData: an empty artifact list still goes out as []
            // instead of an untyped value.
            initData.SetJsonType(JsonType.Array);
            foreach(ArtifactSaveData tASData in atSaveData)
            {
                JsonData tIdData = new JsonData();

                tIdData["ArtifactId"] = tASData.Id;
                tIdData["ArtifactLevel"] = tASData.Level;
                tIdData["IsActivateAttri1"] = tASData.IsActivateAttri1;
                tIdData["IsActivateAttri2"] = tASData.IsActivateAttri2;
                tIdData["IsActivateAttri3"] = tASData.IsActivateAttri3;
                tIdData["IsActivateAttri4"] = tASData.IsActivateAttri4;
                tIdData["IsDoubleAttri1"] = tASData.IsDoubleAttri1;
                tIdData["IsDoubleAttri2"] = tASData.IsDoubleAttri2;
                tIdData["IsDoubleAttri3"] = tASData.IsDoubleAttri3;
                tIdData["IsDoubleAttri4"] = tASData.IsDoubleAttri4;
                tIdData["HeroUUID"] = User.Me.CurHero.HeroUUID;
                initData.Add(tIdData);
            }
            ServerManager.Instance.Send("heroArtifactData", initData);
		}

        /// <summary>
        /// 上传英雄传记相关数据
        /// </summary>
        /// <param name="saveDataList">Save data list.</param>
		public void SaveHeroDungeonData(List<DungeonSaveData> saveDataList)
		{
            // One array element per dungeon pairs DungeonId with the last passed stage id; an
            // empty list sends an empty array because of SetJsonType below, and a null list throws
            // inside the foreach.
            JsonData initData = new JsonData();
            initData.SetJsonType(JsonType.Array);
            foreach(DungeonSaveData tItem in saveDataList)
            {
                JsonData tIdData = new JsonData();

                tIdData["DungeonId"] = tItem.DungeonId;
                tIdData["PassStageId"] = tItem.PassStageId;
                tIdData["HeroUUID"] = User.Me.CurHero.HeroUUID;
                initData.Add(tIdData);
            }
            ServerManager.Instance.Send("heroDungeonData", initData);
		}


        /// <summary>
        /// 上传普通商城数据
        /// </summary>
        /// <param name="nsList">Ns list.</param>
		public void SaveCommonStoreData(List<NormalStoreItemSaveData> nsList)
		{
            // Normal store item states are nested as one serialized list under StoreItemData and
            // sent as commonStoreData.
            JsonData initData = new JsonData();

            initData["StoreItemData"] = JsonHelper.Serialize(nsList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("commonStoreData", initData);
		}

        /// <summary>
        /// 保存服装商城数据.
        /// </summary>
        /// <param name="dList">D list.</param>
        /// <param name="theTime">The time.</param>
		public void SaveDressStoreData(List<NormalStoreItemSaveData> dList, string theTime)
		{
            // theTime is stored verbatim as LastRefreshTime; no parsing or formatting happens
            // here, so its format is whatever the caller chose.
            JsonData initData = new JsonData();

            initData["DressStoreData"] = JsonHelper.Serialize(dList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["LastRefreshTime"] = theTime;

            ServerManager.Instance.Send("dressStoreData", initData);
		}

        /// <summary>
        /// 保存天赋商城数据
        /// </summary>
        /// <param name="sData">S data.</param>
		public void SaveGeniusStoreData(GeniusStoreSaveData sData)
		{
            // Unlike the other store savers this takes a single object, not a list, and nests its
            // serialized form under GeniusStoreData.
            JsonData initData = new JsonData();

            initData["GeniusStoreData"] = JsonHelper.Serialize(sData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("geniusStoreData", initData);
		}


        /// <summary>
        /// 保存公会商城数据.
        /// </summary>
        /// <param name="gList">G list.</param>
		public void SaveGuildStoreData(List<GuildStoreSaveData> gList)
		{
            // Guild store entries are serialized as one list under GuildStoreData.
            JsonData initData = new JsonData();

            initData["GuildStoreData"] = JsonHelper.Serialize(gList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("guildStoreData", initData);
		}

        /// <summary>
        /// 保存任务数据
        /// </summary>
        /// <param name="aSaveList">A save list.</param>
        /// <param name="dSaveList">D save list.</param>
        /// <param name="cSaveList">C save list.</param>
		public void SaveTaskData(List<AchievementTaskSaveData> aSaveList, List<DailyTaskSaveData> dSaveList, List<ChestTaskSaveData> cSaveList)
		{
            // Achievement, daily and chest task lists are sent together as taskData, so one
            // message always carries all three task categories.
            JsonData initData = new JsonData();

            initData["Achievement"] = JsonHelper.Serialize(aSaveList);
            initData["Daily"] = JsonHelper.Serialize(dSaveList);
            initData["Chest"] = JsonHelper.Serialize(cSaveList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("taskData", initData);
		}

        /// <summary>
        /// 保存公会任务通用数据.
        /// </summary>
        /// <param name="commonData">Common data.</param>
		public void SaveGuildTaskData(GuildTaskCommonSaveData commonData)
		{
            // Sends the shared guild task state only; the task lists themselves go through
            // SaveGuildTaskList.
            JsonData initData = new JsonData();

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["GuildCommonData"] = JsonHelper.Serialize(commonData);
            ServerManager.Instance.Send("guildTaskCommonData", initData);
		}

        /// <summary>
        /// 保存公会任务列表数据.
        /// </summary>
        /// <param name="cList">C list.</param>
        /// <param name="fList">F list.</param>
		public void SaveGuildTaskList(List<GuildTaskSaveData> cList, List<GuildTaskSaveData> fList)
		{
            // Current and finished guild tasks use the same element type and are told apart only
            // by the CurrentData and FinishData keys.
            JsonData initData = new JsonData();

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["CurrentData"] = JsonHelper.Serialize(cList);
            initData["FinishData"] = JsonHelper.Serialize(fList);
            ServerManager.Instance.Send("guildTaskListData", initData);
		}

        /// <summary>
        /// 保存统计数据
        /// </summary>
        /// <param name="ssData">Ss data.</param>
		public void SaveServerGameStatistics(GameStatisticsSaveData ssData)
		{
            // The whole statistics object is nested under GameStatisticData in one
            // gameStatisticData message.
            JsonData initData = new JsonData();

            initData["GameStatisticData"] = JsonHelper.Serialize(ssData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("gameStatisticData", initData);
		}



        /// <summary>
        /// 保存每日重置数据
        /// </summary>
        /// <param name="dcData">Dc data.</param>
		public void SaveDailyResetData(DailyCommonSaveData dcData)
		{
            // Sends the daily reset state as a single serialized object under DailyResetData.
            JsonData initData = new JsonData();

            initData["DailyResetData"] = JsonHelper.Serialize(dcData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("dailyResetData", initData);
		}

        /// <summary>
        /// 每日签到数据.
        /// </summary>
        /// <param name="ssData">Ss data.</param>
		public void SaveSignUpData(SignUpManagerSaveData ssData)
		{
            // The sign-up object is nested under SignUpSaveData, which is also the key name used
            // for the message.
            JsonData initData = new JsonData();

            initData["SignUpSaveData"] = JsonHelper.Serialize(ssData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("signUpSaveData", initData);

		}

        /// <summary>
        /// 上传进阶中心数据.
        /// </summary>
        /// <param name="upData">Up data.</param>
		public void SaveUpgradeData(UpgradeSaveData upData)
		{
            // Upgrade center state is nested under UpgradeData and sent as upgradeData.
            JsonData initData = new JsonData();

            initData["UpgradeData"] = JsonHelper.Serialize(upData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("upgradeData", initData);
		}

        /// <summary>
        /// 上传七日活动数据.
        /// </summary>
        /// <param name="edaData">Eda data.</param>
        /// <param name="theList">The list.</param>
		public void SaveEDActivityData(EDActivityCommonSaveData edaData, List<EDActivitySaveData> theList)
		{
            // The seven-day common state and its per-entry list go out under SevenDayActivity and
            // SevenDayActivityInfo, but the message name is the more general activityData.
            JsonData initData = new JsonData();

            initData["SevenDayActivity"] = JsonHelper.Serialize(edaData);
            initData["SevenDayActivityInfo"] = JsonHelper.Serialize(theList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("activityData", initData);
		}

        /// <summary>
        /// 上传秘境战数据.
        /// </summary>
        /// <param name="ssdata">Ssdata.</param>
        /// <param name="theList">The list.</param>
		public void SaveTeamSecretData(SecretStageSaveData ssdata, List<SecretSaveData> theList)
		{
            // Sends the current secret stage object and the full secret list side by side in one
            // teamSecretData message.
            JsonData initData = new JsonData();

            initData["TeamSecretData"] = JsonHelper.Serialize(ssdata);
            initData["AllTeamSecretData"] = JsonHelper.Serialize(theList);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("teamSecretData", initData);
		}

        /// <summary>
        /// 上传季卡奖励.
        /// </summary>
        /// <param name="pData">P data.</param>
		public void SavePrivilegeData(List<PrivilegeRewardSaveData> pData)
		{
            // Privilege reward records are serialized as one list under PrivilegeRewardData.
            JsonData initData = new JsonData();

            initData["PrivilegeRewardData"] = JsonHelper.Serialize(pData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("privilegeRewardData", initData);

		}

        /// <summary>
        /// 上传魔卡数据.
        /// </summary>
        /// <param name="cData">C data.</param>
		public void SaveMagicCardData(List<MagicCardSaveData> cData)
		{
            // Magic card entries are serialized as one list under MagicCardData.
            JsonData initData = new JsonData();

            initData["MagicCardData"] = JsonHelper.Serialize(cData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("magicCardData", initData);

		}


        /// <summary>
        /// 保存引导数据
        /// </summary>
        /// <param name="gSaveData">G save data.</param>
		public void SaveGuiderData(List<MMGame.Guider.GuiderSaveData> gSaveData)
		{
            // Guide progress entries use the GuiderSaveData type from MMGame.Guider and are nested
            // under GuiderData.
            JsonData initData = new JsonData();

            initData["GuiderData"] = JsonHelper.Serialize(gSaveData);
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("guiderData", initData);
		}


		/// <summary>
        /// 上传英雄属性总和数据
        /// </summary>
		public void SaveHeroTotalAttri()
		{
            // Takes no arguments and reads the hero's FinalFLAttribute, the summed attributes,
            // while SaveHeroAttriData sends only the caller's free points. Both use the same six
            // field names but different message names. Each value again passes through float.
            JsonData initData = new JsonData();

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["Strength"] = (float)User.Me.CurHero.FinalFLAttribute.Strength;
            initData["Agility"] = (float)User.Me.CurHero.FinalFLAttribute.Agility;
            initData["Intelligence"] = (float)User.Me.CurHero.FinalFLAttribute.Intelligence;
            initData["Stamina"] = (float)User.Me.CurHero.FinalFLAttribute.Stamina;
            initData["Spirit"] = (float)User.Me.CurHero.FinalFLAttribute.Spirit;
            initData["Luck"] = (float)User.Me.CurHero.FinalFLAttribute.Luck;

            ServerManager.Instance.Send("heroTotalAttri", initData);
		}

        /// <summary>
        /// 保存离线收益数据.
        /// </summary>
        /// <param name="lineData">离线收益数据.</param>
		public void SaveOfflineRewardData(OffLineRewardSaveData lineData)
		{
            // The offline reward object is nested under OfflineRewardData and sent as
            // offlineRewardData.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["OfflineRewardData"] = JsonHelper.Serialize(lineData);
            ServerManager.Instance.Send("offlineRewardData", initData);
		}


        /// <summary>
        /// 保存转盘奖励.
        /// </summary>
        /// <param name="prData">Pr data.</param>
		public void SaveTurnPlateData(PlateRewardSaveData prData)
		{
            // Turntable reward state goes under PlateData and is sent as plateData.
            JsonData initData = new JsonData();

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PlateData"] = JsonHelper.Serialize(prData);
            ServerManager.Instance.Send("plateData", initData);

		}

		/// <summary>
		/// 保存关卡挑战宝箱数据.
		/// </summary>
		/// <param name="chestData">Chest data.</param>
		public void SaveStageChestData(List<EDStageChestInfoSaveData> chestData)
		{
            // Sends the stage challenge chest list as its own edStageChestData message, separate
            // from the StageChestData string inside heroCommonData.
            JsonData initData = new JsonData();

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["EDStageChestData"] = JsonHelper.Serialize(chestData);
            ServerManager.Instance.Send("edStageChestData", initData);
		}

        /// <summary>
        /// 保存激活七日数据.
        /// </summary>
        /// <param name="hsData">Hs data.</param>
        /// <param name="listData">List data.</param>
		public void SaveHappySevenDayData(HappySevenDaySaveData hsData, List<HappySevenSaveData> listData)
		{
            // The shared seven-day state and its per-day list travel together as happySeven.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["CommonHappyData"] = JsonHelper.Serialize(hsData);
            initData["HappySevenData"] = JsonHelper.Serialize(listData);
            ServerManager.Instance.Send("happySeven", initData);
		}


        #region 宠物相关

        /// <summary>
        /// 保存宠物栏位数据.
        /// </summary>
        /// <param name="theList">The list.</param>
		public void SaveServerPetSlotData(List<PetSaveData> theList)
		{
            // Slot data uses the same PetSaveData element type as SaveServerPetData; the two are
            // told apart only by the PetSlotData key and the petSlot message name.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PetSlotData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("petSlot", initData);
		}

        /// <summary>
        /// 保存宠物数据.
        /// </summary>
        /// <param name="theList">The list.</param>
		public void SaveServerPetData(List<PetSaveData> theList)
		{
            // Sends the owned pet list under PetData as petData.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PetData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("petData", initData);
		}

        /// <summary>
        /// 保存宠物碎片数据.
        /// </summary>
        /// <param name="theList">The list.</param>
		public void SaveServerPetFragData(List<PetFragSaveData> theList)
		{
            // Pet fragment counts are serialized as one list under PetFragData.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PetFragData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("petFrag", initData);
		}

        /// <summary>
        /// 保存宠物图鉴数据.
        /// </summary>
        /// <param name="theList">The list.</param>
        public void SavePetDrawingData(List<PetDrawingSaveData> theList)
        {
            // Pet collection entries are nested under PetDrawingData and sent as petDrawing.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PetDrawingData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("petDrawing", initData);
        }

		public void SavePetEggData(List<PetEggSaveData> theList)
		{
            // Egg entries are nested under PetEggData and sent as petEgg.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PetEggData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("petEgg", initData);
		}

        public void SavePetGiftData(List<PetEggSaveData> theList)
		{
            // Takes the same PetEggSaveData list type as SavePetEggData; only the PetGiftData key
            // and the petGift message name tell the two payloads apart.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PetGiftData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("petGift", initData);
		}

		#endregion

		/// <summary>
		/// 保存天降横财活动
		/// </summary>
		/// <param name="sumUpList">Sum up list.</param>
		/// <param name="dailyList">Daily list.</param>
		public void SavePurchaseActivityData(List<EDActivitySaveData> sumUpList, List<EDActivitySaveData> dailyList)
		{
            // The cumulative and daily lists share the EDActivitySaveData element type and go out
            // under SumUpDiamond and DailyDiamond in one purchaseActivityData message.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["SumUpDiamond"] = JsonHelper.Serialize(sumUpList);
            initData["DailyDiamond"] = JsonHelper.Serialize(dailyList);
            ServerManager.Instance.Send("purchaseActivityData", initData);
		}

        /// <summary>
        /// 保存每日累计充值活动数据.
        /// </summary>
        /// <param name="diamondList">Diamond list.</param>
		public void SaveSevenDayDiamondData(List<SevenDayActivitySaveData> diamondList)
		{
            // The seven-day list is nested under PurchaseSevenDaily, which is also the message
            // name apart from case.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PurchaseSevenDaily"] = JsonHelper.Serialize(diamondList);
            ServerManager.Instance.Send("purchaseSevenDaily", initData);
		}

        /// <summary>
        /// 保存发展基金.
        /// </summary>
        /// <param name="common">Common.</param>
        /// <param name="theList">The list.</param>
		public void SaveDevelopFundData(FundSaveClass common, List<EDActivitySaveData> theList)
		{
            // The fund's common object and its per-entry list are sent together, so both are
            // always saved at the same moment.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["CommonFundData"] = JsonHelper.Serialize(common);
            initData["CommonFundDataList"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("developFund", initData);
		}


        /// <summary>
        /// 保存限时礼包数据
        /// </summary>
        /// <param name="commonSaveData">Common save data.</param>
        /// <param name="giftList">Gift list.</param>
        /// <param name="loginList">Login list.</param>
        /// <param name="consumeList">Consume list.</param>
        /// <param name="purchaseList">Purchase list.</param>
		public void SaveTimeLimitedGiftData(CommonTimeLimitedSaveClass commonSaveData, List<TimeLimitedGiftSaveData> giftList, List<EDActivitySaveData> loginList, List<EDActivitySaveData> consumeList, List<EDActivitySaveData> purchaseList)
		{
            // Five parts of the limited-time gift feature, the common object plus gift, login,
            // consume and purchase lists, are bundled into one timeLimitedGift message. Each is
            // serialized separately under its own key.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["CommonTimeLimitedActivity"] = JsonHelper.Serialize(commonSaveData);
            initData["PrivilegeGift"] = JsonHelper.Serialize(giftList);
            initData["TotalLogin"] = JsonHelper.Serialize(loginList);
            initData["TotalConsume"] = JsonHelper.Serialize(consumeList);
            initData["TotalPurchase"] = JsonHelper.Serialize(purchaseList);

            ServerManager.Instance.Send("timeLimitedGift", initData);
		}

        /// <summary>
        /// 历史战力榜奖励.
        /// </summary>
        /// <param name="theList">The list.</param>
		public void SavePowerRankReward(List<EDActivitySaveData> theList)
		{
            // Claimed power ranking rewards are serialized as one list under PowerRankReward.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["PowerRankReward"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("powerRankReward", initData);
		}

        /// <summary>
        /// 保存公会公共数据.
        /// </summary>
        /// <param name="sd">Sd.</param>
		public void SaveGuildData(GuildCommonSaveData sd)
		{
            // Only MyGuildGold is taken from sd, sent as its string form; any other members of sd
            // are not part of this payload.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["guildGold"] = sd.MyGuildGold.ToString();
            ServerManager.Instance.Send("saveGuildCommonData", initData);
		}

        /// <summary>
        /// 保存公会boss排名奖励记录
        /// </summary>
        /// <param name="sd">Sd.</param>
        public void SaveGuildBossRewardData(GuildBossRewardSaveData sd)
        {
            // The guild rank prize record is sent through ToString, while the total damage and
            // kill prize lists are serialized, so the three keys carry differently encoded values.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["guildRankRewardRecord"] = sd.GuildRankPrizeRecord.ToString();
            initData["totalDamageRewardRecord"] = JsonHelper.Serialize(sd.BossTotalDamagePrizeRecordList);
            initData["killRewardRecord"] = JsonHelper.Serialize(sd.BossKillPrizeRecordList);
            ServerManager.Instance.Send("saveGuildBossRewardData", initData);
        }

        /// <summary>
        /// 保存黑名单.
        /// </summary>
        /// <param name="sd">黑名单数据.</param>
		public void SaveBlackListData(BlackListSaveData sd)
		{
            // The whole black list object is nested under blackList, with a lower-case key, and
            // sent as saveBlackListData.
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["blackList"] = JsonHelper.Serialize(sd);
            ServerManager.Instance.Send("saveBlackListData", initData);
		}

		#region 宝石

		/// <summary>
		/// Socketed jewel entries are serialized as one list under EquipedJewelData and sent as
		/// saveEquipedJewelData.
		/// </summary>
		public void SaveJewelEquipedList(List<EquipJewelSaveData> theList)
		{
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["EquipedJewelData"] = JsonHelper.Serialize(theList);
            ServerManager.Instance.Send("saveEquipedJewelData", initData);
		}

		/// <summary>
		/// The bag contents arrive as an int-to-int dictionary and are serialized whole under
		/// BagJewelData.
		/// </summary>
		public void SaveJewelsBagList(Dictionary<int, int> theDic)
		{
            JsonData initData = new JsonData();
            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["BagJewelData"] = JsonHelper.Serialize(theDic);
            ServerManager.Instance.Send("saveBagJewelData", initData);
		}

		/// <summary>
		/// Two int-to-bool dictionaries, common and super, are sent together under jewelTaskData.
		/// </summary>
		public void SaveJewelLevelData(Dictionary<int, bool> commonDic, Dictionary<int, bool> superDic)
		{
			JsonData initData = new JsonData();
			initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
			initData["CommonJewelDic"] = JsonHelper.Serialize(commonDic);
			initData["SuperJewelDic"] = JsonHelper.Serialize(superDic);
			ServerManager.Instance.Send("jewelTaskData", initData);
		}

		#endregion

		/// <summary>
		/// 抽卡记录(通用UP卡池)
		/// </summary>
		/// <param name="drawingKey">Drawing key.</param>
		/// <param name="RewardList">Reward list.</param>
		public void SendDrawingResult(string drawingKey, List<CommonRewardData> RewardList)
		{
            // Each reward contributes the JsonData from its own GetJson, and the first Add turns
            // rewardJson into an array.
            JsonData initData = new JsonData();
            JsonData rewardJson = new JsonData();
            foreach(CommonRewardData tData in RewardList)
            {
                rewardJson.Add(tData.GetJson());
            }

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["DrawingKey"] = drawingKey;
            // The reward array is stored as JSON text, not as nested JSON, so Result is a string
            // field the receiver must parse again. For example, two rewards give a Result string
            // holding a two-element array.
            initData["Result"] = rewardJson.ToJson();
            // Writes the reward JSON to the Unity console at error level on every draw.
            Debug.LogError(rewardJson.ToJson());
            ServerManager.Instance.Send("recordDrawing", initData);
		}

		/// <summary>
		/// 探险活动记录
		/// </summary>
		/// <param name="drawingKey">Drawing key.</param>
		/// <param name="RewardList">Reward list.</param>
		/// <param name="beforeScore">Before score.</param>
		/// <param name="afterScore">After score.</param>
		/// <param name="beforeDiamond">Before diamond.</param>
		/// <param name="afterDiamond">After diamond.</param>
		/// <param name="isFree">If set to <c>true</c> is free.</param>
		public void SendPetActivityResult(string drawingKey, List<CommonRewardData> RewardList, int beforeScore, int afterScore, int beforeDiamond, int afterDiamond, bool isFree)
		{
            // Builds Result the same way as SendDrawingResult and adds the score and diamond
            // totals before and after plus the free flag. None of these numbers are checked
            // against each other here; they are recorded as passed.
            JsonData initData = new JsonData();
            JsonData rewardJson = new JsonData();
            foreach(CommonRewardData tData in RewardList)
            {
                rewardJson.Add(tData.GetJson());
            }

            initData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            initData["DrawingKey"] = drawingKey;
            initData["Result"] = rewardJson.ToJson();
            initData["BeforeScore"] = beforeScore;
            initData["AfterScore"] = afterScore;
            initData["BeforeDiamond"] = beforeDiamond;
            initData["AfterDiamond"] = afterDiamond;
            initData["IsFree"] = isFree;
            ServerManager.Instance.Send("recordPetActivity", initData);
		}

        /// <summary>
        /// 校验本地数据.
        /// </summary>
        /// <param name="baseKey">Base key.</param>
		public bool ValidateLocalData(string baseKey)
		{
            // Counts the keys in LocalSaveDataManager's list that begin with baseKey and compares
            // the count with TotalKeyNum. For example, with keys hero1_a, hero1_b and other,
            // baseKey hero1 gives 2. The result is true only if TotalKeyNum is also 2 and the
            // need-server flag is false; a count of 3 or a set flag gives false.
            int tLocalNum = 0;
            foreach(string tKey in LocalSaveDataManager.Instance.DataKeyList)
            {
                // A plain prefix test: an empty baseKey matches every key, and hero1 also matches
                // a key such as hero10_x.
                if(tKey.StartsWith(baseKey))
                {
                    tLocalNum++;
                }
            }
            // The first line prints the prefix count just computed and the second prints
            // TotalKeyNum, which makes a mismatch easy to spot in the log.
            Debug.Log("totalkeynum = " + tLocalNum);
            Debug.Log("localkeynum = " + TotalKeyNum);

            // The flag is read from the PlayerPrefsX key formed by appending _needServerData to
            // baseKey, for example hero1_needServerData for baseKey hero1.
            bool IsNeedServerData = PlayerPrefsX.GetBool(baseKey + "_needServerData");
            // Both conditions must hold: a full key count and no pending request for server data.
            // Either one failing yields false.
            if (TotalKeyNum == tLocalNum && !IsNeedServerData)
            {
                return true;
            }//验证本地数据
            return false;
		}

        /// <summary>
        /// 发送服务器数据请求
        /// </summary>
		public void SendServerDataRequest()
		{
            // This request identifies the hero under myUUID, not the HeroUUID key used by the save
            // methods.
            JsonData initData = new JsonData();

            initData["myUUID"] = User.Me.CurHero.HeroUUID;
            // The enum name recoveryData is passed as the message name and again as the third
            // argument to Send.
            ServerManager.Instance.Send(ServerRequestType.recoveryData.ToString(), initData, ServerRequestType.recoveryData.ToString());
		}

        /// <summary>
        /// 接受到服务器数据后执行
        /// </summary>
        /// <param name="data">Data.</param>
        public void OnGetServerData(JsonData data)
        {
            // Hands the same JsonData to each manager's loader in the order written, starting with
            // the current hero, and finally gives LuaDataManager its text form from data.ToJson().
            // Nothing here catches exceptions, so a loader that throws stops every loader after
            // it, including the Lua step.
            User.Me.CurHero.LoadServerData(data);

            DailyDataManager.Instance.LoadServerData(data);

            StoreManager.Instance.LoadStoreServerData(data);

            GeniusStoreManager.Instance.LoadServerStoreData(data);

            EDTaskManager.Instance.LoadServerSaveData(data);

            SignUpManager.Instance.LoadServerSignUpManagerData(data);

            GameStatisticsData.Instance.LoadServerSaveData(data);

            EDActivityManager.Instance.LoadServerData(data);

            MMGame.Guider.GuiderManager.Instance.LoadGuiderServerData(data);

            UpgradeManager.Instance.LoadFromServer(data);

            SecretStageManager.Instance.LoadFromServer(data);

            PrivilegeManager.Instance.LoadFromServer(data);

            MagicCardManager.Instance.LoadFromServer(data);

            DressStoreManager.Instance.LoadDressStoreDataFromServer(data);

            OffLineRewardManager.Instance.LoadFromServer(data);

            HappySevenDayManager.Instance.LoadFromServer(data);

            TurnPlateManager.Instance.LoadFromServer(data);

            EDStageChestManager.Instance.LoadStageChestDataFromServer(data);

            // Pets load in three calls, pet list, then fragments, then slots, each reading its own
            // part of the same data.
            PetManager.Instance.LoadPetDataFromServer(data);
            PetManager.Instance.LoadPetFragDataFromServer(data);
            PetManager.Instance.LoadPetSlotDataFromServer(data);

            PetDrawingManager.Instance.LoadPetDrawingDataFromServer(data);
            PetDrawingManager.Instance.LoadPetEggDataFromServer(data);
            PetDrawingManager.Instance.LoadPetGiftDataFromServer(data);

            // Two calls cover the purchase activity and the seven-day purchase data, matching the
            // two save methods that send them.
            PurchaseActivityManager.Instance.LoadServerData(data);
            PurchaseActivityManager.Instance.LoadSevenDayData(data);

            DevelopFundManager.Instance.LoadFromServer(data);

            TimeLimitedGiftManager.Instance.LoadFromServer(data);

            EDTotalRankManager.Instance.LoadFromServer(data);

            GuildStoreManager.Instance.LoadFromServer(data);

            // The guild task common state loads before the guild task lists.
            GuildTaskManager.Instance.LoadServer(data);

            GuildTaskManager.Instance.LoadListFromServer(data);

            GuildDataManager.Instance.LoadGuildCommonDataFromServer(data);

            GuildDataManager.Instance.LoadGuildBossRewardDataFromServer(data);

            ChatRoomDataManager.Instance.LoadBlackListFromServer(data);

            JewelManager.Instance.LoadEquipFromServer(data);
            //LuaDataManager加载服务器数据
            LuaDataManager.Instance.LoadLuaDataFromServer(data.ToJson());
		}
    }
}
