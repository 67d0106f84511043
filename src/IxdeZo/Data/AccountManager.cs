/*
 * Sends the account flow's requests (login, hero creation, hero selection, renaming, queue status)
 * to the server as LitJson objects through ServerManager.Send, and handles the replies. Replies
 * come back through OnServerMessage, which InitEventListener subscribes to ServerManager, so that
 * method must run before any reply can be handled. OnServerMessage routes each reply by event name
 * to a private handler. The handlers fill User.Me, load or restore local save data, report to
 * analytics and the SDK bridge classes, and open UI windows. After the create, select and refresh
 * replies, the handlers raise TimeRelateEvent, and the select and refresh replies also raise
 * ResetEvent, so other code can react once server time is known.
 */
using System;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using XLua;
using MMGame.Guider;
using FensaVel.UI;
using IxdeZo.AntiCheat;
using IxdeZo.UI;

namespace IxdeZo.Data
{
    /// <summary>
    /// 账号管理
    /// </summary>
    [Hotfix]
    [LuaCallCSharp]
    public class AccountManager : Singleton<AccountManager>
    {
        /// <summary>
        /// Read from Unity's SystemInfo.deviceUniqueIdentifier on every access, with no caching; it
        /// goes into both the login and the select-hero requests.
        /// </summary>
        public string DeviceId
        {
            get
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }
        //服务器时间字符串到了
        public delegate void TimeRelateEventHandler(JsonData data);
        /// <summary>
        /// Raised by the create, select and refresh handlers only after ServerManager.RefreshTime
        /// has taken the reply's curTime, so subscribers see the updated server time; the argument
        /// is the whole reply object.
        /// </summary>
        public event TimeRelateEventHandler TimeRelateEvent;

        /// <summary>
        /// The null check lets the event be raised safely when nothing has subscribed.
        /// </summary>
        public void OnTimeRelateEvent(JsonData data)
        {
            if (TimeRelateEvent != null)
            {
                TimeRelateEvent(data);
            }
        }

        //重置了
        public delegate void ResetEventHandler(JsonData data);
        /// <summary>
        /// Raised only on select and refresh success, inside a try block: an exception from any
        /// subscriber is reported to AntiCheatManager instead of propagating, and it also skips the
        /// SaveImmediately and ConfirmRefresh calls that follow in that block.
        /// </summary>
        public event ResetEventHandler ResetEvent;

        public void OnResetEvent(JsonData data)
        {
            if (ResetEvent != null)
            {
                ResetEvent(data);
            }
        }

        /// <summary>
        /// 初始化事件监听
        /// </summary>
        public override void InitEventListener()
        {
            // Each call adds one more subscription, and each subscription runs OnServerMessage
            // once per message, so a second call would make every reply be handled twice.
            ServerManager.Instance.OnServerMessageEvent += OnServerMessage;
        }

        #region 登录相关

        /// <summary>
        /// 发送登录请求
        /// </summary>
        /// <param name="userName"></param>
        public void Login(string userName)
        {
            // The reply is picked up by OnServerMessage under the matching "login" name and
            // handled by HandleLogin.
            JsonData request = new JsonData();
            request["userName"] = userName;
            request["versionCode"] = GameManager.LocalVersionCode;
            request["deviceId"] = DeviceId;
            // Sent as the ToString text of MMSDKBrige.LoginType.
            request["loginType"] = MMSDKBrige.LoginType.ToString();
            request["androidSign"] = SDKBridge.GetSign();
            request["mac"] = SDKBridge.GetDeviceMAC();
            ServerManager.Instance.Send("login", request, "login");
        }

        /// <summary>
        /// 发送创建请求
        /// </summary>
        /// <param name="type"></param>
        /// <param name="userHeroName"></param>
        public void CreateHero(HeroType type, string userHeroName)
        {
            JsonData request = new JsonData();
            request["userId"] = User.Me.UserId;
            request["heroType"] = type.ToString();
            // The slot id is one past the current hero count: with two heroes already in
            // HeroBaseList, 3 is sent. This relies on HandleLogin having filled HeroBaseList.
            request["userHeroId"] = User.Me.HeroBaseList.Count + 1;
            request["userHeroName"] = userHeroName;
            request["versionCode"] = GameManager.LocalVersionCode;
            ServerManager.Instance.Send("createHero", request, "createHero");
        }

