/*
 * Runs the pet draw shop and two first-in, first-out queues of pending pet rewards: eggs and
 * gifts. InitLocalData fills AllItemData once from local table data. The draw methods pick random
 * entries from it, grant their rewards, report them to the server and log them. Egg and gift
 * queues are lists of PetEggInfo, mostly filled from PetDropManager random drops. Every add or use
 * saves that list both locally and to the server. The load methods rebuild state from a local save
 * or from server JSON, and they index AllItemData by ID, so InitLocalData must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using XLua;
using FensaVel;

namespace IxdeZo.Data
{
    [Hotfix]
    [LuaCallCSharp]
    public class PetDrawingManager : Singleton<PetDrawingManager>
    {
        /// <summary>
        /// Keyed by table row ID. SavePetDrawingData writes this key into each save record, and the
        /// loaders use it to find the item again.
        /// </summary>
        public Dictionary<int, PetDrawingItemInfo> AllItemData = new Dictionary<int, PetDrawingItemInfo>();

        /// <summary>
        /// The head of the list is the next egg that UsePetEgg opens; new eggs go on the end.
        /// </summary>
        public List<PetEggInfo> CurrentPetEggList = new List<PetEggInfo>();
        /// <summary>
        /// Holds gifts in the same PetEggInfo type as eggs, and works the same way through
        /// AddPetGift and UsePetGift.
        /// </summary>
        public List<PetEggInfo> CurrentPetGiftList = new List<PetEggInfo>();

        /// <summary>
        /// True only while the daily counter equals exactly 1. PurchaseOnce increments that
        /// counter, so the next single draw moves it away from 1.
        /// </summary>
        public bool IsDrawingOnceFree
        {
            get
            {
                return (int) Singleton<DailyDataManager>.Instance.PetDrawingOnceTimes == 1;
            }
        }

        public ObscuredInt PetWashNum
        {
            get { return Singleton<CommonData>.Instance.PetWashNum;}
        }


        /// <summary>
        /// The price is looked up by today's refresh count, so it changes as RefreshPetTime_num
        /// grows.
        /// </summary>
        public ObscuredInt RefreshPrice
        {
            get
            {
                return Singleton<CommonData>.Instance.GetTimesDiamondPrice(PurchaseTimesType.PetDrawing,
                    (int) Singleton<DailyDataManager>.Instance.RefreshPetTime_num);
            }
        }

        public ObscuredInt PetOncePrice
        {
            get
            {
                return Singleton<CommonData>.Instance.PetOncePrice;
            }
        }

        /// <summary>
        /// During the pet activity the base price is scaled by PetDiscount and truncated to an int.
        /// For example, 999 × 0.5 = 499.5 becomes 499.
        /// </summary>
        public ObscuredInt PetTencePrice
        {
            get
            {
                if (Singleton<EDActivityManager>.Instance.IsInPetActivity)
                {
                    return (int)((int)Singleton<CommonData>.Instance.PetTencePrice * (float)Singleton<EDActivityManager>.Instance.PetDiscount);
                }
                return Singleton<CommonData>.Instance.PetTencePrice;
            }
 
        }

        #region 初始化
        /// <summary>
        /// Re-rolls and saves every draw item, empties both queues, then gives one egg holding one
        /// random B-quality pet. AllPetList must contain at least one B-quality pet, or index 0 of
        /// the empty list throws.
        /// </summary>
        public override void InitNewHeroData()
        {
            ResetAllItem();
            CurrentPetGiftList.Clear();
            CurrentPetEggList.Clear();

            List<PetInfo> defaultPetList = new List<PetInfo>();

            foreach (var item in Singleton<PetManager>.Instance.AllPetList)
            {
                if (item.Value.ThisQuality == PetQualityType.B)
                {
                    defaultPetList.Add(item.Value);
                }
            }

            // The int overload of Random.Range excludes its upper bound, so every index from 0 to
            // Count-1 can be chosen.
            int randomIndex = Random.Range(0, defaultPetList.Count);
            CommonRewardData commonReward = RewardHelper.GetCommonReward(CommonRewardType.Pet, defaultPetList[randomIndex].PetID,
                1);

            // The index passed in is the list count before the add, so it equals the egg's
            // position at creation.
            PetEggInfo petEgg = new PetEggInfo(new List<CommonRewardData>() {commonReward},
                CurrentPetEggList.Count);
            CurrentPetEggList.Add(petEgg);
        }

        /// <summary>
        /// Empties both queues and re-rolls every draw item through GetPetDrawingReward. Nothing is
        /// saved here, so a caller that needs the new state stored must call the save methods.
        /// </summary>
        public void ResetPetDrawing()
        {
            CurrentPetEggList.Clear();
            CurrentPetGiftList .Clear();

            foreach (var item in AllItemData)
            {
                item.Value.GetPetDrawingReward();
            }

        }


        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so the table must have unique IDs and this
        /// must run only once per manager.
        /// </summary>
        public override void InitLocalData()
        {
            foreach (var item in MonoSingleton<LocalData>.Instance.PetDrawingItemDataList)
            {
                AllItemData.Add(item.ID, new PetDrawingItemInfo(item));
            }

        }

        #endregion

        #region 购买逻辑

        /// <summary>
        /// 宠物单抽
        /// </summary>
        /// <returns></returns>
        public PetDrawingItemInfo PurchaseOnce()
        {
            //变化列表
            List<PetDrawingItemInfo> wholeList = new List<PetDrawingItemInfo>();
            
            // Copies the values into a list because RandomHelper.GetRandomList takes a list.
            foreach (var item in AllItemData)
            {
                wholeList.Add(item.Value);
            }

            // Asks for one random entry and takes element 0.
            PetDrawingItemInfo itemInfo = RandomHelper.GetRandomList<PetDrawingItemInfo>(wholeList, 1)[0];
            // Adds one of item 22 per single draw; the ten-draw path adds ten.
            Singleton<ItemManager>.Instance.AddItemByID(22, 1);

            // The reward is granted before it is reported and logged, so the server and the log
            // both record a reward that was already applied.
            RewardHelper.GetReward(itemInfo.Reward, RewardSourceType.Pet);

            List<CommonRewardData> rewardList = new List<CommonRewardData>();
            rewardList.Add(itemInfo.Reward);

            //发送抽奖结果
            Singleton<ServerDataManager>.Instance.SendDrawingResult("PetOnce", rewardList);

            #region chujianlog 宠物单抽
            RewardHelper.RewardFigureOut("宠物单抽", ChuJianDataLog.ChangeType.PetDrawingOnce, itemInfo.Reward);
            #endregion



            // This counter drives IsDrawingOnceFree, so it must change before the event below lets
            // listeners read the state again.
            Singleton<DailyDataManager>.Instance.PetDrawingOnceTimes++;

            Singleton<MessageManager>.Instance.CastEvent("Data", "PurchasePetOnce");
            return itemInfo;
        }


        /// <summary>
        /// 宠物10次抽奖
        /// </summary>
        /// <returns></returns>
        public List<PetDrawingItemInfo> PurchaseTence()
        {
            //变化列表
            List<PetDrawingItemInfo> wholeList = new List<PetDrawingItemInfo>();

            foreach (var item in AllItemData)
            {
                wholeList.Add(item.Value);
            }

            // Picks ten entries. rewardList below keeps the same order, so the returned items and
            // the granted rewards match one to one.
            List<PetDrawingItemInfo> rewardItemInfo = RandomHelper.GetRandomList<PetDrawingItemInfo>(wholeList, 10);

            List<CommonRewardData> rewardList = new List<CommonRewardData>();
            rewardItemInfo.ForEach(t => { rewardList.Add(t.Reward); });

            Singleton<ItemManager>.Instance.AddItemByID(22, 10);

            // Grants all ten rewards in one call. Unlike PurchaseOnce, this path changes no daily
            // counter and casts no event.
            RewardHelper.GetReward(rewardList, RewardSourceType.Pet);

            //发送抽奖结果
            Singleton<ServerDataManager>.Instance.SendDrawingResult("PetTence", rewardList);


            #region chujianlog 宠物十连抽
            RewardHelper.RewardFigureOut("宠物十连抽", rewardList, ChuJianDataLog.ChangeType.PetDrawingTence);
            #endregion

            return rewardItemInfo;
        }


        #endregion

        #region 设置

        #region 重置宠物重置状态

        /// <summary>
        /// Re-rolls every item's reward and then saves the whole table locally and to the server.
        /// The load methods fall back to this when they have no save data.
        /// </summary>
        public void ResetAllItem()
        {
            foreach (var item in AllItemData)
            {
                item.Value.GetPetDrawingReward();
            }
            SavePetDrawingData();
        }

        #endregion

        #region 宠物蛋
        public void AddPetEgg()
        {
            // Creates a pet reward with ID 1 and count 1, instead of a random drop.
            CommonRewardData commonReward = RewardHelper.GetCommonReward(CommonRewardType.Pet, 1, 1);

            PetEggInfo petEgg = new PetEggInfo(new List<CommonRewardData>(){commonReward},
                CurrentPetEggList.Count);
            CurrentPetEggList.Add(petEgg);

            Singleton<MessageManager>.Instance.CastEvent("Data", "AddPetEgg");

            SavePetEggData();

        }

        /// <summary>
        /// GetRandomDrop returns null for an unknown id or an event with no groups. The .TheReward
        /// access below then throws a NullReferenceException.
        /// </summary>
        public void AddPetEgg(int id)
        {
            //获取抽奖列表
            CommonRewardData commonReward = Singleton<PetDropManager>.Instance.GetRandomDrop(id).TheReward;

            PetEggInfo petEgg = new PetEggInfo(new List<CommonRewardData>() { commonReward },
                CurrentPetEggList.Count);
            CurrentPetEggList.Add(petEgg);

            Singleton<MessageManager>.Instance.CastEvent("Data", "AddPetEgg");

            SavePetEggData();
        }

        /// <summary>
        /// Opens the oldest egg. With an empty list, index 0 throws ArgumentOutOfRangeException.
        /// </summary>
        public List<CommonRewardData> UsePetEgg()
        {
            //正常来讲 执行这个方法的时候总是有一只宠物蛋
            PetEggInfo petEgg = CurrentPetEggList[0];

            // The egg is removed before its rewards are granted, and the list is saved at the end,
            // so the stored queue no longer holds an egg that was already paid out.
            CurrentPetEggList.Remove(petEgg);

            RewardHelper.GetReward(petEgg.RewardList, RewardSourceType.Pet);

            #region chujianlog 打开宠物蛋
            RewardHelper.RewardFigureOut("打开宠物蛋", petEgg.RewardList, ChuJianDataLog.ChangeType.OpenPetEgg);
            #endregion

            Singleton<MessageManager>.Instance.CastEvent("Data", "UsePetEgg");

            SavePetEggData();

            // Returns the granted rewards so the caller can show them.
            return petEgg.RewardList;
        }

        #endregion

        #region 宠物礼包

        /// <summary>
        /// Works like AddPetEgg(int): a single random drop for this id becomes one gift. The same
        /// null rule applies when the id has no drop.
        /// </summary>
        public void AddPetGift(int id)
        {
            List<CommonRewardData> rewardData = new List<CommonRewardData>();

            CommonRewardData commonReward = Singleton<PetDropManager>.Instance.GetRandomDrop(id).TheReward;
            rewardData.Add(commonReward);
            PetEggInfo petEgg = new PetEggInfo(rewardData,
                CurrentPetGiftList.Count);
            CurrentPetGiftList.Add(petEgg);

            Singleton<MessageManager>.Instance.CastEvent("Data", "AddPetGift");

            SavePetGiftData();
        }

        /// <summary>
        /// Opens the oldest gift in the same order as UsePetEgg. An empty list throws at index 0.
        /// </summary>
        public List<CommonRewardData> UsePetGift()
        {
            //正常来讲 执行这个方法的时候总是有一个宠物礼包
            PetEggInfo petEgg = CurrentPetGiftList[0];

            CurrentPetGiftList.Remove(petEgg);

            RewardHelper.GetReward(petEgg.RewardList, RewardSourceType.Pet);

            #region chujianlog 打开宠物礼包
            RewardHelper.RewardFigureOut("打开宠物礼包", petEgg.RewardList, ChuJianDataLog.ChangeType.OpenPetGift);
            #endregion

            Singleton<MessageManager>.Instance.CastEvent("Data", "UsePetGift");

            SavePetGiftData();

            return petEgg.RewardList;

        }

        #endregion

        #region 保存读取本地刷新数据


        /// <summary>
        /// Builds one record per item and stamps it with its dictionary key, then writes the same
        /// list under "_PetDrawingData" locally and to the server.
        /// </summary>
        public void SavePetDrawingData()
        {
            List<PetDrawingSaveData> saveDataList = new List<PetDrawingSaveData>();

            foreach (var item in AllItemData)
            {
                PetDrawingSaveData saveData = item.Value.GetSaveData();
                saveData.ID = item.Key;
                saveDataList.Add(saveData);
            }

            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PetDrawingData", saveDataList);

            Singleton<ServerDataManager>.Instance.SavePetDrawingData(saveDataList);
        }

        /// <summary>
        /// A null or empty save falls back to ResetAllItem, which rolls fresh rewards and saves
        /// them. Items missing from a non-empty save keep their current state. A saved ID that is
        /// not in AllItemData makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public void LoadPetDrawingData()
        {
            var dataList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PetDrawingSaveData>("_PetDrawingData");
            if (dataList != null && dataList.Count > 0)
            {
                dataList.ForEach(t => { AllItemData[t.ID].LoadSaveData(t); });
            }
            else
            {
                ResetAllItem();
            }
        }

        /// <summary>
        /// Expects data["petData"]["PetDrawingData"] to hold the record list. Its ToString text is
        /// parsed again by JsonHelper, and the fallback rules match LoadPetDrawingData.
        /// </summary>
        public void LoadPetDrawingDataFromServer(JsonData data)
        {
            JsonData petData = data["petData"];

            List<PetDrawingSaveData> saveData = JsonHelper.JsonToClasses<PetDrawingSaveData>(petData["PetDrawingData"].ToString());

            if (saveData != null && saveData.Count > 0)
            {
                saveData.ForEach(t => { AllItemData[t.ID].LoadSaveData(t); });
            }
            else
            {
                ResetAllItem();
            }
        }

        #endregion

        #region Egg保存读取

        /// <summary>
        /// Saves the whole egg queue in list order, so a reload keeps the oldest egg at the head.
        /// </summary>
        public void SavePetEggData()
        {
            List<PetEggSaveData> saveData = new List<PetEggSaveData>();

            foreach (var item in CurrentPetEggList)
            {
                saveData.Add(item.GetSaveData());
            }

            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PetEggSaveData", saveData);

            Singleton<ServerDataManager>.Instance.SavePetEggData(saveData);
        }

        /// <summary>
        /// Clears first so a load replaces the queue instead of adding to it. With no save, the
        /// queue stays empty and nothing new is rolled, unlike the draw items.
        /// </summary>
        public void LoadPetEggData()
        {
            CurrentPetEggList.Clear();
            

            var dataList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PetEggSaveData>("_PetEggSaveData");
            if (dataList != null)
            {
                dataList.ForEach(t =>
                {
                    CurrentPetEggList.Add(new PetEggInfo(t));
                });
            }
        }

        /// <summary>
        /// Reads data["petData"]["PetEggData"] and rebuilds the queue in the saved order. A null
        /// result leaves it empty.
        /// </summary>
        public void LoadPetEggDataFromServer(JsonData data)
        {
            CurrentPetEggList.Clear();

            JsonData petData = data["petData"];

            List<PetEggSaveData> saveData = JsonHelper.JsonToClasses<PetEggSaveData>(petData["PetEggData"].ToString());

            if (saveData != null)
            {
                saveData.ForEach(t =>
                {
                    CurrentPetEggList.Add(new PetEggInfo(t));
                });
            }
        }

        #endregion

        #region Gift保存读取
        /// <summary>
        /// Gifts reuse PetEggSaveData but use their own key, "_PetGiftSaveData", and their own
        /// server call.
        /// </summary>
        public void SavePetGiftData()
        {
            List<PetEggSaveData> saveData = new List<PetEggSaveData>();

            foreach (var item in CurrentPetGiftList)
            {
                saveData.Add(item.GetSaveData());
            }

            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PetGiftSaveData", saveData);

            Singleton<ServerDataManager>.Instance.SavePetGiftData(saveData);
        }

        /// <summary>
        /// Clears first, then rebuilds gifts in saved order. A missing save leaves the list empty.
        /// </summary>
        public void LoadPetGiftData()
        {
            CurrentPetGiftList.Clear();

            var dataList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PetEggSaveData>("_PetGiftSaveData");
            if (dataList != null)
            {
                dataList.ForEach(t =>
                {
                    CurrentPetGiftList.Add(new PetEggInfo(t));
                });
            }
        }

        /// <summary>
        /// Reads data["petData"]["PetGiftData"] with the same rules as the egg loader.
        /// </summary>
        public void LoadPetGiftDataFromServer(JsonData data)
        {
            CurrentPetGiftList.Clear();

            JsonData petData = data["petData"];

            List<PetEggSaveData> saveData = JsonHelper.JsonToClasses<PetEggSaveData>(petData["PetGiftData"].ToString());

            if (saveData != null)
            {
                saveData.ForEach(t =>
                {
                    CurrentPetGiftList.Add(new PetEggInfo(t));
                });
            }
        }
        #endregion
        #endregion

        #region 测试接口

        /// <summary>
        /// Picks ten entries the same way as PurchaseTence, but grants, reports and logs nothing.
        /// It only returns the picked items.
        /// </summary>
        public List<PetDrawingItemInfo> PurchaseTenceTest()
        {
            //变化列表
            List<PetDrawingItemInfo> wholeList = new List<PetDrawingItemInfo>();

            foreach (var item in AllItemData)
            {
                wholeList.Add(item.Value);
            }

            List<PetDrawingItemInfo> rewardItemInfo = RandomHelper.GetRandomList<PetDrawingItemInfo>(wholeList, 10);


            List<CommonRewardData> rewardList = new List<CommonRewardData>();

            rewardItemInfo.ForEach(t => { rewardList.Add(t.Reward); });



            return rewardItemInfo;
        }

        #endregion
    }
}
