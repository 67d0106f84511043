/*
 * Turns one pet-store row into a sellable entry. The constructor resolves the reward object once.
 * SoldThisItem wraps that object in a CommonRewardData, grants it, records the purchase and shows
 * a popup. Equipment is the exception: it is resolved at each sale rather than up front.
 */
using System;
using System.Collections.Generic;
using IxdeZo;
using IxdeZo.Data;

public class PetStoreItemInfo : StoreItemInfo
{
    public PetStoreItemInfo(PetStoreData data)
    {
        ID = data.ID;
        Price = data.Price;
        ThisUsedItemType = UsedItemType.PetCoin;
        // An unknown RewardType name makes Enum.Parse throw, and the entry is never built.
        RewardType = (CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType);
        Value = data.Value;
        switch (RewardType)
        {
            case CommonRewardType.Equip:
                // The equipment is made when sold (SoldThisItem).
                break;
            case CommonRewardType.GeniusFrag:
                // Genius lookups use RewardID minus one, so RewardID 3 reads element 2. Items,
                // fashion and pets use RewardID as it is.
                Genius = Singleton<GeniusManager>.Instance.AllGeniusList[data.RewardID - 1];
                break;
            case CommonRewardType.Item:
                Item = Singleton<ItemManager>.Instance.AllItemDic[data.RewardID];
                break;
            case CommonRewardType.Fashion:
                Dress = Singleton<FashionManager>.Instance.GetFashionById(data.RewardID).GetCopy();
                break;
            case CommonRewardType.PetFrag:
            // Pets and pet fragments both resolve the same pet object; they differ only when sold.
            case CommonRewardType.Pet:
                Pet = Singleton<PetManager>.Instance.AllPetList[data.RewardID].GetCopy();
                break;
        }
    }

    public override void SoldThisItem()
    {
        // Holds only this sale's reward, so the popup shows it alone.
        List<CommonRewardData> HasGetRewardList = new List<CommonRewardData>();
        switch (RewardType)
        {
            case CommonRewardType.Equip:
                // A new piece for the hero's level each sale; Value is its EquipColor.
                Equip = Singleton<EquipManager>.Instance.CreateEquipMatchCurHero(User.Me.CurHero.CurLevel, (EquipColor)(int)Value);
                TheItemReward = new CommonRewardData(CommonRewardType.Equip, Equip);
                break;
            case CommonRewardType.GeniusFrag:
                // GeniusFrag, Item and PetFrag use Value as the amount, a Pet is always a single
                // one, and Fashion and Equip pass no amount.
                TheItemReward = new CommonRewardData(CommonRewardType.GeniusFrag, Genius, Value);
                break;
            case CommonRewardType.Item:
                TheItemReward = new CommonRewardData(CommonRewardType.Item, Item, Value);
                break;
            case CommonRewardType.Fashion:
                TheItemReward = new CommonRewardData(CommonRewardType.Fashion, Dress);
                break;
            case CommonRewardType.Pet:
                TheItemReward = new CommonRewardData(CommonRewardType.Pet, Pet,1);
                break;
            case CommonRewardType.PetFrag:
                TheItemReward = new CommonRewardData(CommonRewardType.PetFrag, Pet, Value);
                break;
        }

        RewardHelper.GetReward(TheItemReward, RewardSourceType.Store);
        ServerManager.Instance.UserBehavior("宠物商店购买", ("购买了" + TheItemReward.ToString()));
        HasGetRewardList.Add(TheItemReward);
        // The reward has already been granted at this point; the popup is skipped only when the
        // new equipment or fashion is flagged IsNew.
        if (RewardType == CommonRewardType.Equip && Equip.IsNew)
        {
            return;
        }
        if (RewardType == CommonRewardType.Fashion && Dress.IsNew)
        {
            return;
        }
        RewardHelper.ShowCommonRewardPopup(HasGetRewardList);

    }
}
