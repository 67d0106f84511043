/*
 * Keeps a hero's saved values in PlayerPrefs, encoded with DBHelper, under the current hero's key
 * prefix. SaveHeroData only hands values to LocalCacheDataManager, and SaveData performs the
 * actual write. Reads prefer a dirty cached value over PlayerPrefs, so a value saved but not yet
 * flushed still reads back. Every full key ever written is kept in one string-array entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FensaVel.Helper;
using UnityEngine;

namespace IxdeZo.Data
{
    /// <summary>
    /// 本地存档：每个英雄的数据存在 PlayerPrefs 的 "HeroUUID+key" 下（JSON 文本，经 DBHelper 编码）。
    /// SaveHeroData 只更新 LocalCacheDataManager 的缓存，缓存定时调用 SaveData 真正写入。
    /// </summary>
    public class LocalSaveDataManager : SerializeSingleton<LocalSaveDataManager>
    {
        /// <summary>
        /// PlayerPrefs entry holding the list of all full keys this class has written.
        /// </summary>
        private const string DataKeyListKey = "LocalSaveDataKeyList";

        /// <summary>
        /// Loaded lazily on first use of DataKeyList.
        /// </summary>
        private List<string> dataKeyList;

        /// <summary>
        /// 所有写过的存档 key（含 HeroUUID 前缀），重启后从 PlayerPrefs 读回。
        /// </summary>
        public List<string> DataKeyList
        {
            get
            {
                if (dataKeyList == null)
                {
                    dataKeyList = PlayerPrefsX.GetStringArray(DataKeyListKey).ToList();
                }
                return dataKeyList;
            }
        }

        /// <summary>
        /// Changes with the current hero, so the same key reads a different hero's data after a
        /// switch.
        /// </summary>
        private string BaseKey
        {
            get { return User.Me.CurHero.BaseKey; }
        }

        public void SaveHeroData(string key, object value)
        {
            // Nothing reaches PlayerPrefs until the cache calls SaveData.
            LocalCacheDataManager.Instance.UpdateLocalData(key, value);
        }

        /// <summary>
        /// 写入一条缓存的数据；字符串原样保存，其他对象保存为 JSON。
        /// </summary>
        public void SaveData(string key, object value)
        {
            string fullKey = BaseKey + key;
            // A string value is stored as it is; any other value is stored as its JSON.
            string text = value as string ?? JsonHelper.Serialize(value);
            PlayerPrefs.SetString(fullKey, MonoSingleton<DBHelper>.Instance.EncryptString(text));
            // The key list is rewritten only when a new key appears.
            if (!DataKeyList.Contains(fullKey))
            {
                DataKeyList.Add(fullKey);
                PlayerPrefsX.SetStringArray(DataKeyListKey, DataKeyList.ToArray());
            }
        }

        public void SaveDateTime(string key, DateTime time)
        {
            // Written straight away, without the cache, without DBHelper encoding, and without
            // entering DataKeyList.
            PlayerPrefsX.SetDateTime(BaseKey + key, time);
        }

        public bool ContainsKey(string key)
        {
            // Also true for a value still in the cache and not yet written.
            return LoadText(key) != null;
        }

        /// <summary>
        /// 没有存档时返回 default（引用类型为 null）。
        /// </summary>
        public T LoadHeroData<T>(string key)
        {
            string text = LoadText(key);
            if (text == null)
            {
                return default(T);
            }
            // For string, the text is returned without JSON parsing, so it matches how SaveData
            // stored it.
            return typeof(T) == typeof(string) ? (T)(object)text : JsonHelper.Deserialize<T>(text);
        }

        /// <summary>
        /// 没有存档时返回 null。
        /// </summary>
        public List<T> LoadHeroDataList<T>(string key)
        {
            string text = LoadText(key);
            return text == null ? null : JsonHelper.JsonToClasses<T>(text);
        }

        /// <summary>
        /// A value still waiting in the cache is newer than the stored one, so it is read first.
        /// </summary>
        private string LoadText(string key)
        {
            LocalCacheData cached;
            // The cache is keyed by the short key, without the hero prefix; a value already
            // written to PlayerPrefs falls through to the read below.
            if (LocalCacheDataManager.Instance.CacheDataList.TryGetValue(key, out cached) && cached.IsDirty)
            {
                return cached.Value as string ?? JsonHelper.Serialize(cached.Value);
            }
            string fullKey = BaseKey + key;
            if (!PlayerPrefs.HasKey(fullKey))
            {
                return null;
            }
            return MonoSingleton<DBHelper>.Instance.DecryptString(PlayerPrefs.GetString(fullKey));
        }
    }
}
