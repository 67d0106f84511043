using System;
using LitJson;
using UnityEngine;

/// <summary>
/// PlayerPrefs 的扩展：布尔、时间和字符串数组。
/// </summary>
public static class PlayerPrefsX
{
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    /// <summary>
    /// Kept as DateTime.ToBinary text, so the Kind survives the round trip.
    /// </summary>
    public static void SetDateTime(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToBinary().ToString());
    }

    /// <summary>
    /// 没有存过时返回 DateTime.MinValue。
    /// </summary>
    public static DateTime GetDateTime(string key)
    {
        return PlayerPrefs.HasKey(key) ? DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key))) : DateTime.MinValue;
    }

    /// <summary>
    /// Kept as a JSON array of strings.
    /// </summary>
    public static void SetStringArray(string key, string[] value)
    {
        PlayerPrefs.SetString(key, JsonMapper.ToJson(value));
    }

    /// <summary>
    /// 没有存过时返回空数组。
    /// </summary>
    public static string[] GetStringArray(string key)
    {
        return PlayerPrefs.HasKey(key) ? JsonMapper.ToObject<string[]>(PlayerPrefs.GetString(key)) : new string[0];
    }
}
