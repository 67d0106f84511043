/*
 * Runs the genius draw shop: silver and gold single draws and ten-pulls each fill the shared
 * CurrentRewardList, grant every entry through RewardHelper and persist the counters. Gold draws
 * carry pity rules. Every eleventh single draw yields a guaranteed genius, the first two ten-pulls
 * give a damage-type starter genius, and later ten-pulls pass a luck weight that resets when a
 * super genius appears. Counters and flags are saved locally and to the server, and can be
 * reloaded from either. CallServer starts a round trip whose drawingCall reply runs a stored
 * callback, and daily or account-reset events restore the free draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using LitJson;
using XLua;
using FensaVel;
using MMGame.Guider;

namespace IxdeZo.Data
{
    [Hotfix]
    [LuaCallCSharp]
    public class GeniusStoreManager : Singleton<GeniusStoreManager>
    {
        /// <summary>
        /// The callback and button are kept from CallServer until the server's drawingCall message
        /// reaches HandleOnServerMessageEvent.
        /// </summary>
        private GeniusStoreManager.DrawingHandler Drawing;
        GameObject the_btn;
        [CSharpCallLua]
        public delegate void DrawingHandler(GameObject btn);
        public void CallServer(GeniusStoreManager.DrawingHandler drawing, GameObject btn)
        {
            Drawing = drawing;
            the_btn = btn;
            JsonData heroData = new JsonData();
            heroData["heroUUId"] = User.Me.CurHero.HeroUUID;
            // Only the current hero's UUID is sent, and the stored callback runs later, when the
            // reply arrives.
            ServerManager.Instance.Send("drawingCall", heroData, "drawingCall");
        }

        public ObscuredInt SilverOncePrice
        {
            get { return Singleton<CommonData>.Instance.SilverOncePrice; }
        }

        public ObscuredInt SilverTencePrice
        {
            get { return Singleton<CommonData>.Instance.SilverTencePrice; }
        }

        public ObscuredInt GoldOncePrice
        {
            get { return Singleton<CommonData>.Instance.GoldOncePrice; }
        }

        public ObscuredInt GoldTencePrice
        {
            get
            {
                if (Singleton<EDActivityManager>.Instance.IsInGeniusActivity)
                {
                    // The discount applies only during the genius activity, and the int cast
                    // truncates the product: for example, 2800 at 0.85 gives 2380, and 999 at 0.5
                    // gives 499.
                    return (int)((int)Singleton<CommonData>.Instance.GoldTencePrice * (float)Singleton<EDActivityManager>.Instance.GeniusDiscount);
                }
                return Singleton<CommonData>.Instance.GoldTencePrice;
            }
        }

        private int silverOnceDrawTimes;
        public int SilverOnceDrawTimes
        {
            get { return silverOnceDrawTimes; }
            set { silverOnceDrawTimes = value; }
        }
        public int GoldLeftTimes
        {
            // Gives the single gold draws left before the guaranteed one: 0 draws gives 10, 10
            // draws gives 0, and 11 draws wraps back to 10, so the cycle is eleven draws long.
            get { return 10 - ((int)GoldOnceTimes) % (11); }
        }

        private ObscuredInt goldOnceTimes;
        public ObscuredInt GoldOnceTimes
        {
            get { return goldOnceTimes; }
            set
            {
                goldOnceTimes = value;
                // The event's old value is taken as the new value minus one, matching the one-step
                // increments in the draw methods. Any assignment through this setter also saves
                // all store data.
                Singleton<MessageManager>.Instance.CastEvent("Data", goldOnceTimes - 1, goldOnceTimes, "GoldOnce");

                SaveGeniusStoreSaveData();
            }
        }

        private ObscuredInt goldTenceTimes;
        public ObscuredInt GoldTenceTimes
        {
            get { return goldTenceTimes; }
            set
            {
                goldTenceTimes = value;
                Singleton<MessageManager>.Instance.CastEvent("Data", goldTenceTimes - 1, goldTenceTimes, "GoldTence");

                SaveGeniusStoreSaveData();
            }
        }

        /// <summary>
        /// IsTodayFree is set by ResetGenius and cleared by the next GoldOnce. Both flags are saved
        /// and restored together with the counters.
        /// </summary>
        public ObscuredBool IsTodayFree;
        public ObscuredBool IsTenFreeGet;

        public string DrawKey { get; set; }

        public GeniusStoreManager()
        {
            CurrentRewardList = new List<CommonRewardData> ();
        }
        public void SilverOnce()
        {
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Clear();
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(RewardHelper.GetARandomReward(RandomType.SilverOnce));
                foreach (CommonRewardData CurrentReward in Singleton<GeniusStoreManager>.Instance.CurrentRewardList)
                {
                    RewardHelper.GetReward(CurrentReward, RewardSourceType.Store);
                }
           

           
            // Single silver draws are counted in memory only; this counter is not among the saved
            // fields.
            SilverOnceDrawTimes++;
            Singleton<MessageManager>.Instance.CastEvent("Data", "SilverOnce");

            SaveGeniusStoreSaveData();
        }

        public void SilverTence()
        {
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Clear();

            // Nine random silver rewards plus one genius fragment make ten. Random.Range with int
            // bounds excludes 9, so the fragment lands at index 0 to 8, and the last slot always
            // holds a random reward.
            for (int a = 0; a < 9; a++)
            {
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(RewardHelper.GetARandomReward(RandomType.SilverOnce));
            }
            int geniusIndex = UnityEngine.Random.Range(0, 9);
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Insert(geniusIndex, new CommonRewardData(CommonRewardType.GeniusFrag, Singleton<GeniusManager>.Instance.GetRandomGenius(), 1));

            foreach (CommonRewardData CurrentReward in Singleton<GeniusStoreManager>.Instance.CurrentRewardList)
            {
                RewardHelper.GetReward(CurrentReward, RewardSourceType.Store);
            }

            Singleton<MessageManager>.Instance.CastEvent("Data", "SilverTence");

            SaveGeniusStoreSaveData();
        }
        /// <summary>
        /// Holds the luck weight for later gold ten-pulls. It grows by GoldTenceLuckWeightDelta
        /// after each pull with no super genius, returns to 0 when one appears, and is saved with
        /// the other counters.
        /// </summary>
        private int goldTenceLuckWeight;

        public List<CommonRewardData> CurrentRewardList;

        /// <summary>
        /// 金币单抽
        /// </summary>
        public void GoldOnce()
        {
            // Any gold single draw clears the daily free flag.
            if (IsTodayFree)
            {
                IsTodayFree = false;
            }
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Clear();
            // This check runs before GoldOnceTimes is incremented. With 10 prior draws, this draw
            // gives a full Genius reward and the count moves to 11, restarting the cycle.
            if (GoldLeftTimes == 0)
            {
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(new CommonRewardData(CommonRewardType.Genius, Singleton<GeniusManager>.Instance.GetRandomGenius(), 1));
            }
            else
            {
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(RewardHelper.GetARandomReward(RandomType.GoldOnce));
            }

            foreach (CommonRewardData CurrentReward in Singleton<GeniusStoreManager>.Instance.CurrentRewardList)
            {
                RewardHelper.GetReward(CurrentReward, RewardSourceType.Store);
            }
            // The result is sent to the server before the increment, whose setter then fires the
            // GoldOnce event and saves.
            Singleton<ServerDataManager>.Instance.SendDrawingResult ("GoldOnce", CurrentRewardList);
            GoldOnceTimes++;

            SaveGeniusStoreSaveData();
        }

        /// <summary>
        /// 金币十连
        /// </summary>
        public void GoldTence()
        {
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Clear();

            // The first two ten-pulls (counts 0 and 1) take the starter path, which increments
            // GoldTenceTimes itself.
            if (GoldTenceTimes < 2)
            {
                LimitGoldTence();
            }
            else
            {
                for (int a = 0; a <= 8; a++)
                {
                    Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(RewardHelper.GetARandomReward(RandomType.GoldTence));
                }

                int geniusIndex = UnityEngine.Random.Range(0, 9);
                // The genius pick receives the hero type and the luck weight as it stood before
                // this pull's result updates it.
                GeniusInfo genius = Singleton<GeniusManager>.Instance.GetRandomGenius(User.Me.CurHero.HeroType,goldTenceLuckWeight);
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Insert(geniusIndex, new CommonRewardData(CommonRewardType.Genius, genius, 1 ));

                bool superOut = CheckResult(CurrentRewardList);
                if (superOut)
                {
                    goldTenceLuckWeight = 0;
                }
                else
                {
                    goldTenceLuckWeight += (int)MonoSingleton<UniData>.Instance.GoldTenceLuckWeightDelta;
                }

                foreach (CommonRewardData CurrentReward in Singleton<GeniusStoreManager>.Instance.CurrentRewardList)
                {
                    RewardHelper.GetReward(CurrentReward, RewardSourceType.Store);
                }

                GoldTenceTimes++;

            }
            // Both branches report the pull to the server here.
            Singleton<ServerDataManager>.Instance.SendDrawingResult ("GoldTence", CurrentRewardList);
        }
        private void LimitGoldTence()
        {
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Clear();
            for (int a = 0; a <= 8; a++)
            {
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(RewardHelper.GetARandomReward(RandomType.GoldTence));
            }

            int geniusIndex = UnityEngine.Random.Range(0, 9);
            GeniusInfo genius = null ;
            // Physical-damage heroes get the physical starter genius; every other damage type gets
            // the magic one.
            if (User.Me.CurHero.DamageType == DamageType.PhysicalDamage)
            {
                genius = Singleton<GeniusManager>.Instance.GetPhysicalFirstGenius();
            }

            else
            {
                genius = Singleton<GeniusManager>.Instance.GetMagicFirstGenius();
            }
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Insert(geniusIndex, new CommonRewardData(CommonRewardType.Genius, genius, 1));

            foreach (CommonRewardData CurrentReward in Singleton<GeniusStoreManager>.Instance.CurrentRewardList)
            {
                RewardHelper.GetReward(CurrentReward, RewardSourceType.Store);
            }
            GoldTenceTimes++;
        }

        /// <summary>
        /// Simulates a gold ten-pull without granting rewards or counting it, returning 1 when a
        /// super genius appears and 0 otherwise. It still overwrites CurrentRewardList and changes
        /// the luck weight, which is persisted only if a later save runs.
        /// </summary>
        public int GoldTenceTest()
        {
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Clear();
            int result = 0;

            for (int a = 0; a <= 8; a++)
            {
                Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Add(RewardHelper.GetARandomReward(RandomType.GoldTence));
            }

            int geniusIndex = UnityEngine.Random.Range(0, 9);
            GeniusInfo genius = Singleton<GeniusManager>.Instance.GetRandomGenius(User.Me.CurHero.HeroType, goldTenceLuckWeight);
            Singleton<GeniusStoreManager>.Instance.CurrentRewardList.Insert(geniusIndex, new CommonRewardData(CommonRewardType.Genius, genius, 1));

            bool superOut = CheckResult(CurrentRewardList);
            if (superOut)
            {
                goldTenceLuckWeight = 0;
                result = 1;
            }
            else
            {
                goldTenceLuckWeight += (int)MonoSingleton<UniData>.Instance.GoldTenceLuckWeightDelta;
            }
            return result;
        }
        public bool CheckResult(List<CommonRewardData> theList)
        {
            bool superOut = false;
            // Only full Genius rewards are checked, so fragments are ignored.
            List<CommonRewardData> allGeniuses = theList.FindAll(t=>t.RewardType == CommonRewardType.Genius);
            List<int> superGenuses = new List<int>();
 
            // Archer and Warrior use the physical super list, and every other hero type uses the
            // magic list. The loop stops at the first match.
            if (User.Me.CurHero.HeroType == HeroType.Archer || User.Me.CurHero.HeroType == HeroType.Warrior)
            {
                superGenuses = Singleton<GeniusManager>.Instance.PhysicalSuperGeniusId;
            }
            else
            {
                superGenuses = Singleton<GeniusManager>.Instance.MagicSuperGeniusId;
            }
            foreach(var item in allGeniuses)
            {
                if(superGenuses.Contains(item.Genius.Id))
                {
                    superOut = true;
                    break;
                }
            }
            return superOut;
        }

        public void RefreshDrawingGenius(JsonData json)
        {
            // The flag is read only when the key exists, and a present false leaves the free draw
            // unchanged.
            if (((IDictionary)json).Contains("needRefreshCommonData"))
            {
                bool needRefreshCommonData = (bool)json["needRefreshCommonData"];
                if (needRefreshCommonData)
                {
                    ResetGenius();

                }
            }
        }

        public override void InitEventListener()
        {
            Singleton<AccountManager>.Instance.ResetEvent += RefreshDrawingGenius;
            ServerManager.Instance.OnServerMessageEvent += HandleOnServerMessageEvent;
            ServerManager.Instance.DailyCommonRefreshServer += ResetGenius;
        }

        private void HandleOnServerMessageEvent(string eventName, JsonData data)
        {
            if (eventName == "drawingCall")
            {
                if (Drawing != null && the_btn != null)
                {
                    Drawing(the_btn);
                }
            }
        }

        public void ResetGenius()
        {
            // The comparison is strictly greater: with an unlock stage of 5, a best stage of 5
            // gets no free draw and 6 does.
            if (Singleton<GameStatisticsData>.Instance.MaxStage > Singleton<GuiderManager>.Instance.AllModuleUnlockData[ModuleEnum.Genius].UnlockStage)
            {
                IsTodayFree = true;
                SaveGeniusStoreSaveData();
            }
        }

        public override void InitNewHeroData()
        {
            IsTenFreeGet = false;
            IsTodayFree = false;

            // The backing fields are cleared directly, bypassing the setters, so no events fire
            // and nothing is saved here.
            goldOnceTimes = 0;
            goldTenceTimes = 0;

            goldTenceLuckWeight = 0;
        }


        /// <summary>
        /// 存储数据
        /// </summary>
        public void SaveGeniusStoreSaveData()
        {
            GeniusStoreSaveData data = new GeniusStoreSaveData();

            data.goldOnceTimes = goldOnceTimes;
            data.IsTodayFree = IsTodayFree;
            data.IsTenFreeGet = IsTenFreeGet;

            data.GoldTenceTimes = GoldTenceTimes;
            data.GoldTenceLuckWeight = goldTenceLuckWeight;

            // The same snapshot goes to local storage under _GeniusStoreData and to the server.
            LocalSaveDataManager.Instance.SaveHeroData("_GeniusStoreData",data);
            Singleton<ServerDataManager>.Instance.SaveGeniusStoreData(data);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        public void LoadGeniusStoreSaveData() 
        {
            GeniusStoreSaveData data = LocalSaveDataManager.Instance.LoadHeroData<GeniusStoreSaveData>("_GeniusStoreData");

            // Both load paths assign the backing fields, so neither fires the counter events nor
            // triggers a save.
            goldOnceTimes = data.goldOnceTimes;
            IsTodayFree = data.IsTodayFree;
            IsTenFreeGet = data.IsTenFreeGet;

            goldTenceTimes = data.GoldTenceTimes;
            goldTenceLuckWeight = data.GoldTenceLuckWeight;
        }

        public void LoadServerStoreData(JsonData data)
        {
            JsonData storeData = data["geniusStoreData"];
            // The server payload nests the save data as a JSON string under
            // geniusStoreData.GeniusStoreData, which is deserialized into the same type as the
            // local save.
            GeniusStoreSaveData geniusStoreData = JsonHelper.Deserialize<GeniusStoreSaveData>(storeData["GeniusStoreData"].ToString());
            IsTodayFree = geniusStoreData.IsTodayFree;
            goldOnceTimes = geniusStoreData.goldOnceTimes;
            IsTenFreeGet = geniusStoreData.IsTenFreeGet;

            goldTenceTimes = geniusStoreData.GoldTenceTimes;
            goldTenceLuckWeight = geniusStoreData.GoldTenceLuckWeight;

        }
    }
}
