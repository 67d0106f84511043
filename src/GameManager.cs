/*
 * Drives start-up in a fixed order. It reads the main server address from the Settings resource,
 * loads the data tables, initialises every manager and starts Lua. It then builds the UI root and
 * popup handling, connects to the server and logs in through the SDK. Later calls move the game
 * through hero selection, main-scene loading, quitting and logging out, and the static IsGameStart
 * flag decides whether a save is forced on quit. It can also rebuild a pending payment order from
 * PlayerPrefs and send it again.
 */
using System;
using System.Collections;
using FensaVel.UI;
using IxdeZo;
using IxdeZo.Data;
using IxdeZo.Lua;
using IxdeZo.Stage;
using LitJson;
using MMGame.Guider;
using UnityEngine;

/// <summary>
/// 游戏入口：加载配置表，创建并初始化各管理器，启动 Lua，SDK 登录后连接当前区的服务器并发送登录请求。
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>客户端版本号，登录、创建角色和选角时发给服务器。</summary>
    public static int LocalVersionCode = 1;

    /// <summary>进入主场景（选择角色之后）为 true。</summary>
    public static bool IsGameStart;

    protected override void OnInit()
    {
        base.OnInit();
        Debug.Log("GameManager init");
    }

    private void Start()
    {
        Debug.Log("GameManager start");
        // 服务器地址来自设置文件，指向本机
        var settings = JsonMapper.ToObject(Resources.Load<TextAsset>("Settings").text);
        // Must be set before ConnectCurServer at the end of Start, which connects using it.
        ServerManager.MainServerUri = settings["MainServerUri"].ToString();

        // 配置表
        MonoSingleton<LocalData>.Instance.ToString();
        // The LocalData line above only forces LocalData to be created, so the tables exist before
        // each manager reads them here.
        InitManagers();

        // Lua
        LuaBehavManager.Instance.RunLua();

        // 界面根节点要在连接之前建好，等待图标挂在它下面；弹窗管理器处理点击遮罩和返回键
        MMUIManager.Instance.ToString();
        PopupManager.Instance.Init();
        ServerManager.Instance.ConnectCurServer();
        Login();
    }

    /// <summary>SDK 登录，然后向服务器登录；连接打开时 ServerManager 会重发登录请求。</summary>
    private void Login()
    {
        // The account login is sent only from the SDK callback, with the user name the SDK hands
        // back.
        MMSDKBrige.Instance.Login(userName => AccountManager.Instance.Login(userName));
    }

    /// <summary>各管理器读配置表并注册事件监听。</summary>
    private void InitManagers()
    {
        // Managers are set up in list order, and each one is finished (tables, then listeners)
        // before the next starts. A manager that reads another during its init has to come after
        // it.
        Init<CommonData>();
        Init<MessageManager>();
        Init<AccountManager>();
        Init<ServerDataManager>();
        Init<LocalDataManager>();
        Init<SkillManager>();
        Init<ItemManager>();
        Init<EquipManager>();
        Init<EquipRefineManager>();
        Init<FightPowerAccountManager>();
        Init<DamageAccount>();
        Init<MonsterSkillManager>();
        Init<BonusManager>();
        Init<DungeonManager>();
        Init<ArtifactManager>();
        Init<FashionManager>();
        Init<JewelManager>();
        Init<GeniusManager>();
        Init<EDTaskManager>();
        Init<StoreManager>();
        Init<EDActivityManager>();
        Init<MonthCardManager>();
        Init<DressStoreManager>();
        Init<GeniusStoreManager>();
        Init<SecretStageManager>();
        Init<GameStatisticsData>();
        Init<PrivilegeManager>();
        Init<DailyDataManager>();
        Init<MagicCardManager>();
        Init<PvpManager>();
        Init<UpgradeManager>();
        Init<GameSetting>();
        Init<SignUpManager>();
        Init<GuiderManager>();
        Init<StageManager>();
        Init<StageStateManager>();
        Init<StageShell>();
        Init<TurnPlateManager>();
        Init<PetManager>();
        Init<PetDrawingManager>();
        Init<PetDropManager>();
        Init<PetStoreManager>();
        Init<PetActivityManager>();
        Init<MonsterManager>();
        Init<EDStageChestManager>();
        Init<PurchaseManager>();
        Init<PurchaseGoldManager>();
        Init<PurchaseActivityManager>();
        Init<TimeLimitedGiftManager>();
        Init<HappySevenDayManager>();
        Init<DevelopFundManager>();
        Init<EDTotalRankManager>();
        Init<GuildTaskManager>();
        Init<GuildDataManager>();
        Init<GuildStoreManager>();
        Init<OffLineRewardManager>();
        Init<OfflineBonusManager>();
        Init<MailBoxManager>();
        Init<SDKPayMentManager>();
        Init<AnnouncementManager>();
        Init<NewLogicManager>();
        Init<LuaDataManager>();
        Init<ChatRoomDataManager>();
    }

    private static void Init<T>() where T : Singleton<T>, new()
    {
        // Table data is loaded before listeners are registered, so no event reaches a manager
        // whose data is not ready.
        Singleton<T>.Instance.InitLocalData();
        Singleton<T>.Instance.InitEventListener();
    }

    /// <summary>登录成功：进入选角界面。</summary>
    public void StartGame()
    {
        // Opened as a normal window; LoadMainScene closes it again.
        MMUIManager.Instance.OpenWindow("SelectHeroWindow");
    }

    /// <summary>
    /// 载入主场景（在 LoadingPopup 之后），载入完成后关闭开始场景的界面并回调。
    /// 进入主场景后开始定时存档，并刷新各系统的派生数据。
    /// </summary>
    public void StartLoadMainScene(Action onLoaded)
    {
        StartCoroutine(LoadMainScene(onLoaded));
    }

    private IEnumerator LoadMainScene(Action onLoaded)
    {
        // Waits one frame before switching state, so the caller's frame finishes first.
        yield return null;
        // Set before saving is enabled, so OnApplicationQuit forces a save only once a hero has
        // entered the main scene.
        IsGameStart = true;
        LocalCacheDataManager.Instance.EnableCacheSaving();
        LocalDataManager.Instance.Refresh();
        // CloseWindow returns early for a window that is not open, so these two calls do nothing
        // if either window was never shown.
        MMUIManager.Instance.CloseWindow("SelectHeroWindow");
        MMUIManager.Instance.CloseWindow("LoadingPopup");
        // The callback runs last, after both start-scene windows are closed.
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    /// <summary>结束游戏时强制存档，定时存档间隔内的改动也不丢。</summary>
    private void OnApplicationQuit()
    {
        if (IsGameStart)
        {
            LocalCacheDataManager.Instance.SaveImmediately();
        }
    }

    /// <summary>登出角色后重新开始：重置数据和界面，回到登录。</summary>
    public void ReloadGame()
    {
        // Cleared so that quitting before the next hero enters the main scene forces no save.
        IsGameStart = false;
        LocalDataManager.Instance.ResetData();
        Login();
    }

    /// <summary>重发本角色缓存的未确认订单（CachedOrder 存在 PlayerPrefs 的 HeroUUID_CachedOrder）。</summary>
    public void TryResendCachedOrder()
    {
        // The key is per hero; for example, hero "abc" reads "abc_CachedOrder". With no such
        // entry, there is nothing to resend.
        string key = User.Me.CurHero.HeroUUID + "_CachedOrder";
        if (!PlayerPrefs.HasKey(key))
        {
            return;
        }
        JsonData order = JsonMapper.ToObject(PlayerPrefs.GetString(key));
        var cachedOrder = new CachedOrder(order["UserId"].ToString(), order["CpOrderId"].ToString(), order["HeroUUId"].ToString());
        // The order type is stored as a number and cast back to the enum.
        cachedOrder.CurOrderType = (CachedOrder.OrderType)(int)order["CurOrderType"];
        // A JSON null is kept as a null field instead of being turned into text.
        cachedOrder.ProductId = order["ProductId"] == null ? null : order["ProductId"].ToString();
        cachedOrder.Receipt = order["Receipt"] == null ? null : order["Receipt"].ToString();
        // ServerManager holds this as its current cached order before the resend goes out.
        ServerManager.Instance.CacheOrder = cachedOrder;
        cachedOrder.Send();
    }
}
