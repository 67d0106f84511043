/*
 * Tracks a hero's progress through an alternating chain of upgrade and reborn steps, where each
 * step is gated by a list of tasks for its level. InitLocalData builds the per-level task lists
 * and the reward label tables from LocalData. After that, properties derive the target step, its
 * tasks and its labels from currentLevel alone. GoUpgrade is the entry point: once every task for
 * the target level is done, it applies an upgrade at once or asks for confirmation before a
 * reborn. A reborn resets the hero, grants a random genius and sends a full hero snapshot to the
 * server. Save persists progress locally and to the server, and Load or LoadFromServer restores
 * it.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using IxdeZo.UI;
using LitJson;
using XLua;
using FensaVel;
using FensaVel.Helper;
using FensaVel.UI;
using Org.BouncyCastle.Utilities.Collections;
using UnityEngine;

namespace IxdeZo.Data
{
    /// <summary>
    /// xLua attributes: LuaCallCSharp lets Lua scripts call into this class, and Hotfix marks it
    /// for xLua hotfix injection with the Stateless flag.
    /// </summary>
    [LuaCallCSharp]
    [Hotfix(HotfixFlag.Stateless)]
    public class UpgradeManager : Singleton<UpgradeManager>
    {
        /// <summary>
        /// Counts the steps taken so far. Steps alternate, so an odd value means the last step was
        /// an upgrade and an even non-zero value means it was a reborn. The upgrade and reborn
        /// counts below are derived from it, not stored.
        /// </summary>
        public ObscuredInt currentLevel = 0;

        /// <summary>
        /// Set by WhenRebornSuccess; while it is true, Save writes RebornGenius and both loaders
        /// rebuild it.
        /// </summary>
        public bool OnReborn;

        /// <summary>
        /// The genius granted by the latest reborn, which AddQueue passes to the reborn popup.
        /// </summary>
        public CommonRewardData RebornGenius;

        /// <summary>
        /// Reward labels keyed by step level and filled by InitLabelDic; its Add throws on a
        /// repeated level.
        /// </summary>
        public Dictionary<int, UpgradeRewardLabelData> UpgradeRewardLabelDic = new Dictionary<int, UpgradeRewardLabelData>();

        /// <summary>
        /// Label rows for each hero type, kept in LocalData order; lookups match on an entry's
        /// Level.
        /// </summary>
        public Dictionary<HeroType, List<HeroTypeRewadLabel>> HeroTypeRewardLabelDic = new Dictionary<HeroType, List<HeroTypeRewadLabel>>();

        /// <summary>
        /// Task lists keyed by the step level they gate, built in InitLocalData.
        /// </summary>
        public Dictionary<int, List<UpgradeTaskInfo>> AllUpgradeTaskDic = new Dictionary<int, List<UpgradeTaskInfo>>();

        /// <summary>
        /// Every data key string named by any task at any level, gathered after the task lists are
        /// built.
        /// </summary>
        public HashSet UpgradeTaskKeys = new HashSet();

        public ObscuredInt TargetLevel
        {
            get
            {
                // Level of the next step, e.g. currentLevel 0 gives 1 before any step has been
                // taken.
                return currentLevel + 1;
            }
        }

        public ObscuredInt UpgradeLevel
        {
            get
            {
                // Rounds currentLevel/2 up, which counts upgrade steps: 3 gives 1 + 1 = 2, and 4
                // gives 2 + 0 = 2.
                return currentLevel / 2 + currentLevel % 2;
            }
        }

        public ObscuredInt ReBornLevel
        {
            get
            {
                // Rounds down, which counts reborn steps: 3 gives 1, and 4 gives 2.
                return currentLevel / 2;
            }
        }

        public int MaxLevel
        {
            get
            {
                // Highest level key in AllUpgradeTaskDic, or 0 when the dictionary is empty; it is
                // recomputed on every read.
                int num = 0;
                foreach (KeyValuePair<int, List<UpgradeTaskInfo>> keyValuePair in this.AllUpgradeTaskDic)
                {
                    if (keyValuePair.Key > num)
                    {
                        num = keyValuePair.Key;
                    }
                }
                return num;
            }
        }

        public bool IsMax
        {
            get
            {
                // True once currentLevel has reached MaxLevel, e.g. MaxLevel 6 with currentLevel 6
                // gives target 7 > 6.
                return TargetLevel > MaxLevel;
            }
        }

        public bool IsUpgradeAvailable
        {
            get
            {
                // True only when every task in the current list has been received; an empty list
                // also counts as available.
                using (IEnumerator<UpgradeTaskInfo> enumerator = this.CurrentUpgradeTaskList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        if (!enumerator.Current.IsReceived)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public UpgradeType TargetType
        {
            get
            {
                // An even currentLevel means the next step is an upgrade and an odd one means a
                // reborn: 0→1 is an upgrade, 1→2 a reborn, 2→3 an upgrade.
                if (currentLevel % 2 != 0)
                {
                    return UpgradeType.Reborn;
                }
                return UpgradeType.Upgrade;
            }
        }

        public UpgradeType CurrentType
        {
            get
            {
                // Type of the step already taken; currentLevel 0 reports Reborn even though no
                // step exists yet.
                if (currentLevel % 2 == 1)
                {
                    return UpgradeType.Upgrade;
                }
                return UpgradeType.Reborn;
            }
        }

        public string CurrentHeroRewardLabel
        {
            get
            {
                // The dictionary indexer throws KeyNotFoundException if the current hero type has
                // no labels. The match is on TargetLevel, so the result describes the next step.
                return this.HeroTypeRewardLabelDic[User.Me.CurHero.HeroType].Find((HeroTypeRewadLabel t) => t.Level == TargetLevel).Label1;
            }
        }

        public string CurrentHeroNickName
        {
            get
            {
                return this.HeroTypeRewardLabelDic[User.Me.CurHero.HeroType].Find((HeroTypeRewadLabel t) => t.Level == TargetLevel).NickName;
            }
        }

        public SkillInfo CurrentRewardSkill
        {
            get
            {
                return this.HeroTypeRewardLabelDic[User.Me.CurHero.HeroType].Find((HeroTypeRewadLabel t) => t.Level == TargetLevel).RewardSkill;
            }
        }

        public string GetHeroNickName(HeroType type, int upgradeLevel)
        {
            // Zero or a negative value means no step has been taken, so the plain hero type
            // description is returned instead of a table lookup.
            if (upgradeLevel <= 0)
            {
                return HeroUIUtil.GetHeroTypeDes(type);
            }
            int level = upgradeLevel;
            // Levels above 6 reuse the level 6 nickname, e.g. 9 looks up 6.
            if (level > 6)
            {
                level = 6;
            }
            return this.HeroTypeRewardLabelDic[type].Find((HeroTypeRewadLabel t) => t.Level == level).NickName;
        }

        public List<string> RewardLabelList
        {
            get
            {
                List<string> list = new List<string>();
                // The list stays empty when TargetLevel has no entry.
                if (this.UpgradeRewardLabelDic.ContainsKey(TargetLevel))
                {
                    list.Add(this.UpgradeRewardLabelDic[TargetLevel].Label1);
                    list.Add(this.UpgradeRewardLabelDic[TargetLevel].Label2);
                    list.Add(this.UpgradeRewardLabelDic[TargetLevel].Label3);
                    list.Add(this.UpgradeRewardLabelDic[TargetLevel].Label4);
                    list.Add(this.UpgradeRewardLabelDic[TargetLevel].Label5);
                }
                // Drops null or empty labels, so the result holds anywhere from 0 to 5 strings.
                return list.FindAll((string t) => !string.IsNullOrEmpty(t));
            }
        }

        public void RefreshData()
        {
            // Re-reads progress only for the tasks of the current target level. Callers run it
            // after currentLevel changes so that the new level's tasks are refreshed.
            foreach (UpgradeTaskInfo upgradeTaskInfo in this.CurrentUpgradeTaskList)
            {
                upgradeTaskInfo.GetData(null, string.Empty);
            }
        }

        public void InitLabelDic()
        {
            // Safe to run only once per instance: a second call would throw from
            // UpgradeRewardLabelDic.Add on the first repeated level.
            using (List<UpgradeRewardLabelData>.Enumerator enumerator = MonoSingleton<LocalData>.Instance.UpgradeReawrdLabelDataList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    UpgradeRewardLabelData upgradeRewardLabelData = enumerator.Current;
                    this.UpgradeRewardLabelDic.Add(upgradeRewardLabelData.level, upgradeRewardLabelData);
                }
            }
            using (List<UpgradeHeroTypeRewardData>.Enumerator enumerator2 = MonoSingleton<LocalData>.Instance.UpgradeHeroTypeDataList.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    UpgradeHeroTypeRewardData upgradeHeroTypeRewardData = enumerator2.Current;
                    HeroTypeRewadLabel heroTypeRewadLabel = new HeroTypeRewadLabel(upgradeHeroTypeRewardData);
                    // Groups rows by hero type and keeps table order within each list.
                    if (this.HeroTypeRewardLabelDic.ContainsKey(heroTypeRewadLabel.TheHeroType))
                    {
                        this.HeroTypeRewardLabelDic[heroTypeRewadLabel.TheHeroType].Add(heroTypeRewadLabel);
                    }
                    else
                    {
                        List<HeroTypeRewadLabel> list = new List<HeroTypeRewadLabel>();
                        list.Add(heroTypeRewadLabel);
                        this.HeroTypeRewardLabelDic.Add(heroTypeRewadLabel.TheHeroType, list);
                    }
                }
            }
        }

        public List<UpgradeTaskInfo> CurrentUpgradeTaskList
        {
            get
            {
                // Once TargetLevel passes the last level, the MaxLevel list is reused. This needs
                // a non-empty AllUpgradeTaskDic, because MaxLevel is otherwise 0 and has no key.
                if (this.AllUpgradeTaskDic.ContainsKey(TargetLevel))
                {
                    return this.AllUpgradeTaskDic[TargetLevel];
                }
                return this.AllUpgradeTaskDic[MaxLevel];
            }
        }

        public override void InitLocalData()
        {
            using (List<UpgradeTaskData>.Enumerator enumerator = MonoSingleton<LocalData>.Instance.UpgradeTaskDataList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    UpgradeTaskData upgradeTaskData = enumerator.Current;
                    UpgradeTaskInfo upgradeTaskInfo = new UpgradeTaskInfo(upgradeTaskData);
                    // A new level key opens only while there are fewer keys than the row's level,
                    // so rows must arrive sorted by Level, numbered 1, 2, 3 in sequence. Trace for
                    // rows at levels 1, 1, 2: 0 < 1 opens level 1; 1 < 1 fails, so the second row
                    // joins level 1; 1 < 2 opens level 2.
                    if (this.AllUpgradeTaskDic.Keys.Count < upgradeTaskInfo.Level)
                    {
                        List<UpgradeTaskInfo> list = new List<UpgradeTaskInfo>();
                        list.Add(upgradeTaskInfo);
                        this.AllUpgradeTaskDic.Add(upgradeTaskInfo.Level, list);
                    }
                    else
                    {
                        int level = upgradeTaskInfo.Level;
                        // A row whose level is not yet a key once the key count has caught up is
                        // dropped, e.g. a level 2 row that arrives after keys 1 and 3 exist.
                        if (this.AllUpgradeTaskDic.ContainsKey(level))
                        {
                            this.AllUpgradeTaskDic[level].Add(upgradeTaskInfo);
                        }
                    }
                }
            }
            // Keys are collected after all lists are built, so every task's dataKeyArray is
            // included whatever its level.
            foreach (List<UpgradeTaskInfo> levelTaskList in this.AllUpgradeTaskDic.Values)
            {
                using (List<UpgradeTaskInfo>.Enumerator taskEnumerator = levelTaskList.GetEnumerator())
                {
                    while (taskEnumerator.MoveNext())
                    {
                        UpgradeTaskInfo taskInfo = taskEnumerator.Current;
                        foreach (string item in taskInfo.dataKeyArray)
                        {
                            this.UpgradeTaskKeys.Add(item);
                        }
                    }
                }
            }
            // Labels load last, as part of the same one-time initialisation.
            this.InitLabelDic();
        }

        public override void InitEventListener()
        {
            // Pairs with SendRevivalRequest, which sends under the same event name.
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += this.HandlerServerEvent;
        }

        public void AddQueue()
        {
            // Queues the reborn popup with RebornGenius under the Reward key. RebornGenius must
            // already be set, either by WhenRebornSuccess or by a load with OnReborn true.
            Singleton<MMUIManager>.Instance.EnqueueNewPopup("RebornPopup", MMUIHelper.Hash(new object[] { "Reward", this.RebornGenius }));
        }

        public void HandlerServerEvent(string eventName, JsonData data)
        {
            // Only the revival event is handled, and it logs the character out; all other event
            // names are ignored.
            if (eventName == "revivalHero")
            {
                MonoSingleton<MMSDKBrige>.Instance.LogoutCharacter(false);
            }
        }

        public override void InitNewHeroData()
        {
            // Only the level is reset; OnReborn and RebornGenius keep their values.
            this.currentLevel = 0;
        }

        public override void InitClassData()
        {
            base.InitClassData();
        }

        public void GoUpgrade()
        {
            // Checked first, so at max the task state is never consulted.
            if (IsMax)
            {
                List<string> maxLevelMessages = new List<string>();
                maxLevelMessages.Add(Localization.Get("reachMaxLevel"));
                Singleton<MMUIManager>.Instance.OpenWindow("ShortPopUpWindow", MMUIHelper.Hash(new object[] { "MessageList", maxLevelMessages }));
                return;
            }
            // An upgrade is applied at once, but a reborn only opens a confirmation. Save runs in
            // both cases, so for a reborn it stores the unchanged level before the player answers.
            if (IsUpgradeAvailable)
            {
                if (TargetType == UpgradeType.Upgrade)
                {
                    this.WhenUpgradeSuccess();
                }
                else
                {
                    this.ShowRevivalPopup();
                }
                this.Save();
                return;
            }
            List<string> unfinishedMessages = new List<string>();
            unfinishedMessages.Add(Localization.Get("unfinishTask"));
            Singleton<MMUIManager>.Instance.OpenWindow("ShortPopUpWindow", MMUIHelper.Hash(new object[] { "MessageList", unfinishedMessages }));
        }

        public void WhenUpgradeSuccess()
        {
            // The increment comes first because the event, the popup and RefreshData below all
            // read the new level, e.g. 0 becomes 1 and the popup shows UpgradeLevel 1.
            this.currentLevel++;
            Singleton<PetManager>.Instance.RefreshPetSlot();
            Singleton<MessageManager>.Instance.CastEvent("Data", null, currentLevel, "Upgrade_hero");
            // The logged value comes from the hero's own UpgradeLevel, not from this manager's.
            MonoSingleton<ServerManager>.Instance.UserBehavior("人物进阶", "进阶到" + User.Me.CurHero.UpgradeLevel);
            Singleton<GameStatisticsData>.Instance.ResetWhenUpgradeOrRevive();
            this.RefreshData();
            Singleton<MMUIManager>.Instance.OpenWindow("UpgradePopup", MMUIHelper.Hash(new object[] { "UpgradeLevel", UpgradeLevel }));
            Singleton<FashionManager>.Instance.RefreshMyselfRoleFashion();
            // Writes the cache but not the upgrade save data; GoUpgrade calls Save afterwards.
            MonoSingleton<LocalCacheDataManager>.Instance.SaveImmediately();
        }

        public void WhenRebornSuccess()
        {
            // The increment comes first so that the logged ReBornLevel and the event level reflect
            // the new step, e.g. 1 becomes 2 and ReBornLevel reads 1.
            this.currentLevel++;
            GeniusInfo geniusInfo;
            // Warrior and Archer draw a physical genius, and every other hero type draws a magic
            // one.
            if (User.Me.CurHero.HeroType == HeroType.Warrior || User.Me.CurHero.HeroType == HeroType.Archer)
            {
                geniusInfo = Singleton<GeniusManager>.Instance.GetRandomGenius(3, GeniusOccupationType.Physical);
            }
            else
            {
                geniusInfo = Singleton<GeniusManager>.Instance.GetRandomGenius(3, GeniusOccupationType.Magic);
            }
            CommonRewardData commonRewardData = new CommonRewardData(CommonRewardType.Genius, geniusInfo, 1);
            this.RebornGenius = commonRewardData;
            // Setting OnReborn before the final Save makes the genius part of the saved upgrade
            // data.
            this.OnReborn = true;
            RewardHelper.GetReward(commonRewardData, RewardSourceType.Other);
            List<CommonRewardData> list = new List<CommonRewardData>();
            list.Add(commonRewardData);
            Singleton<ServerDataManager>.Instance.SendDrawingResult("RebornGift", list);
            // The hero, statistics, pets and store are reset only after the genius has been
            // granted and reported.
            User.Me.CurHero.RebornHero();
            Singleton<GameStatisticsData>.Instance.ResetWhenUpgradeOrRevive();
            Singleton<PetManager>.Instance.RebornPet();
            Singleton<StoreManager>.Instance.GetNewStoreItem();
            Singleton<StoreManager>.Instance.SaveCommonStoreData();
            // Runs after the increment so that the tasks of the next target level are refreshed.
            this.RefreshData();
            MonoSingleton<ServerManager>.Instance.UserBehavior("人物转生", "转生到" + ReBornLevel + "阶段");
            Singleton<MessageManager>.Instance.CastEvent("Data", null, currentLevel, "Reborn_hero");
            Save();
        }

        public void ShowRevivalPopup()
        {
            // Runs only on confirmation. The reborn is applied before the request, so the snapshot
            // sent reads the hero after RebornHero and with the granted genius.
            Action action = () =>
            {
                WhenRebornSuccess();
                SendRevivalRequest();
            };

            // This prompt text is written inline rather than fetched through Localization.Get like
            // the other messages here.
            string content = "转生将：重置人物等级、闯关进度等，保留[00FF00FF]天赋数据[-](详见转生说明)并[FF0000FF]登出游戏[-]，是否转生？";
            Singleton<MMUIManager>.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash(new object[] { "content", content, "action_yes", action }));
        }

        public void SendRevivalRequest()
        {
            JsonData jsonData = new JsonData();
            // Builds one flat JSON object describing the hero; lists are serialized to JSON
            // strings and nested as values.
            jsonData["HeroUUID"] = User.Me.CurHero.HeroUUID;
            HeroCommonSaveData heroCommonSaveData = User.Me.CurHero.SaveCommonData();
            jsonData["BagCapacity"] = heroCommonSaveData.BagCapacity;
            jsonData["CurMaxStage"] = heroCommonSaveData.CurMaxStage;
            jsonData["LeftAttribute"] = heroCommonSaveData.LeftAttribute;
            jsonData["CurLevel"] = heroCommonSaveData.CurLevel;
            // Cast to double so the value goes through JsonData's double conversion.
            jsonData["CurExp"] = (double)heroCommonSaveData.CurExp;
            jsonData["Gold"] = (double)heroCommonSaveData.Gold;
            jsonData["MeltValue"] = heroCommonSaveData.MeltValue;
            jsonData["CurrentHonour"] = heroCommonSaveData.CurrentHonour;
            jsonData["TotalHonour"] = heroCommonSaveData.TotalHonour;
            jsonData["FriendCoin"] = heroCommonSaveData.FriendCoin;
            jsonData["Diamond"] = heroCommonSaveData.Diamond;
            jsonData["CurrentPower"] = (int)User.Me.CurHero.TotalPower;
            jsonData["StageChestData"] = DBHelper.GetStringFromIntList(heroCommonSaveData.StageChestGetData);
            UserAttriSaveData userAttriSaveData;
            User.Me.CurHero.SaveAttriData(out userAttriSaveData);
            jsonData["Strength"] = (double)userAttriSaveData.Strength;
            jsonData["Spirit"] = (double)userAttriSaveData.Spirit;
            jsonData["Intelligence"] = (double)userAttriSaveData.Intelligence;
            jsonData["Agility"] = (double)userAttriSaveData.Agility;
            jsonData["Stamina"] = (double)userAttriSaveData.Stamina;
            jsonData["Luck"] = (double)userAttriSaveData.Luck;
            List<EquipSaveData> bagEquipList;
            List<EquipSaveData> wearEquipList;
            List<EquipSaveData> forgeEquipList;
            string forgeCostData;
            User.Me.CurHero.SaveEquipData(out bagEquipList, out wearEquipList, out forgeEquipList, out forgeCostData);
            jsonData["BagEquipData"] = JsonHelper.Serialize(bagEquipList);
            jsonData["WearEquipData"] = JsonHelper.Serialize(wearEquipList);
            jsonData["ForgeEquipData"] = JsonHelper.Serialize(forgeEquipList);
            jsonData["ForgeCostData"] = forgeCostData;
            List<SkillSaveData> skillList;
            List<SkillSlotSaveData> skillSlotList;
            User.Me.CurHero.SaveSkillData(out skillList, out skillSlotList);
            jsonData["SkillData"] = JsonHelper.Serialize(skillList);
            jsonData["SkillSlotData"] = JsonHelper.Serialize(skillSlotList);
            string itemData;
            User.Me.CurHero.SaveItemData(out itemData);
            jsonData["ItemData"] = itemData;
            GameStatisticsSaveData gameStatisticsSaveData = Singleton<GameStatisticsData>.Instance.Save();
            jsonData["GameStatisticData"] = JsonHelper.Serialize(gameStatisticsSaveData);
            List<PetSaveData> petList;
            List<PetSaveData> petSlotList;
            Singleton<PetManager>.Instance.SavePetData(out petList);
            Singleton<PetManager>.Instance.SavePetSlotData(out petSlotList);
            jsonData["PetData"] = JsonHelper.Serialize(petList);
            jsonData["PetSlotData"] = JsonHelper.Serialize(petSlotList);
            List<NormalStoreItemSaveData> storeItemList;
            Singleton<StoreManager>.Instance.SaveCommonStoreData(out storeItemList);
            jsonData["StoreItemData"] = JsonHelper.Serialize(storeItemList);
            List<GeniusSaveData> geniusList = new List<GeniusSaveData>();
            foreach (GeniusInfo geniusInfo in User.Me.CurHero.GeniusList)
            {
                geniusList.Add(geniusInfo.GetSaveData());
            }
            jsonData["GeniusList"] = JsonHelper.Serialize(geniusList);
            List<GeniusSlotSaveData> geniusSlotList = new List<GeniusSlotSaveData>();
            foreach (KeyValuePair<int, GeniusInfo> keyValuePair in User.Me.CurHero.GeniusSlotInfo)
            {
                // Empty slots are skipped, and each filled slot is sent as its key plus the genius
                // Id only.
                if (keyValuePair.Value != null)
                {
                    geniusSlotList.Add(new GeniusSlotSaveData(keyValuePair.Key, keyValuePair.Value.Id));
                }
            }
            jsonData["GeniusSlot"] = JsonHelper.Serialize(geniusSlotList);
            List<GeniusFragSaveData> geniusFragList = new List<GeniusFragSaveData>();
            // The ObscuredInt pairs are passed to GeniusFragSaveData as they are.
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> keyValuePair2 in User.Me.CurHero.GeniusFragList)
            {
                geniusFragList.Add(new GeniusFragSaveData(keyValuePair2.Key, keyValuePair2.Value));
            }
            jsonData["GeniusFrag"] = JsonHelper.Serialize(geniusFragList);
            List<EquipJewelSaveData> equipedJewelList;
            Singleton<JewelManager>.Instance.SaveEquipedList(out equipedJewelList);
            jsonData["EquipedJewelData"] = JsonHelper.Serialize(equipedJewelList);
            // Copies the jewel bag into a plain int dictionary through ObscuredInt's implicit
            // conversion before serializing it.
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> keyValuePair3 in Singleton<JewelManager>.Instance.JewelsBag)
            {
                dictionary.Add(keyValuePair3.Key, keyValuePair3.Value);
            }
            jsonData["BagJewelData"] = JsonHelper.Serialize(dictionary);
            // The local cache is written before the request goes out.
            MonoSingleton<LocalCacheDataManager>.Instance.SaveImmediately();
            MonoSingleton<ServerManager>.Instance.Send("revivalHero", jsonData, "revivalHero");
        }

        public void Save()
        {
            // Writes the same record twice: locally under "_Upgrade" and through
            // ServerDataManager.
            UpgradeSaveData upgradeSaveData = new UpgradeSaveData();
            upgradeSaveData.currentLevel = currentLevel;
            upgradeSaveData.OnReborn = OnReborn;
            // RebornGenius must be non-null whenever OnReborn is true; otherwise an empty reward
            // record is stored.
            if (OnReborn)
            {
                upgradeSaveData.cSData = this.RebornGenius.GetSaveData();
            }
            else
            {
                upgradeSaveData.cSData = new CommonRewardSaveData();
            }
            LocalSaveDataManager.Instance.SaveHeroData("_Upgrade", upgradeSaveData);
            Singleton<ServerDataManager>.Instance.SaveUpgradeData(upgradeSaveData);
        }

        public void Load()
        {
            // Mirrors Save: RebornGenius is rebuilt only when OnReborn is set, and otherwise keeps
            // its current value.
            UpgradeSaveData upgradeSaveData = LocalSaveDataManager.Instance.LoadHeroData<UpgradeSaveData>("_Upgrade");
            this.currentLevel = upgradeSaveData.currentLevel;
            this.OnReborn = upgradeSaveData.OnReborn;
            if (this.OnReborn)
            {
                this.RebornGenius = new CommonRewardData(upgradeSaveData.cSData);
            }
        }

        public void LoadFromServer(JsonData data)
        {
            // The server payload nests the record: upgradeData holds UpgradeData, whose ToString
            // text is deserialized the same way as the local copy.
            JsonData jsonData = data["upgradeData"];
            UpgradeSaveData upgradeSaveData = JsonHelper.Deserialize<UpgradeSaveData>(jsonData["UpgradeData"].ToString());
            this.currentLevel = upgradeSaveData.currentLevel;
            this.OnReborn = upgradeSaveData.OnReborn;
            if (this.OnReborn)
            {
                this.RebornGenius = new CommonRewardData(upgradeSaveData.cSData);
            }
        }
    }
}
