// Stand-in for the platform SDK behind the game's bridge (the native plugin that MMSDKBrige and
// AccountManager call): sign-in, the app's sign, the device's MAC address and the Mi statistics.
// Sign-in answers on the next frame, as the plugin's answer reaches Unity's main thread, with the
// account of the setting "sdkUserName" (and "sdkLoginType").
using System;
using System.Linq;
using System.Net.NetworkInformation;
using UnityEngine;

public static class SDKBridge
{
    public static void Login(Action<string, int> onLogin)
    {
        SDKRecorder.Record("SDKBridge.Login");
        string userName = SDKRecorder.Setting("sdkUserName", SystemInfo.deviceUniqueIdentifier);
        int loginType = int.Parse(SDKRecorder.Setting("sdkLoginType", "0"));
        PlayerLoop.Post(() => onLogin(userName, loginType));
    }

    public static void Logout() { SDKRecorder.Record("SDKBridge.Logout"); }

    /// <summary>The signature of the installed app, from the setting "sdkSign".</summary>
    public static string GetSign() { return SDKRecorder.Setting("sdkSign", ""); }

    /// <summary>The MAC address of the first network interface that has one, as AA:BB:CC:DD:EE:FF.</summary>
    public static string GetDeviceMAC()
    {
        var bytes = NetworkInterface.GetAllNetworkInterfaces()
            .Select(n => n.GetPhysicalAddress().GetAddressBytes())
            .FirstOrDefault(b => b.Length == 6 && b.Any(x => x != 0));
        return bytes == null ? "00:00:00:00:00:00" : string.Join(":", bytes.Select(b => b.ToString("X2")));
    }

    public static void MiStatistics_Register(string userId) { SDKRecorder.Record("SDKBridge.MiStatistics_Register", userId); }

    public static void MiStatistics_Login(string userId, string serverId) { SDKRecorder.Record("SDKBridge.MiStatistics_Login", userId, serverId); }
}
