/*
 * Holds one cached value under a string key, with a dirty flag so that Save hands the value to
 * LocalSaveDataManager only after UpdateValue has changed it, plus per-hero save-time ticks kept
 * in PlayerPrefsX.
 */
using LitJson;
using UnityEngine;
using MMGame;

namespace IxdeZo.Data
{
    public class LocalCacheData
    {
        public string Key;
        public object Value;
        public bool IsDirty;

        public LocalCacheData(string key)
        {
            this.Key = key;
            Value = null;
            IsDirty = false;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            if (IsDirty)
            {
                SerializeSingleton<LocalSaveDataManager>.Instance.SaveData(Key, Value);
                // The flag is cleared only after SaveData returns, so a save that throws leaves
                // the entry dirty and it is tried again on the next save.
                IsDirty = false;
            }
        }

        /// <summary>
        /// 更新值
        /// </summary>
        /// <param name="value"></param>
        public void UpdateValue(object value)
        {
            this.Value = value;
            IsDirty = true;
        }

        public void SaveTimeTick(string tick)
        {
            PlayerPrefsX.SetString(User.Me.CurHero.HeroUUID + Key + "_SaveTime", tick);
        }

        public string GetTimeTick(string uuid)
        {
            // Stored under uuid + Key + "_SaveTime"; a key never stamped gives back the default
            // string.
            return PlayerPrefsX.GetString(uuid + Key + "_SaveTime", "1483200000");
        }
    }
}