        /// <summary>
        /// 发送选角请求
        /// </summary>
        /// <param name="hero"></param>
        public void SelectHero(HeroBaseData hero)
        {
            // Runs before IsConstant and Tick are read below, so those reads happen after the
            // check for this hero's UUID.
            LocalCacheDataManager.Instance.CheckTickConstant(hero.HeroUUID);
            JsonData request = new JsonData();
            request["HeroUUID"] = hero.HeroUUID;
            // True when either local data fails validation or the cache is not constant. For
            // example, valid data with IsConstant false still sends true, and the server's
            // recoveryData is then applied in HandleSelectHero's else branch.
            request["NeedAllData"] = !ServerDataManager.Instance.ValidateLocalData(hero.HeroUUID) || !LocalCacheDataManager.Instance.IsConstant;
            request["versionCode"] = GameManager.LocalVersionCode;
            request["deviceId"] = DeviceId;
            // Reads the DateTime stored under "<HeroUUID>_LastSaveTime" and sends it in
            // DateTime.ToString form, which follows the current culture's format.
            request["clientSaveTime"] = PlayerPrefsX.GetDateTime(hero.HeroUUID + "_LastSaveTime").ToString();
            request["tick"] = LocalCacheDataManager.Instance.Tick;
            ServerManager.Instance.Send("selectHero", request, "selectHero");
        }

        /// <summary>
        /// Uses User.Me.CurHero, so it needs a selected hero. On success, HandleChangeName deducts
        /// the price from the local diamond count.
        /// </summary>
        public void AskForChangeName(string newName)
        {
            JsonData request = new JsonData();
            request["HeroUUID"] = User.Me.CurHero.HeroUUID;
            request["NewName"] = newName;

            ServerManager.Instance.Send("changeName", request, "changeName");
        }

        public void CheckWaitingStatus(bool isCreate)
        {
            // Clearing the flag lets HandleUpdateWaitingStatus open WaitingPopup again, because it
            // skips opening the popup while IsHiding is set.
            WaitingPopupUI.IsHiding = false;

            JsonData request = new JsonData();
            request["IsCreate"] = isCreate;
            ServerManager.Instance.Send("getWaitingStatus", request, "getWaitingStatus");
        }

        /// <summary>
        /// 收到服务端消息
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="data"></param>
        public void OnServerMessage(string eventName, JsonData data)
        {
            // Separate ifs, not else-if; the names are distinct, so at most one handler runs, and
            // any other event name is ignored here.
            if (eventName == "login")
                HandleLogin(data);
            if (eventName == "createHero")
                HandleCreateHero(data);
            if (eventName == "selectHero")
                HandleSelectHero(data);
            if (eventName == "refresh")
                HandleRefresh(data);
            if (eventName == "logout")
                HandleLogout(data);
            if (eventName == "changeName")
                HandleChangeName(data);
            if (eventName == "getWaitingStatus")
                HandleUpdateWaitingStatus(data);
        }

