/*
 * Turns one guild store configuration row into a purchasable entry and grants its reward when
 * bought. The constructor parses the reward type and resolves the reward object from the matching
 * manager. Equipment is the exception: it is only created at purchase time, from the current
 * hero's level. SoldThisItem grants the reward, counts the purchase and may show a popup, while
 * GetSaveData and RefreshData carry the purchase count to and from saved data.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using IxdeZo.Data;

public class GuildStoreItemInfo : StoreItemInfo
{
    public ObscuredInt PurchaseTimes;
    public GuildStoreItemInfo(GuildStoreData data)
    {
        ID = data.ID;
        Price = data.Price;
        ThisUsedItemType = UsedItemType.PetCoin;
        // Enum.Parse throws an ArgumentException when the configured string names no
        // CommonRewardType member, so a bad row fails construction.
        RewardType = (CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType);
        Value = data.Value;
        MaxPurchaseTimes = data.MaxPurchaseTimes;

        switch (RewardType)
        {
            case CommonRewardType.Equip:
                break;
            case CommonRewardType.GeniusFrag:
                // Genius fragment IDs are looked up one-based in the list (RewardID 1 is element
                // 0), whereas items use the ID as a dictionary key and pets use it as a direct
                // list index.
                Genius = Singleton<GeniusManager>.Instance.AllGeniusList[data.RewardID - 1];
                break;
            case CommonRewardType.Item:
                Item = Singleton<ItemManager>.Instance.AllItemDic[data.RewardID];
                break;
            case CommonRewardType.Fashion:
                Dress = Singleton<FashionManager>.Instance.GetFashionById(data.RewardID).GetCopy();
                break;
            case CommonRewardType.PetFrag:
            case CommonRewardType.Pet:
                // Pet and PetFrag share this lookup and differ only in the quantity granted at
                // purchase.
                Pet = Singleton<PetManager>.Instance.AllPetList[data.RewardID].GetCopy();
                break;
        }
    }

    public ObscuredInt MaxPurchaseTimes { get; private set; }

    public override ObscuredBool IsSoldOut
    {
        // With MaxPurchaseTimes 3, the item reads as sold out once PurchaseTimes reaches 3, after
        // the third purchase.
        get { return PurchaseTimes >= MaxPurchaseTimes; }
    }

    public override void SoldThisItem()
    {
        List<CommonRewardData> listCd = new List<CommonRewardData>();
        switch (RewardType)
        {
            //装备
            case CommonRewardType.Equip:
                // For this reward type, Value doubles as the equipment colour, cast through int to
                // EquipColor.
                Equip = Singleton<EquipManager>.Instance.CreateEquipMatchCurHero(User.Me.CurHero.CurLevel, (EquipColor)(int)Value);
                TheItemReward = new CommonRewardData(CommonRewardType.Equip, Equip);
                break;
            //天赋
            case CommonRewardType.GeniusFrag:
                TheItemReward = new CommonRewardData(CommonRewardType.GeniusFrag, Genius, Value);
                break;
            case CommonRewardType.Item:
                TheItemReward = new CommonRewardData(CommonRewardType.Item,Item,Value);
                break;
            case CommonRewardType.Fashion:
                TheItemReward = new CommonRewardData(CommonRewardType.Fashion, Dress);
                break;
            case CommonRewardType.Pet:
                TheItemReward = new CommonRewardData(CommonRewardType.Pet, Pet, 1);
                break;
            case CommonRewardType.PetFrag:
                TheItemReward = new CommonRewardData(CommonRewardType.PetFrag, Pet, Value);
                break;
        }

        //点击就获得道具
        RewardHelper.GetReward(TheItemReward, RewardSourceType.Store);

        // The purchase is counted after the reward is granted, so IsSoldOut includes this purchase
        // from here on.
        PurchaseTimes++;

        listCd.Add(TheItemReward);
        //能点购买就说明道具足够,不如装备和时装道具
        if (RewardType == CommonRewardType.Equip && Equip.IsNew)
        {
        }
        else if (RewardType == CommonRewardType.Fashion && Dress.IsNew)
        {
        }
        else
        {

            // New equipment or a new outfit skips the common popup, because their branches above
            // are empty.
            RewardHelper.ShowCommonRewardPopup(listCd);
        }

      

    }

    /// <summary>
    /// 获取当前道具的存储数据
    /// </summary>
    /// <returns></returns>
    public GuildStoreSaveData GetSaveData()
    {
        return new GuildStoreSaveData()
        {
            ID = ID,
            CurrentPurchaseTimes = PurchaseTimes
        };
    }

    /// <summary>
    /// 通过存储数据刷新
    /// </summary>
    /// <param name="data"></param>
    public void RefreshData(GuildStoreSaveData data)
    {
        PurchaseTimes = data.CurrentPurchaseTimes;
    }
}
