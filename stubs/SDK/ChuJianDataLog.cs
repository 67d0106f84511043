// Stand-in for the publisher's data-log SDK (ChuJianDataLog): role, login/logoff, spending, item use
// and recharge logs. It records them.
using System;

public static class ChuJianDataLog
{
    public enum MoneyType
    {
        Diamond,
    }

    public enum ItemConsumeType
    {
        Default,
    }

    /// <summary>Why a reward was given.</summary>
    public enum ChangeType
    {
        MailReceive,
        FinishActivity,
        HappySevenReward,
        TimeLimitedGift,
        DailySign,
        PetDrawingOnce,
        PetDrawingTence,
        OpenPetEgg,
        OpenPetGift,
    }

    /// <summary>What money was spent on.</summary>
    public enum ConsumeChangeType
    {
        Other,
        ChangeName,
        EnlargeBag,
        TimeLimitedGift,
        PurchaseDevelopFund,
        PurchaseGoldOnce,
        PurchaseGoldFifth,
        PurchaseDailyDungeon,
        PurchaseDailyRush,
        PurchaseDailyPvp,
        BlackStoreRefresh,
        GuildStoreRefresh,
        FastFight,
        RefreshMake,
        PetActivityOnce,
        PetActivityTence,
    }

    public static void LogRoles() { SDKRecorder.Record("ChuJianDataLog.LogRoles"); }

    public static void LogLoginOff(int type, int isNewRole) { SDKRecorder.Record("ChuJianDataLog.LogLoginOff", type, isNewRole); }

    public static void LogConsumeMoney(MoneyType money, int amount, int balance, ConsumeChangeType reason, string extra)
    {
        SDKRecorder.Record("ChuJianDataLog.LogConsumeMoney", money, amount, balance, reason, extra);
    }

    public static void LogItemConsume(int itemId, string itemName, int num, int left, ItemConsumeType reason)
    {
        SDKRecorder.Record("ChuJianDataLog.LogItemConsume", itemId, itemName, num, left, reason);
    }

    public static void LogRecharge(string productId, int firstFlag, int price, int diamonds, DateTime time, string productName, string orderId, string sdkOrderId)
    {
        SDKRecorder.Record("ChuJianDataLog.LogRecharge", productId, firstFlag, price, diamonds, time.ToString("yyyy-MM-dd HH:mm:ss"), productName, orderId, sdkOrderId);
    }
}
