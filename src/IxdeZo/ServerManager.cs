/*
 * Keeps the client's one WebSocket link to a game server and routes its JSON traffic, where every
 * message is an object with "eventName" and "data" fields. Outgoing events are sent directly,
 * handed to per-event cache handlers, or sent while a blocking waiting indicator stays up until a
 * reply with a chosen event name arrives. Incoming messages refresh the heartbeat reference, are
 * handled inline for heartbeat, suspension and login-elsewhere, or are passed to subscribers of
 * OnServerMessageEvent. Update advances a server clock from the last synced timestamp and, after
 * heartbeats have started, triggers Reconnect when none has come for 60 seconds. A reopened socket
 * during a running game rebinds the hero and then asks for a data refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxdeZo.Data;
using BestHTTP.WebSocket;
using FensaVel.UI;
using FensaVel;
using UnityEngine;
using LitJson;
using XLua;


namespace IxdeZo
{
    /// <summary>
    /// Singleton MonoBehaviour; Update runs each frame to advance the server clock and check the
    /// heartbeat gap.
    /// </summary>
    [Hotfix(HotfixFlag.Stateless)]
    [LuaCallCSharp(GenFlag.No)]
    public class ServerManager : MonoSingleton<ServerManager> {
        #region 常量定义
        public static string MainServerUri = "http://main-server.example/";
        /// <summary>
        /// Init reads this static when it builds the socket, and Connect overwrites it with the
        /// district address first, so the default is used only if Init runs before any Connect.
        /// </summary>
        public static string ServerUri = "ws://game-server.example:7272";
        #endregion
        #region 委托定义
        public delegate void OnServerMessageDelegate(string eventName, LitJson.JsonData data);
        #endregion
        #region 回调
        public event OnServerMessageDelegate OnServerMessageEvent;
        public Action DailyCommonRefreshServer;
        public Action DailySignUpRefreshServer;
        #endregion
        #region 响应方法
        /// <summary>
        /// Subscribers get every routed event first; the two daily refresh actions then fire only
        /// for their own event names and only when set.
        /// </summary>
        public void OnServerMessage(string eventName, JsonData data)
        {
            if (OnServerMessageEvent != null)
                OnServerMessageEvent(eventName, data);

            if (eventName == "needRefreshCommonData" && DailyCommonRefreshServer != null)
            {
                DailyCommonRefreshServer();
            }

            if (eventName == "needRefreshSignUp" && DailySignUpRefreshServer != null)
            {
                DailySignUpRefreshServer();
            }
        }
        #endregion
        #region 属性定义
        /// <summary>
        /// Keyed by event name; Send checks it before writing to the socket, so any name listed
        /// here is handed to its handler instead of being sent at once.
        /// </summary>
        public Dictionary<string, CacheDataHandler> CachedDataList= new Dictionary<string, CacheDataHandler>();
        /// <summary>
        /// Empty until Connect runs, and Reconnect returns early while it is still empty.
        /// </summary>
        public string CachedDistrictUri = string.Empty;

        private string waitEventName;
        /// <summary>
        /// Only one awaited reply is tracked; a new waiting send overwrites the name, and a
        /// matching incoming event clears it.
        /// </summary>
        public string WaitEventName
        {
            get
            {
                return this.waitEventName;
            }
            private set
            {
                this.waitEventName = value;
            }
        }

        private bool isWaiting;
        public bool IsWaiting
        {
            get
            {
                return this.isWaiting;
            }
            private set
            {
                this.isWaiting = value;
            }
        }


        private GameObject waitingObj;
        public GameObject WaitingObj
        {
            get
            {
                return this.waitingObj;
            }
            private set
            {
                this.waitingObj = value;
            }
        }

        private WebSocket edWebSocket;
        public WebSocket EDWebSocket
        {
            get
            {
                return this.edWebSocket;
            }
            private set
            {
                this.edWebSocket = value;
            }
        }

        private DateTime currentServerTime;
        public DateTime CurrentServerTime
        {
            get
            {
                return this.currentServerTime;
            }
            private set
            {
                this.currentServerTime = value;
            }
        }

        /// <summary>
        /// Set by Reconnect and cleared by OnReconnectSuccess; while true, every socket error
        /// forces the socket open again.
        /// </summary>
        private bool isReconnecting;
        public bool IsReconnecting
        {
            get
            {
                return this.isReconnecting;
            }
            private set
            {
                this.isReconnecting = value;
            }
        }


        /// <summary>
        /// Count of consecutive failed reconnects, reset to zero on success; the third failure
        /// stops retrying.
        /// </summary>
        public int ReconnectTime;
        /// <summary>
        /// Last waiting request eligible for resend; cleared when a reply with its event name
        /// arrives.
        /// </summary>
        public CachedWaitingRequest CachedRequest;
        /// <summary>
        /// Compared against CurrentServerTime in Update; any incoming message and each heartbeat
        /// answer move it forward.
        /// </summary>
        public DateTime LastHeartBeatTime;
        /// <summary>
        /// Arms the 60-second timeout check; it becomes true only on a heartbeat received after
        /// RefreshTime, and is cleared after the check fires so one silence triggers one Reconnect.
        /// </summary>
        public bool GetHeartBeat;
        public CachedOrder CacheOrder;

        #endregion
        #region 字段定义
        private DateTime gameStartTime;
        private bool startCountTime = false;
        private float timeCount;
        #endregion
        #region 连接，发送，断线

        public void Init()
        {
            // Each call builds a new socket; RefreshData is unsubscribed first so it stays subscribed once.
            this.EDWebSocket = new WebSocket(new Uri(ServerUri));
            this.EDWebSocket.OnOpen += this.OnWebSocketOpen;
            this.EDWebSocket.OnClosed += this.OnWebSocketClosed;
            this.EDWebSocket.OnError += this.OnWebSocketError;
            this.EDWebSocket.OnMessage += this.OnWebSocketMessage;
            this.OnServerMessageEvent -= this.RefreshData;
            this.OnServerMessageEvent += this.RefreshData;
        }

        public void ConnectCurServer()
        {
            // Requires DistrictManager.CurDistrict to be set; OutReconnect checks that before
            // calling here.
            this.Connect(DistrictManager.CurDistrict.DisUrl);
        }

        public void Connect(string serverUri)
        {
            // ServerUri must be set before Init, because Init builds the new socket from it.
            this.CachedDistrictUri = serverUri;
            ServerUri = serverUri;
            this.Init();
            this.EDWebSocket.Open();
            // The indicator stays up until the open callback or a reconnect success hides it.
            this.SetWaitObjState(true);
        }

        public void OutReconnect()
        {
            // Does nothing when the socket is already open or no district is selected.
            if (this.EDWebSocket.IsOpen || DistrictManager.CurDistrict == null)
                return;
            this.ConnectCurServer();
        }

        public void Close()
        {
            this.EDWebSocket.Close();
        }
        #endregion

        #region 初始化Cache数据管理器
        /// <summary>
        /// All handlers share a 5-second interval; CreateCacheEvent skips names already present, so
        /// the repeated "heroTotalAttri" entry and repeated calls on each new connection create
        /// nothing extra.
        /// </summary>
        public void InitializeCachedDataList()
        {
            this.CreateCacheEvent("heroCommonData", 5f);
            this.CreateCacheEvent("heroTotalAttri", 5f);
            this.CreateCacheEvent("guildTaskCommonData", 5f);
            this.CreateCacheEvent("heroGeniusData", 5f);
            this.CreateCacheEvent("heroSkillData", 5f);
            this.CreateCacheEvent("heroEquipData", 5f);
            this.CreateCacheEvent("heroFashionData", 5f);
            this.CreateCacheEvent("heroRefineData", 5f);
            this.CreateCacheEvent("heroItemData", 5f);
            this.CreateCacheEvent("heroAttriData", 5f);
            this.CreateCacheEvent("heroArtifactData", 5f);
            this.CreateCacheEvent("taskData", 5f);
            this.CreateCacheEvent("gameStatisticData", 5f);
            this.CreateCacheEvent("activityData", 5f);
            this.CreateCacheEvent("heroTotalAttri", 5f);
            this.CreateCacheEvent("happySeven", 5f);
            this.CreateCacheEvent("petData", 5f);
            this.CreateCacheEvent("petSlot", 5f);
            this.CreateCacheEvent("saveEquipedJewelData", 5f);
            this.CreateCacheEvent("saveBagJewelData", 5f);
            this.CreateCacheEvent("cheatSuspection", 5f); // 疑似作弊玩家专用事件
        }
        #endregion

        #region WebSocket回调
        void OnWebSocketClosed(WebSocket webSocket, ushort code, string message)
        {
            Debug.LogError("socket closed : " + message);
        }

        /// <summary>
        /// When the inner exception is a socket exception, its error code is logged as well.
        /// </summary>
        void OnWebSocketError(WebSocket webSocket, Exception ex)
        {
            Debug.LogError("some error occured : " + ex.ToString());

            if (ex.InnerException is System.Net.Sockets.SocketException)
            {
                System.Net.Sockets.SocketException socketEx = ex.InnerException as System.Net.Sockets.SocketException;
                Debug.Log("error code = " + socketEx.ErrorCode);
            }

            // While reconnecting, each error immediately forces another open, so retries continue
            // until an open succeeds.
            if (this.IsReconnecting)
            {
                this.EDWebSocket.ForceOpen();
                return;
            }
        }

        void OnWebSocketOpen(WebSocket webSocket)
        {
            // Before the game starts an open is the first connection: it hides the indicator,
            // builds the cache handlers and resends a cached login request, if that is what was
            // held.
            if (!GameManager.IsGameStart)
            {
                this.SetWaitObjState(false);
                this.InitializeCachedDataList();

                if (this.CachedRequest != null && this.CachedRequest.EventName == "login")
                    this.CachedRequest.Resend();
            }
            else
            {
                // During a game an open counts as a successful reconnect, so the session is
                // rebound with a "reConnect" request whose reply RefreshData handles.
                Debug.Log("Reconnect success");
                this.OnReconnectSuccess();
                this.SendRebindRequest();
            }
        }

        void OnWebSocketMessage(WebSocket webSocket, string message)
        {
            // Any message, even one that fails to parse, counts as proof the link is alive for the
            // heartbeat timeout.
            this.LastHeartBeatTime = this.CurrentServerTime;
            var messageJson = JsonMapper.ToObject(message);
            string eventName = string.Empty;
            JsonData data;

            // Messages without both fields are logged raw and dropped without reaching any
            // subscriber.
            try
            {
                eventName = messageJson["eventName"].ToString();
                data = messageJson["data"];
                Debug.Log("recieve event: " + eventName);
            }
            catch (Exception)
            {
                Debug.Log(message);
                return;
            }
        
            switch (eventName)
            {
                case "heartBeat":
                    // Replies with a pong; "heartBeat" has no cache handler, so Send writes it
                    // straight to the socket.
                    this.HeartBeatAnswer();
                    break;
                case "recoveryData":
                    break;
                // Both this case and "loginElsewhere" open a warning popup whose confirm action
                // quits the application.
                case "suspend":
                     Action warnAct = () =>
                    {
                        UnityEngine.Application.Quit();
                    };
                    MMUIManager.Instance.OpenWindow ("WarnMessagePopup", MMUIHelper.Hash(
                        "content", "该账号已封停，如有疑问请联系客服！",
                        "action_confirm", warnAct));
                    break;
                case "loginElsewhere":
                     Action loginElsewhere = () =>
                    {
                        UnityEngine.Application.Quit();
                    };
                    MMUIManager.Instance.OpenWindow ("WarnMessagePopup", MMUIHelper.Hash(
                        "content", "账号在其他设备登录！",
                        "action_confirm", loginElsewhere));
                    break;
                default:
                    // The waiting indicator is hidden only for the exact event that was awaited;
                    // other events leave it up.
                    if (this.IsWaiting && eventName == this.WaitEventName)
                    {
                        this.SetWaitEvent(false, string.Empty);
                    }

                    if (this.CachedRequest != null && this.CachedRequest.EventName == eventName)
                    {
                        this.CachedRequest = null;
                    }

                    this.OnServerMessage(eventName, data);
                    break;
            }
        }
        #endregion


        #region 事件发送
        /// <summary>
        /// Skips the cache handler lookup, so the event is written even when its name has a
        /// handler.
        /// </summary>
        public void SendImmediately(string eventName, JsonData data)
        {
            JsonData messageData = new JsonData();
            messageData["eventName"] = eventName;
            messageData["data"] = data;
            this.EDWebSocket.Send(messageData.ToJson());
        }

        public void Send(string eventName, JsonData data)
        {
            CacheDataHandler handler;

            // Cached events return here without touching the socket; the handler receives the data
            // and is not followed by any direct send.
            if(this.CachedDataList.TryGetValue(eventName,out handler) &&  handler != null)
            {
                handler.CacheData(data);
                return;
            }

            Debug.Log("send event :" + eventName);

            JsonData messageData = new JsonData();
            messageData["eventName"] = eventName;
            messageData["data"] = data;
            this.EDWebSocket.Send(messageData.ToJson());
        }

        public void Send(string eventName, JsonData data, string waitEvent)
        {
            Debug.Log("send event :" + eventName);
 
            // Event names in NoCachedEventList still show the indicator but are not remembered for
            // resend, leaving any earlier cached request in place.
            if(!CachedWaitingRequest.NoCachedEventList.Contains(eventName))
                 this.CachedRequest = new CachedWaitingRequest(eventName, data,waitEvent);

            this.SetWaitEvent(true, waitEvent);

            JsonData messageData = new JsonData();
            messageData["eventName"] = eventName;
            messageData["data"] = data;
            this.EDWebSocket.Send(messageData.ToJson());
       }

        /// <summary>
        /// Puts the string itself as the "data" value and shows the indicator for waitEvent,
        /// without caching the request.
        /// </summary>
        public void SendStringData(string eventName, string data, string waitEvent)
        {
            SetWaitEvent(true, waitEvent);

            JsonData messageData = new JsonData();
            messageData["eventName"] = eventName;
            messageData["data"] = data;
            this.EDWebSocket.Send(messageData.ToJson());
        }

        public void SendStringData(string eventName, string data)
        {
            JsonData messageData = new JsonData();
            messageData["eventName"] = eventName;
            messageData["data"] = data;
            this.EDWebSocket.Send(messageData.ToJson());
        }

        //发送用户行为信息
        public void UserBehavior(string behaviorKey , string behaviorData)
        {
            // Reads User.Me.CurHero, so a current hero must exist; the timestamp is local device
            // time, not CurrentServerTime.
            JsonData data = new JsonData();
            data["uuid"] = User.Me.CurHero.HeroUUID;
            data["userName"] = User.Me.CurHero.UserHeroName;
            data["behaviorKey"] = behaviorKey;
            data["behaviorData"] = behaviorData;
            data["time"] = System.DateTime.Now.ToString();
            // Goes through Send, so it is cached instead of sent if "userBehavior" ever gets a
            // handler.
            Send("userBehavior", data);
        }

        #endregion
        //for debug
        void WriteLine(string eventName, string json)
        {
            // Appends one comma-separated line of event name, JSON and local time to the log file,
            // creating it if absent.
            string line = eventName + "," + json + "," + System.DateTime.Now;

            using (StreamWriter streamWriter = new StreamWriter(@"D:\TimeLog.txt", true))
            {
                streamWriter.WriteLine(line);
            }
        }


        /// <summary>
        /// Both the running clock and its base come from the same timestamp, and the heartbeat
        /// reference is reset to it, so the timeout gap starts at zero.
        /// </summary>
        public void RefreshTime(string timeStamp)
        {
            this.CurrentServerTime = TimeHelper.TimeStampToDateTime(timeStamp);
            this.gameStartTime = TimeHelper.TimeStampToDateTime(timeStamp);
            this.LastHeartBeatTime = this.CurrentServerTime;
            this.startCountTime = true;
            this.timeCount = 0f;
            Debug.Log("curTime = " + this.CurrentServerTime);
        }

        private void Update()
        {
            if (this.startCountTime)
            {
                this.timeCount += Time.deltaTime;
                // Elapsed seconds are truncated and split into a TimeSpan; for example timeCount
                // 3725.6 gives 3725, then hour 1, min 2, sec 5, so the clock reads the base plus
                // 1:02:05.
                int totalSeconds = (int)this.timeCount;
                int hour = totalSeconds / 3600;
                int min = (totalSeconds - hour * 3600) / 60;
                int sec = totalSeconds - hour * 3600 - min * 60;
                this.CurrentServerTime = this.gameStartTime + new TimeSpan(hour, min, sec);

                // Fires once after at least 60 server seconds without a message, and only if a
                // heartbeat had re-armed GetHeartBeat since the last trigger.
                if ((this.CurrentServerTime - this.LastHeartBeatTime).TotalSeconds >= 60.0 && this.GetHeartBeat)
                {
                    this.Reconnect();
                    this.GetHeartBeat = false;
                }
            }
        }

        #region 重连机制与客户端数据刷新

        public void SendRebindRequest()
        {
            JsonData messageData = new JsonData();
            messageData["myUUID"] = User.Me.CurHero.HeroUUID;
            messageData["deviceId"] = AccountManager.Instance.DeviceId;

            // Sent with wait event "reConnect", so the indicator stays up and the request is
            // cached unless the name is in NoCachedEventList.
            this.Send("reConnect", messageData, "reConnect");
            Debug.Log("start to rebind my uuid");
        }
   
        public void OnReconnectFail()
        {
            ++this.ReconnectTime;

            // Counts to three: the first two failures call Reconnect again, and the third hides
            // the indicator and shows a popup whose confirm action quits.
            if (this.ReconnectTime >= 3)
            {
                this.SetWaitObjState(false);
                Action msgAct = () =>
                {
                    UnityEngine.Application.Quit();
                };
                MMUIManager.Instance.OpenWindow("WarnMessagePopup", MMUIHelper.Hash(
                    "content", "服务器无响应,请检查网络连接",
                    "action_confirm", msgAct));
            }
            else
            {
                this.Reconnect();
            }
        }
     
        public  void OnReconnectSuccess()
        {
            this.ReconnectTime = 0;
            this.IsReconnecting = false;
            this.SetWaitObjState(false);
        }

        /// <summary>
        /// The indicator keeps its current wait progress instead of starting over. The socket is
        /// closed and reopened at once, which is skipped when no district was ever connected.
        /// </summary>
        public  void Reconnect()
        {
            Debug.Log("try to reconnect to server");
            this.IsReconnecting = true;
            // isContinue is true here, so the indicator keeps its progress across repeated
            // attempts.
            this.SetWaitObjState(true, true);

            if (this.CachedDistrictUri == string.Empty)
                return;

            this.EDWebSocket.ForceOpen();
        }

        private void HeartBeatAnswer()
        {
            JsonData data = new JsonData();
            data["type"] = "pong";
            // The pong is sent even before the clock is synced; only the timeout bookkeeping below
            // waits for RefreshTime.
            this.Send("heartBeat", data);

            if (!this.startCountTime)
                return;

            this.LastHeartBeatTime = this.CurrentServerTime;
            this.GetHeartBeat = true;
        }

        private void RefreshData(string eventName, JsonData data)
        {
            // Subscribed in Init and reached through OnServerMessage after the waiting state is
            // cleared; it handles replies to both the "isAlive" and "reConnect" requests.
            if (eventName == "isAlive" || eventName == "reConnect")
            {
                // A successful rebind asks for a refresh with the hero UUID and local version
                // code, keeping the indicator up until the "refresh" reply.
                var isSuccess = (bool)data["isSuccess"];

                if (isSuccess)
                {
                    Debug.Log("Send refresh request");
                    var messageData = new JsonData();
                    messageData["myUUID"] = User.Me.CurHero.HeroUUID;
                    messageData["versionCode"] = GameManager.LocalVersionCode;
                    Send("refresh", messageData, "refresh");

                }
                else
                {
                    int errorCode = (int)data["errorCode"];

                    // Only error code 2 is handled, by a popup whose confirm action quits; other
                    // codes are ignored.
                    if (errorCode == 2)
                    {
                        Action loginOtherPlace = () =>
                        {
                            UnityEngine.Application.Quit();
                        };
                        MMUIManager.Instance.OpenWindow ("WarnMessagePopup", MMUIHelper.Hash(
                            "content", "当前角色已在其他客户端登录！",
                            "action_confirm", loginOtherPlace));
                        return;
                    }
                }
            }
        }

        #endregion
        #region CacheDataHandler
        void CreateCacheEvent(string eventName, float invokeTime)
        {
            if (!this.CachedDataList.ContainsKey(eventName))
            {
                // Each handler lives on its own new GameObject named after the event, and stays
                // registered under that name afterward.
                GameObject cachedDataHandlerObj = new GameObject(eventName + "_DataCache");
                CacheDataHandler handler = cachedDataHandlerObj.AddComponent<CacheDataHandler>();
                handler.Init(eventName, invokeTime);
                this.CachedDataList.Add(eventName, handler);
            }
        }
        #endregion

        private void SetWaitEvent(bool isShow, string waitEvent)
        {
            // Showing resets the indicator's progress rather than continuing it; hiding also
            // clears the awaited event name.
            if (isShow)
            {
                this.IsWaiting = true;
                this.WaitEventName = waitEvent;
                this.SetWaitObjState(true);
            }
            else
            {
                this.IsWaiting = false;
                this.WaitEventName = string.Empty;
                this.SetWaitObjState(false);
            }
        }

        private void SetWaitObjState(bool isShow)
        {
            SetWaitObjState(isShow, false);
        }

        private void SetWaitObjState(bool isShow, bool isContinue)
        {
            // The indicator is built once from the prefab under the scene object "UIRoot", which
            // must exist; hiding also creates it when it does not exist yet.
            if (this.WaitingObj == null)
            {
                this.WaitingObj = UnityEngine.Object.Instantiate(Resources.Load("NewResource/Prefab/Common/WaitingObj")) as GameObject;
                Transform uiRoot = GameObject.Find("UIRoot").transform;
                this.WaitingObj.transform.SetParent(uiRoot);
                this.WaitingObj.transform.localScale = Vector3.one;
                // The negative local z places the indicator in front of other children of UIRoot.
                this.WaitingObj.transform.localPosition = new Vector3(0f, 0f, -2000.0f);
                this.WaitingObj.transform.localRotation = Quaternion.identity;
            }

            if (isShow)
            {
                this.WaitingObj.SetActive(true);

                // ContinueWaiting keeps the indicator's current progress, while Reset starts it
                // over; only Reconnect passes true.
                if (isContinue)
                {
                    this.WaitingObj.GetComponent<WaitingController>().ContinueWaiting();
                }
                else
                {
                    this.WaitingObj.GetComponent<WaitingController>().Reset();
                }

               
            }
            else
            {
                this.WaitingObj.SetActive(false);
            }

           
        }
    }

}
