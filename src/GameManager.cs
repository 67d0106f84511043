using UnityEngine;

/// <summary>
/// 游戏入口：加载配置表，创建并初始化各管理器，启动 Lua，登录并连接服务器。
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>进入游戏（选择角色之后）为 true。</summary>
    public static bool IsGameStart;

    protected override void OnInit()
    {
        base.OnInit();
        Debug.Log("GameManager init");
    }

    private void Start()
    {
        Debug.Log("GameManager start");
    }
}
