/*
 * Opens two shared popup windows by name, passing a Hashtable of arguments. It also builds the
 * purchase-count prompts from a fixed name for each PurchaseTimesType.
 */
using System;
using System.Collections.Generic;
using FensaVel.UI;

/// <summary>
/// 常用提示窗口：短提示（ShortPopUpWindow）和确认框（NormalMessagePopup）。
/// </summary>
public static class MessageHelper
{
    /// <summary>
    /// Lookups use the indexer, so a PurchaseTimesType without an entry here throws
    /// KeyNotFoundException in both purchase messages.
    /// </summary>
    private static readonly Dictionary<PurchaseTimesType, string> timesNames = new Dictionary<PurchaseTimesType, string>
    {
        { PurchaseTimesType.Dungeon, "地牢挑战" }, { PurchaseTimesType.Stage, "扫荡" }, { PurchaseTimesType.Pvp, "竞技场挑战" },
        { PurchaseTimesType.PurchaseGold, "购买金币" }, { PurchaseTimesType.BlackStore, "黑店刷新" }, { PurchaseTimesType.GuildStore, "公会商店刷新" },
        { PurchaseTimesType.FastFight, "快速战斗" }, { PurchaseTimesType.Build, "打造装备刷新" }, { PurchaseTimesType.PetDrawing, "宠物刷新" },
    };

    /// <summary>
    /// 每条文字一行显示。
    /// </summary>
    public static void ShowShortMessage(params string[] messages)
    {
        // The params array is copied into a List under "MessageList". Calling with no arguments
        // opens the window with an empty list.
        MMUIManager.Instance.OpenWindow("ShortPopUpWindow", MMUIHelper.Hash("MessageList", new List<string>(messages)));
    }

    /// <summary>
    /// 确认框，点确定执行 action。
    /// </summary>
    public static void ShowNormalMessage(string content, Action action)
    {
        MMUIManager.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash("content", content, "action_yes", action));
    }

    /// <summary>
    /// 询问是否花钻石购买一次次数；times 为这是今天第几次购买。
    /// </summary>
    public static void ShowPurchaseTimesMessage(PurchaseTimesType type, int times, int leftTimes, int price, Action onConfirm)
    {
        // Example: price 50, Dungeon, times 3 and leftTimes 2 give
        // 是否花费50钻石购买1次地牢挑战？（今日第3次，还可购买2次）.
        string content = string.Format("是否花费{0}钻石购买1次{1}？（今日第{2}次，还可购买{3}次）", price, timesNames[type], times, leftTimes);
        ShowNormalMessage(content, onConfirm);
    }

    public static void ShowTimesUsedUpMessage(PurchaseTimesType type)
    {
        ShowShortMessage(timesNames[type] + "今日次数已用完！");
    }
}