        /// <summary>
        /// 登录处理
        /// </summary>
        /// <param name="data"></param>
        void HandleLogin(JsonData data)
        {
            // The explicit LitJson bool cast needs a JSON boolean and throws otherwise, unlike the
            // bool.Parse path used in HandleChangeName and HandleUpdateWaitingStatus.
            bool isSuccess = (bool)data["isSuccess"];
            if (isSuccess)
            {
                var loginInfo = data["userHeroInfo"];
                // Replaces the whole hero list by turning the userHeroInfo node back into JSON
                // text and deserializing it into HeroBaseData objects.
                User.Me.HeroBaseList = JsonHelper.JsonToClasses<HeroBaseData>(loginInfo.ToJson());
                User.Me.UserId = data["userId"].ToString();

                bool isFirstTime = (bool)data["isRegister"];

                // Called after UserId is stored, so the game starts with the account identity
                // already set.
                MonoSingleton<GameManager>.Instance.StartGame();

                // Both branches set the same analytics account; they differ only in whether the
                // register or the login statistics call is made.
                if (isFirstTime)
                {
                    FensaVel.DataAnalysisCenter.DataAnalysisManager.SharedInstance.SetAccount(User.Me.UserId,
                        MMSDKBrige.SDKUserName,
                        1,
                        "default");
                    SDKBridge.MiStatistics_Register(User.Me.UserId);
                }
                else
                {
                    FensaVel.DataAnalysisCenter.DataAnalysisManager.SharedInstance.SetAccount(User.Me.UserId,
                        MMSDKBrige.SDKUserName,
                        1,
                        "default");
                    SDKBridge.MiStatistics_Login(User.Me.UserId, "1");
                }

                // Reads DistrictManager.CurDistrict, so a district must already be chosen when the
                // login reply arrives.
                YueWenSDKBrige.SetServer(DistrictManager.CurDistrict.DisId.ToString(), MMSDKBrige.SDKUserName);
            }
            else
            {
                Debug.Log("loginFail");
                // Only codes 0, -1, 1 and 999 open a popup; any other code just logs "loginFail".
                int errorCode = (int)data["errorCode"];
                if (errorCode == 0)
                {
                    // For code 0 the popup says the version has expired. The lambda captures the
                    // reply and reads its "url" only when confirm is pressed, then opens that
                    // address.
                    System.Action sa = () =>
                        {
                            var url = data["url"].ToString();
                            Application.OpenURL(url);
                        };
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup", MMUIHelper.Hash(new object[] { "content", "版本已过期，请下载最新版本进行游戏", "action_confirm", sa }));
                }
                else if (errorCode == -1)
                {
                    // For -1 (account suspended) and 1 (server maintenance), confirming the popup
                    // quits the application.
                    System.Action saction = () =>
                        {
                            Application.Quit();
                        };
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] {
                            "content","该账号已封停，如有疑问请联系客服！",
                            "action_confirm",saction}));
                }
                else if (errorCode == 1)
                {
                    System.Action saction = () =>
                        {
                            Application.Quit();
                        };
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] { 
                            "content","服务器维护中，稍候再来试试吧！",
                            "action_confirm",saction}));
                }
                else if (errorCode == 999)
                {
                    System.Action saction = () =>
                        {
                            Application.Quit();
                        };
                    // For 999, the popup text comes from the server's errorInfo rather than a
                    // fixed message.
                    string errorString = data["errorInfo"].ToString();
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] { 
                            "content",errorString,
                            "action_confirm",saction}));
                }
            }
        }

        /// <summary>
        /// 处理新角色创建
        /// </summary>
        /// <param name="data"></param>
        void HandleCreateHero(JsonData data)
        {
            bool isSuccess = (bool)data["isSuccess"];
            if (isSuccess)
            {
                // Opened before the reply is parsed; Enum.Parse throws ArgumentException if
                // HeroType holds a name that is not in the enum.
                MMUIManager.Instance.OpenWindow("LoadingPopup");
                HeroType type = (HeroType)System.Enum.Parse(typeof(HeroType), data["HeroType"].ToString());
                string userHeroName = data["UserHeroName"].ToString();
                string heroUUID = data["HeroUUID"].ToString();
                User.Me.CreateNewHero(type, userHeroName, heroUUID);
                // RefreshTime runs before OnTimeRelateEvent so that time-related subscribers read
                // the new server time.
                ServerManager.Instance.RefreshTime(data["curTime"].ToString());
                OnTimeRelateEvent(data);
                // This role-creation call is made only when the configured Android SDK type is
                // QuickSDK.
                if (MonoSingleton<MMSDKBrige>.Instance.AndroidSdkType == MMSDKBrige.AndroidSDKType.QuickSDK)
                {
                    quicksdk.QuickSDK.getInstance().createRole(MonoSingleton<MMSDKBrige>.Instance.GameRoleInfo);
                }
                // The callback runs once the main scene has loaded: it closes the creation window
                // and opens MenuFixWindow.
                GameManager.Instance.StartLoadMainScene(() =>
                {
                    MMUIManager.Instance.CloseWindow("CreateHeroWindow");
                    MMUIManager.Instance.OpenWindow("MenuFixWindow");
                });
                // Reports the new role to the logging and SDK bridges, using the current
                // district's id and name; curTime is passed twice to SanxiangSDK.SetRole.
                ChuJianDataLog.LogRoles();
                ChuJianDataLog.LogLoginOff(1, 1);
                IxviVexBrige.OnSelectRole(userHeroName);
                LinYouSDKBrige.CreateRole(userHeroName);
                LinYouSDKBrige.SelectRole(heroUUID, userHeroName, "1", DistrictManager.CurDistrict.DisId.ToString(), DistrictManager.CurDistrict.DisName);
                YueWenSDKBrige.SetRoleName(DistrictManager.CurDistrict.DisId.ToString(), userHeroName, MMSDKBrige.SDKUserName);
                SanxiangSDK.SetRole(heroUUID, userHeroName, DistrictManager.CurDistrict.DisId.ToString(), 1, 1, data["curTime"].ToString(), data["curTime"].ToString());
            }
            else
            {
                Debug.Log("Fail to create new hero");
                // On failure, the server's "error" text is shown as a short message.
                MessageHelper.ShowShortMessage(data["error"].ToString());
            }
        }

        /// <summary>
        /// 处理玩家选角
        /// </summary>
        /// <param name="data"></param>
        void HandleSelectHero(JsonData data)
        {
            bool isSuccess = (bool)data["isSuccess"];
            if (isSuccess)
            {
                HeroType type = (HeroType)System.Enum.Parse(typeof(HeroType), data["HeroType"].ToString());
                string userHeroName = data["UserHeroName"].ToString();
                string heroUUID = data["HeroUUID"].ToString();
                User.Me.SelectHero(type, userHeroName, heroUUID);
                bool needAllData = (bool)data["NeedAllData"];
                // NeedAllData echoes the request. When false, saves are loaded from local storage.
                // When true, the server's recoveryData is applied, saved locally, written to the
                // cache at once, and "<BaseKey>_needServerData" is set to false.
                if (!needAllData)
                {
                    LocalDataManager.Instance.LoadAllData();
                }
                else
                {
                    ServerDataManager.Instance.OnGetServerData(data["recoveryData"]);
                    LocalDataManager.Instance.SaveAllData();
                    LocalCacheDataManager.Instance.SaveImmediately();
                    PlayerPrefsX.SetBool(User.Me.CurHero.BaseKey + "_needServerData", false);
                }
                // Set from the server's lastTime before ProcessOfflineBonus runs further down, so
                // the bonus uses the server's quit time.
                OfflineBonusManager.Instance.LastQuitTime = TimeHelper.TimeStampToDateTime(data["lastTime"].ToString());
                ServerManager.Instance.RefreshTime(data["curTime"].ToString());
                OnTimeRelateEvent(data);
                //以下数据完成载入后才开始刷新界面, 此操作是由于本地存储密钥与保存时密钥不统一导致的,不应该发生这样的问题
                try
                {
                    // An exception from reset subscribers, the save or ConfirmRefresh is sent as a
                    // suspicion report with the exception text, and the select flow carries on.
                    OnResetEvent(data);
                    LocalCacheDataManager.Instance.SaveImmediately();
                    DailyDataManager.Instance.ConfirmRefresh();
                }
                catch (Exception ex)
                {
                    MonoSingleton<AntiCheatManager>.Instance.SendSuspection("刷新保存异常 ----- ex = " + ex.ToString());
                }
                if (MonoSingleton<MMSDKBrige>.Instance.AndroidSdkType == MMSDKBrige.AndroidSDKType.QuickSDK)
                {
                    quicksdk.QuickSDK.getInstance().enterGame(MonoSingleton<MMSDKBrige>.Instance.GameRoleInfo);
                }
                // After the scene loads it opens the menu and fight windows. Announcements, the
                // announcement popup and mail deals appear only once the Welcome guider is
                // finished, and TryResendCachedOrder runs in every case.
                GameManager.Instance.StartLoadMainScene(() =>
                {
                    MMUIManager.Instance.OpenWindow("MenuFixWindow");
                    MMUIManager.Instance.OpenWindow("FightWindow");
                    if (GuiderManager.Instance.FOGuiderList.Find(guider => guider.Tag == GuiderTag.Welcome).IsFinished)
                    {
                        AnnouncementManager.Instance.GetAnnouncementWhenLogin(data);
                        MMUIManager.Instance.OpenWindow("AnnouncementPopup");
                        SDKPayMentManager.Instance.HandleMailDealMails();
                    }
                    MonoSingleton<GameManager>.Instance.TryResendCachedOrder();
                });
                // The bonus is processed here but its return value is dropped, so no offline-bonus
                // popup opens on selection, unlike in HandleRefresh.
                OfflineBonusManager.Instance.ProcessOfflineBonus();
                ChuJianDataLog.LogLoginOff(1, 0);
                LinYouSDKBrige.SelectRole(heroUUID, userHeroName, User.Me.CurHero.CurLevel.ToString(), DistrictManager.CurDistrict.DisId.ToString(), DistrictManager.CurDistrict.DisName);
                YueWenSDKBrige.SetRoleName(DistrictManager.CurDistrict.DisId.ToString(), userHeroName, MMSDKBrige.SDKUserName);
                SanxiangSDK.SetRole(heroUUID, userHeroName, DistrictManager.CurDistrict.DisId.ToString(), 1, 2, data["curTime"].ToString(), data["curTime"].ToString());
            }
            else
            {
                // Code 2 shows a popup saying the hero is logged in on another client; 999 shows
                // the server's errorInfo. Both quit on confirm, and every failure logs.
                int errorCode = (int)data["errorCode"];
                if (errorCode == 2)
                {
                    System.Action staction = () =>
                    {
                        Application.Quit();
                    };
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] {
                            "content","当前角色已在其他客户端登录！",
                            "action_confirm",staction}));
                }
                else if (errorCode == 999)
                {
                    System.Action staction = () =>
                        {
                            Application.Quit();
                        };
                    string errorString = data["errorInfo"].ToString();
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] { 
                            "content",errorString,
                            "action_confirm",staction}));
                }
                Debug.Log("Fail to select this hero");
            }
        }

        /// <summary>
        /// 处理请求刷新
        /// </summary>
        /// <param name="data"></param>
        void HandleRefresh(JsonData data)
        {
            // Runs the same time, reset and save steps as HandleSelectHero, but without loading
            // any data or changing scenes.
            bool isSuccess = (bool)data["isSuccess"];
            if (isSuccess)
            {
                OfflineBonusManager.Instance.LastQuitTime = TimeHelper.TimeStampToDateTime(data["lastTime"].ToString());
                ServerManager.Instance.RefreshTime(data["curTime"].ToString());
                OnTimeRelateEvent(data);
                try
                {
                    OnResetEvent(data);
                    LocalCacheDataManager.Instance.SaveImmediately();
                    DailyDataManager.Instance.ConfirmRefresh();
                }
                catch (Exception ex)
                {
                    MonoSingleton<AntiCheatManager>.Instance.SendSuspection("刷新保存异常 ----- ex = " + ex.ToString());
                }
                SDKPayMentManager.Instance.HandleMailDealMails();
                Debug.Log("Refresh Success");
                // A popup opens only when ProcessOfflineBonus returns more than 1; a return of 0
                // or 1 shows nothing.
                if (OfflineBonusManager.Instance.ProcessOfflineBonus() > 1)
                {
                    MMUIManager.Instance.OpenWindow("OfflineBonusPopup",
                        MMUIHelper.Hash(new object[] { "BonusData", OfflineBonusManager.Instance.CachedOfflineBonus, "Title", Localization.Get("offlineBonus") }));
                }

                // Both pending items go out only after the server time has been refreshed, the
                // cached order first and then the cached request; a null value means nothing is
                // pending.
                if (ServerManager.Instance.CacheOrder != null)
                {
                    ServerManager.Instance.CacheOrder.Send();
                }
                if (ServerManager.Instance.CachedRequest != null)
                {
                    ServerManager.Instance.CachedRequest.Resend();
                }
            }
            else
            {
                // The same -1, 1 and 999 popups as in the login handler, each quitting on confirm;
                // other codes only log.
                int errorCode = (int)data["errorCode"];
                if (errorCode == -1)
                {
                    System.Action saction = () =>
                    {
                        Application.Quit();
                    };
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] {
                            "content","该账号已封停，如有疑问请联系客服！",
                            "action_confirm",saction}));
                }
                else if (errorCode == 1)
                {
                    System.Action saction = () =>
                    {
                        Application.Quit();
                    };
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] { 
                            "content","服务器维护中，稍候再来试试吧！",
                            "action_confirm",saction}));
                }
                else if (errorCode == 999)
                {
                    System.Action saction = () =>
                    {
                        Application.Quit();
                    };
                    string errorString = data["errorInfo"].ToString();
                    MMUIManager.Instance.OpenWindow("WarnMessagePopup",
                        MMUIHelper.Hash(new object[] { 
                            "content",errorString,
                            "action_confirm",saction}));
                }
                Debug.Log("Fail to refresh game data");
            }
        }

        void HandleLogout(JsonData data)
        {
            // A failed logout is ignored without any message; only success reloads the game.
            bool isSuccess = (bool)data["isSuccess"];

            if (isSuccess)
            {
                GameManager.Instance.ReloadGame();
            }
        }

        /// <summary>
        /// 修改角色名称处理
        /// </summary>
        /// <param name="data"></param>
        void HandleChangeName(JsonData data)
        {
            // Parsing the text form accepts either a JSON boolean (LitJson writes "True"/"False")
            // or a "true"/"false" string, because bool.Parse ignores case.
            bool isSuccess = bool.Parse(data["isSuccess"].ToString());
            if (isSuccess)
            {
                string newName = data["newName"].ToString();
                // The price is deducted on the client after the server confirms. For example, 500
                // diamonds and a price of 100 leave 400, and that new balance is what gets logged.
                User.Me.CurHero.Diamond -= Singleton<CommonData>.Instance.ChangeNamePrice;
                ChuJianDataLog.LogConsumeMoney(ChuJianDataLog.MoneyType.Diamond, Singleton<CommonData>.Instance.ChangeNamePrice, User.Me.CurHero.Diamond, ChuJianDataLog.ConsumeChangeType.ChangeName, "0");
                User.Me.CurHero.UserHeroName = newName;
                // Tells listeners on the "Data" channel that the name changed, so they can redraw
                // it.
                MessageManager.Instance.CastEvent("Data", "ChangeName");
            }
            else
            {
                string error = data["error"].ToString();
                MessageHelper.ShowShortMessage(error);
            }
        }

        /// <summary>
        /// 更新排队信息
        /// </summary>
        /// <param name="data"></param>
        void HandleUpdateWaitingStatus(JsonData data)
        {
            bool isSuccess = bool.Parse(data["isSuccess"].ToString());
            if (isSuccess)
            {
                // Each reply replaces the previous waiting data, which other code reads through
                // WaitingPopupUI.CurWaitingData.
                WaitingPopupUI.CurWaitingData = JsonHelper.Deserialize<WaitingPopupUI.WaitingData>(data["waitingData"].ToJson());

                // 非排队状态，直接进入游戏
                if (!WaitingPopupUI.CurWaitingData.NeedWaiting)
                {
                    // IsCreateHero in the reply decides whether listeners receive the CreateHero
                    // or the SelectHero event.
                    if (WaitingPopupUI.CurWaitingData.IsCreateHero)
                    {
                        MessageManager.Instance.CastEvent("WaitingEvent", "CreateHero");
                    }
                    else
                    {
                        MessageManager.Instance.CastEvent("WaitingEvent", "SelectHero");
                    }
                }
                else // 排队状态
                {
                    // Opens the popup only when it is closed and the user has not hidden it.
                    // Otherwise it casts UpdateStatus, which also happens while the popup is
                    // hidden, until CheckWaitingStatus clears IsHiding.
                    if (!MMUIManager.Instance.IsWindowOpen("WaitingPopup") && !WaitingPopupUI.IsHiding)
                    {
                        MMUIManager.Instance.OpenWindow("WaitingPopup");
                    }
                    else
                    {
                        MessageManager.Instance.CastEvent("WaitingEvent", "UpdateStatus");
                    }
                }
            }
            else // 请求排队状态失败
            {
                // On failure, the server's "error" text is shown, and the waiting data is left
                // unchanged.
                string error = data["error"].ToString();
                MessageHelper.ShowShortMessage(error);
            }
        }

        #endregion
    }
}
