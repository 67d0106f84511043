// Stand-ins for the channel and publisher SDKs that the game reports roles and play to
// (IxviVex, LinYou, YueWen, Sanxiang) and whose exit flow
// it uses (IxroLor, Dorsavia). They record what they are given; an exit ends the game, as the
// channel's exit does.
using UnityEngine;

public static class IxviVexBrige
{
    public static void OnSelectRole(string roleName) { SDKRecorder.Record("IxviVexBrige.OnSelectRole", roleName); }

    public static void OnEndPlay() { SDKRecorder.Record("IxviVexBrige.OnEndPlay"); }

    public static void OnEnterChargePage(string productName) { SDKRecorder.Record("IxviVexBrige.OnEnterChargePage", productName); }
}

public static class LinYouSDKBrige
{
    public static void CreateRole(string roleName) { SDKRecorder.Record("LinYouSDKBrige.CreateRole", roleName); }

    public static void SelectRole(string roleId, string roleName, string roleLevel, string serverId, string serverName)
    {
        SDKRecorder.Record("LinYouSDKBrige.SelectRole", roleId, roleName, roleLevel, serverId, serverName);
    }
}

public static class YueWenSDKBrige
{
    public static void SetServer(string serverId, string userName) { SDKRecorder.Record("YueWenSDKBrige.SetServer", serverId, userName); }

    public static void SetRoleName(string serverId, string roleName, string userName)
    {
        SDKRecorder.Record("YueWenSDKBrige.SetRoleName", serverId, roleName, userName);
    }
}

public static class SanxiangSDK
{
    public static void SetRole(string roleId, string roleName, string serverId, int roleLevel, int reportType, string createTime, string loginTime)
    {
        SDKRecorder.Record("SanxiangSDK.SetRole", roleId, roleName, serverId, roleLevel, reportType, createTime, loginTime);
    }
}

public static class IxroLorSDKBrige
{
    public static void ExitGame()
    {
        SDKRecorder.Record("IxroLorSDKBrige.ExitGame");
        Application.Quit();
    }
}

public static class DorsaviaSDK
{
    public static void ExitApp()
    {
        SDKRecorder.Record("DorsaviaSDK.ExitApp");
        Application.Quit();
    }
}
