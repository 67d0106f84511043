/*
 * Builds, grants, charges, logs and shows rewards for the hero in play, User.Me.CurHero. Granting
 * sends each reward by its type to the hero or to a singleton manager, which saves its own data,
 * and the list overload grants in list order. Charging checks the diamond or pet-coin balance
 * before it deducts. When the balance is short it shows a message instead, and after a charge it
 * reports the spend to the server. Logging joins rewards into one behaviour line, and the popup
 * helpers pass reward lists to the UI manager as keyed arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using FensaVel.UI;
using IxdeZo;
using IxdeZo.Data;

/// <summary>
/// 奖励的生成、发放、扣费、记录和展示。
/// </summary>
public static class RewardHelper
{
    /// <summary>宠物币是 22 号道具。</summary>
    private const int PetCoinItemId = 22;

    public static CommonRewardData GetCommonReward(CommonRewardType type, int id, int num)
    {
        return new CommonRewardData(type, id, num);
    }

    /// <summary>
    /// 天赋商店的普通抽奖：按权重随机一个天赋的碎片，银币抽 1 个，金币抽 3 个。
    /// </summary>
    public static CommonRewardData GetARandomReward(RandomType type)
    {
        // Only SilverOnce gives 1 fragment; every other RandomType gives 3.
        int num = type == RandomType.SilverOnce ? 1 : 3;
        return new CommonRewardData(CommonRewardType.GeniusFrag, Singleton<GeniusManager>.Instance.GetRandomGenius(), num);
    }

    public static void GetReward(List<CommonRewardData> rewardList, RewardSourceType source)
    {
        // Grants each reward in list order, so an empty list grants nothing.
        rewardList.ForEach(reward => GetReward(reward, source));
    }

    /// <summary>
    /// 把奖励加给当前英雄，每种奖励走英雄或对应管理器自己的获得方法（它们各自保存）。
    /// 已拥有的天赋和宠物改为发放它们的碎片。source 只标明奖励的来源。
    /// </summary>
    public static void GetReward(CommonRewardData reward, RewardSourceType source)
    {
        // Every branch reads the hero currently selected on User.Me. A RewardType with no case
        // below does nothing, because the switch has no default.
        HeroInfo hero = User.Me.CurHero;
        int num = reward.RewardNum;
        switch (reward.RewardType)
        {
            case CommonRewardType.Gold:
                hero.Gold = hero.Gold + num;
                break;
            case CommonRewardType.Diamond:
                hero.Diamond = hero.Diamond + num;
                break;
            case CommonRewardType.Honour:
                hero.CurrentHonour = hero.CurrentHonour + num;
                // Honour raises both the spendable amount and the lifetime total by the same num.
                hero.TotalHonour = hero.TotalHonour + num;
                break;
            case CommonRewardType.Item:
                hero.AddNewItem(reward.Item, num);
                break;
            case CommonRewardType.Equip:
                hero.AddNewEquipToBag(reward.Equip);
                break;
            case CommonRewardType.Fashion:
                hero.AddNewFashionToBag(reward.Fashion);
                break;
            case CommonRewardType.Genius:
                // ContainsGenius picks the branch. num is used only for a talent the hero already
                // owns, and a new talent ignores it.
                if (hero.ContainsGenius(reward.Genius))
                {
                    hero.GainGeniusFrag(reward.RewardID, num);
                }
                else
                {
                    // GainNewGenius unlocks the talent with its fragments, so a won talent brings them.
                    hero.GainGeniusFrag(reward.RewardID, reward.Genius.unlockNextLevelHonour);
                    hero.GainNewGenius(reward.Genius);
                    // Saving comes after the unlock, so the saved talent list includes the new
                    // talent.
                    hero.SaveGeniusData();
                }
                break;
            case CommonRewardType.GeniusFrag:
                hero.GainGeniusFrag(reward.RewardID, num);
                break;
            case CommonRewardType.Jewel:
                JewelManager jewelManager = Singleton<JewelManager>.Instance;
                ObscuredInt count;
                // An absent jewel gets a new bag entry, and a present one has num added to its
                // stored count; the ObscuredInt converts to int for the sum and back on store.
                jewelManager.JewelsBag.TryGetValue(reward.RewardID, out count);
                jewelManager.JewelsBag[reward.RewardID] = count + num;
                jewelManager.SaveBagJewel();
                break;
            case CommonRewardType.Pet:
                // 商店和奖励里的宠物可能是副本，获得的是宠物管理器里的那只
                PetInfo pet = Singleton<PetManager>.Instance.AllPetList[reward.RewardID];
                // A star below 1 marks a pet not yet owned. Its first copy sets star and level to
                // 1, saves, and raises the GeneratePet data event.
                if (pet.CurrentStar < 1)
                {
                    pet.CurrentStar = 1;
                    pet.CurrentLevel = 1;
                    Singleton<PetManager>.Instance.SavePetData();
                    Singleton<MessageManager>.Instance.CastEvent("Data", null, pet, "GeneratePet");
                }
                else
                {
                    // An owned pet turns into num times GetStarUpNum(pet, 1) fragments, with that
                    // factor raised to at least 1. For example, num 2 with a star-up count of 30
                    // gives 60 fragments, and a count of 0 gives 2.
                    AddPetFrag(reward.RewardID, num * Math.Max(Singleton<PetManager>.Instance.GetStarUpNum(pet, 1), 1));
                }
                break;
            case CommonRewardType.PetFrag:
                AddPetFrag(reward.RewardID, num);
                break;
        }
    }

    /// <summary>
    /// Reads the current count through GetPetFragNum, writes the sum back into PetFragList and
    /// saves the fragment data on every call.
    /// </summary>
    private static void AddPetFrag(int petId, int num)
    {
        PetManager petManager = Singleton<PetManager>.Instance;
        petManager.PetFragList[petId] = petManager.GetPetFragNum(petId) + num;
        petManager.SavePetFragData();
    }

    /// <summary>
    /// 够付时扣掉 cost 并记录消费，返回 true；不够时提示，返回 false。宠物币是 22 号道具。
    /// </summary>
    public static bool IsCostAvailable(UsedItemType type, int cost, string reason, ChuJianDataLog.ConsumeChangeType consumeType)
    {
        HeroInfo hero = User.Me.CurHero;
        // Only Diamond is checked against hero.Diamond; every other UsedItemType pays in pet
        // coins.
        if (type == UsedItemType.Diamond)
        {
            if (hero.Diamond < cost)
            {
                // Nothing is charged here; the dialog's confirm callback opens the purchase
                // window.
                MessageHelper.ShowNormalMessage("钻石不足，是否前往充值？", () => Singleton<MMUIManager>.Instance.OpenWindow("EDPurchasePopup"));
                return false;
            }
            // The deduction comes before the log call, so the logged balance is the one after
            // payment; a cost of 50 from 120 logs 70.
            hero.Diamond = hero.Diamond - cost;
            ChuJianDataLog.LogConsumeMoney(ChuJianDataLog.MoneyType.Diamond, cost, hero.Diamond, consumeType, "0");
        }
        else
        {
            ItemInfo petCoin = Singleton<ItemManager>.Instance.AllItemDic[PetCoinItemId];
            // A balance equal to cost is enough, because only a strictly smaller balance fails.
            // The count is looked up by the ItemInfo that ItemManager holds for id 22.
            if (hero.ItemInfoList[petCoin] < cost)
            {
                MessageHelper.ShowShortMessage("宠物币不足！");
                return false;
            }
            // Pet-coin spending skips LogConsumeMoney and reaches only the behaviour log below.
            hero.RemoveItem(petCoin, cost);
        }
        // Reached only after a successful charge. It records, for example, "消耗Diamond:50" under
        // reason, using the enum name of type.
        ServerManager.Instance.UserBehavior(reason, "消耗" + type + ":" + cost);
        return true;
    }

    /// <summary>
    /// 记录一次奖励发放（原因、来源类型和奖励内容），上报到服务器的用户行为日志。
    /// </summary>
    public static void RewardFigureOut(string reason, List<CommonRewardData> rewardList, ChuJianDataLog.ChangeType changeType)
    {
        // The line starts with the change type's name, then each reward's ToString after a comma;
        // an empty list logs only the type.
        StringBuilder builder = new StringBuilder(changeType.ToString());
        rewardList.ForEach(reward => builder.Append(",").Append(reward));
        ServerManager.Instance.UserBehavior(reason, builder.ToString());
    }

    public static void RewardFigureOut(string reason, ChuJianDataLog.ChangeType changeType, params CommonRewardData[] rewards)
    {
        // Copies the params array into a list for the list overload; note the two overloads take
        // their arguments in a different order.
        RewardFigureOut(reason, new List<CommonRewardData>(rewards), changeType);
    }

    /// <summary>
    /// 奖励展示窗口（排队弹出），offsetX/offsetY 交给窗口定位。
    /// </summary>
    public static void ShowCommonRewardPopup(IList<CommonRewardData> rewardList, float offsetX = 0f, float offsetY = 0f)
    {
        // The list is copied, so changes to the caller's list after this call don't reach the
        // queued popup.
        Singleton<MMUIManager>.Instance.EnqueueNewPopup("CommonRewardPopup", MMUIHelper.Hash("RewardList", new List<CommonRewardData>(rewardList), "OffsetX", offsetX, "OffsetY", offsetY));
    }

    public static void ShowCommonRewardPopup(CommonRewardData reward)
    {
        // Wraps the single reward in an array and keeps both offsets at zero.
        ShowCommonRewardPopup(new CommonRewardData[] { reward });
    }

    /// <summary>
    /// 查看一个奖励的说明（不发放）。
    /// </summary>
    public static void ShowCommonRewardTips(CommonRewardData reward)
    {
        // Opens the window at once, unlike the reward popups, which are queued.
        Singleton<MMUIManager>.Instance.OpenWindow("CommonRewardTips", MMUIHelper.Hash("Reward", reward));
    }

    /// <summary>
    /// 抽奖结果窗口；"再来一次" 调用 again。
    /// </summary>
    public static void ShowPetDrawingPopUp(List<CommonRewardData> rewardList, Action again, string source)
    {
        // Unlike ShowCommonRewardPopup, this passes the caller's list itself rather than a copy.
        Singleton<MMUIManager>.Instance.EnqueueNewPopup("PetDrawingPopUp", MMUIHelper.Hash("RewardList", rewardList, "action_again", again, "Source", source));
    }
}
