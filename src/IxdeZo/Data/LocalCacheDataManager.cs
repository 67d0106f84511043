/*
 * Keeps a per-hero set of LocalCacheData entries whose key names are persisted in PlayerPrefsX, so
 * InitCacheDataForHero can rebuild them as empty, clean entries. UpdateLocalData marks entries
 * dirty. Once EnableCacheSaving starts the repeating SaveLocalData, each run sends the server one
 * timestamp tick, saves the dirty entries and stamps entries with that same tick.
 * CheckTickConstant reads those stamps back to see whether all keys were last saved together.
 */
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using MMGame;

namespace IxdeZo.Data
{
    /// <summary>
    /// 玩家的数据使用缓存的方式保存在本地，然后定时保存数据。
    /// </summary>
    public class LocalCacheDataManager : MonoSingleton<LocalCacheDataManager>
    {
        public bool IsEnabled = false;
        public bool IsConstant = false;

        public string Tick;

        public Dictionary<string, LocalCacheData> CacheDataList = new Dictionary<string, LocalCacheData>();
        public List<string> KeyList = new List<string>();
       
        public LocalCacheDataManager() { }

        public void InitCacheDataForHero(string uuid)
        {
            LoadKeyList(uuid);
            InitCacheDataList();
        }

        public void CheckTickConstant(string uuid)
        {
            InitCacheDataForHero(uuid);

            IsConstant = true;
            Tick = "1483200000";

            // The first tick that differs from the default becomes the reference, so leading
            // entries still at the default are skipped, while a default met after that counts as a
            // mismatch; with no entries IsConstant stays true and Tick stays the default.
            foreach(var data in CacheDataList.Values)
            {
                if (Tick == "1483200000")
                {
                    Tick = data.GetTimeTick(uuid);
                }
                else
                {
                    var value = data.GetTimeTick(uuid);
                    if (value != Tick)
                    {
                        IsConstant = false;
                        break;
                    }
                }
            }
        }

        public void SetServerDataTick(string tick)
        {
            JsonData data = new JsonData();
            data["heroUUID"] = User.Me.CurHero.HeroUUID;
            data["tick"] = tick;
            ServerManager.Instance.Send("setDataTick", data);
        }

        /// <summary>
        /// 更新缓存数据
        /// </summary>
        public void UpdateLocalData(string key, object value)
        {
            // A new key is also appended to KeyList and the list is written at once, so the entry
            // is rebuilt after a restart even before its value is saved.
            if(!CacheDataList.ContainsKey(key))
            {
                CacheDataList.Add(key, new LocalCacheData(key));
            }
            if(!KeyList.Contains(key))
            {
                KeyList.Add(key);
                SaveKeyList();
            }
            CacheDataList[key].UpdateValue(value);
        }

        /// <summary>
        /// 启动数据保存
        /// </summary>
        public void EnableCacheSaving()
        {
            if(!IsEnabled)
            {
                IsEnabled = true;
                // InvokeRepeating finds SaveLocalData by its name, so renaming that method stops
                // saving; the IsEnabled guard keeps a second call from starting a second repeat.
                this.InvokeRepeating("SaveLocalData", 0.0f, MonoSingleton<UniData>.Instance.CacheInterval);
            }
        }

        private void SaveLocalData()
        {
            if(!GameManager.IsGameStart)
            {
                return;
            }

            // One tick per run, so the server and each entry's _SaveTime stamp get the same value.
            string currentTick = TimeHelper.DateTimeToTimeStamp(ServerManager.Instance.CurrentServerTime);
            SetServerDataTick(currentTick);

            foreach (LocalCacheData data in CacheDataList.Values)
            {
                try
                {
                    data.Save();
                }
                catch (Exception ex)
                {
                    Debug.Log("异常key = " + data.Key);
                    Debug.Log(ex.ToString());
                    IxdeZo.AntiCheat.AntiCheatManager.Instance.SendSuspection("异常key = " + data.Key + "  ----- ex = " + ex.ToString());

                    //游戏重启的时候需要将本地数据清理，从服务器保存一份
                    PlayerPrefsX.SetBool(User.Me.CurHero.BaseKey + "_needServerData", true);
                    // A failed key keeps its old time stamp, so it can no longer match the others
                    // in CheckTickConstant.
                    continue;
                }
                data.SaveTimeTick(currentTick);
            }
        }

        /// <summary>
        /// 保存缓存key列表
        /// </summary>
        private void SaveKeyList()
        {
            PlayerPrefsX.SetStringArray(User.Me.CurHero.HeroUUID + "_CacheKeyList", KeyList.ToArray());
        }

        /// <summary>
        /// 读取缓存key列表
        /// </summary>
        private void LoadKeyList(string uuid)
        {
            KeyList.Clear();
            
            if (PlayerPrefs.HasKey(uuid + "_CacheKeyList"))
            {
                // Replaces the cleared list outright; without a stored list the hero starts with
                // no keys.
                KeyList = PlayerPrefsX.GetStringArray(uuid + "_CacheKeyList").ToList();
            }
        }
        
        private void InitCacheDataList()
        {
            CacheDataList.Clear();
            foreach(var key in KeyList)
            {
                CacheDataList.Add(key, new LocalCacheData(key));
            }
        }

        /// <summary>
        /// 直接存储当前数据，需要缓存的地方使用于结束游戏时，需要程序强制存储数据
        /// </summary>
        public void SaveImmediately()
        {
            // Goes through the same IsGameStart check, so it does nothing before the game has
            // started.
            SaveLocalData();
        }
    }
}
