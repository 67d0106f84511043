/*
 * The static SDKUserName and LoginType are set in Login's callback and hold the login result for
 * the rest of the game. GameRoleInfo builds a new role snapshot on each read from the current hero
 * and district, so a hero must be selected first. Purchase forwards the SDK's JSON result to
 * SDKPayMentManager. LogoutCharacter saves, optionally drops the SDK account, then sends "logout"
 * to the server.
 */
using System;
using IxdeZo;
using IxdeZo.Data;
using LitJson;

/// <summary>
/// 平台SDK桥：SDK登录得到的账号、渠道类型、支付，以及角色登出。
/// 背后的SDK（SDKBridge、SDKBilling、渠道SDK）在 stubs/SDK。
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class MMSDKBrige : MonoSingleton<MMSDKBrige>
{
    public enum AndroidSDKType
    {
        None,
        QuickSDK,
        IxroLor,
        Dorsavia,
    }

    /// <summary>SDK登录得到的账号名。</summary>
    public static string SDKUserName = string.Empty;

    /// <summary>SDK登录方式，登录时发给服务器。</summary>
    public static int LoginType;

    /// <summary>安卓渠道SDK类型；不是渠道包时为 None。</summary>
    public AndroidSDKType AndroidSdkType = AndroidSDKType.None;

    /// <summary>上报给 QuickSDK 的当前角色：区服和角色。</summary>
    public quicksdk.GameRoleInfo GameRoleInfo
    {
        get
        {
            var hero = User.Me.CurHero;
            var district = DistrictManager.CurDistrict;
            return new quicksdk.GameRoleInfo
            {
                serverID = district.DisId.ToString(),
                serverName = district.DisName,
                gameRoleID = hero.HeroUUID,
                gameRoleName = hero.UserHeroName,
                gameRoleLevel = hero.CurLevel.ToString()
            };
        }
    }

    /// <summary>
    /// SDK登录。SDK在之后的一帧回答；记下账号名和登录方式后回调账号名。
    /// </summary>
    public void Login(Action<string> onLogin)
    {
        SDKBridge.Login((userName, loginType) =>
        {
            SDKUserName = userName;
            LoginType = loginType;
            // onLogin may be null; the account name and login type are recorded either way.
            if (onLogin != null)
                onLogin(userName);
        });
    }

    /// <summary>
    /// 拉起SDK支付；SDK的支付结果（json）交给 SDKPayMentManager.GetMsgFromSDK。
    /// </summary>
    public void Purchase(string productId, string orderId, string productName, string productDescribe, int price)
    {
        SDKBilling.Pay(productId, orderId, productName, productDescribe, price, json => Singleton<SDKPayMentManager>.Instance.GetMsgFromSDK(json));
    }

    /// <summary>
    /// 登出当前角色：先强制存档，再向服务器发 "logout"；回复由 AccountManager 处理（成功则重载游戏）。
    /// logoutAccount 为 true 时同时登出SDK账号，重载后重新登录。
    /// </summary>
    public void LogoutCharacter(bool logoutAccount)
    {
        // Saving first makes sure cached progress is written before the server is told to log out.
        LocalCacheDataManager.Instance.SaveImmediately();
        if (logoutAccount)
        {
            SDKBridge.Logout();
            // Clearing the name leaves no account name behind for the reload that follows.
            SDKUserName = string.Empty;
        }
        JsonData data = new JsonData();
        // The request names only the current hero's UUID, so a hero must be selected.
        data["myUUID"] = User.Me.CurHero.HeroUUID;
        ServerManager.Instance.Send("logout", data, "logout");
    }
}
