/*
 * Awake wires the music and sound buttons. Each click flips that button's PlayerPrefs flag, saves
 * it at once and redraws both indicators. RefreshUI is public, so other code can also sync the
 * indicators.
 */
using FensaVel.UI;
using UnityEngine;

namespace IxdeZo.UI
{
    /// <summary>
    /// 设置界面的音量页：音乐、音效开关，保存在本机（PlayerPrefs "MusicOn" / "SoundOn"，默认开）。
    /// </summary>
    public class VolumeSettingPageUI : MonoBehaviour
    {
        GameObject btn_music;
        GameObject btn_sound;

        void Awake()
        {
            btn_music = MMUIHelper.FindDeepChild(gameObject, "btn_music").gameObject;
            btn_sound = MMUIHelper.FindDeepChild(gameObject, "btn_sound").gameObject;
            UIEventListener.Get(btn_music).onClick = (go) => Toggle("MusicOn");
            UIEventListener.Get(btn_sound).onClick = (go) => Toggle("SoundOn");
        }

        /// <summary>Each button's "on" child shows whether its switch is on.</summary>
        public void RefreshUI()
        {
            MMUIHelper.FindDeepChild(btn_music, "on").gameObject.SetActive(PlayerPrefs.GetInt("MusicOn", 1) == 1);
            MMUIHelper.FindDeepChild(btn_sound, "on").gameObject.SetActive(PlayerPrefs.GetInt("SoundOn", 1) == 1);
        }

        void Toggle(string key)
        {
            // A missing key reads as 1 (on), so the first click on a fresh install writes 0. Any
            // stored value other than 1 flips to 1.
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 1) == 1 ? 0 : 1);
            PlayerPrefs.Save();
            RefreshUI();
        }
    }
}
