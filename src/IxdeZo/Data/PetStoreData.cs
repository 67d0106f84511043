/*
 * Turns pet-store configuration rows into PetStoreItemInfo entries keyed by row ID, and handles a
 * purchase paid in PetCoin by granting the item and notifying listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using IxdeZo.Data;
using XLua;

namespace IxdeZo.Data
{
    /// <summary>
    /// One pet-store configuration row. RewardType must name a CommonRewardType member.
    /// </summary>
    [Serializable]
    public class PetStoreData
    {
        public int ID;
        public string RewardType;
        public int RewardID;
        public int Value;
        public int Price;
    }

    [LuaCallCSharp(GenFlag.No)]
    [Hotfix(HotfixFlag.Stateless)]
    public class PetStoreManager : Singleton<PetStoreManager>
    {
        public Dictionary<int, PetStoreItemInfo> PetStoreItemList;
        public PetStoreManager()
        {
            PetStoreItemList = new Dictionary<int, PetStoreItemInfo>();
        }

        public override void InitLocalData()
        {
            LocalData.Instance.PetStoreDataList.ForEach(
                (t) =>
                {
                    // Dictionary.Add throws on a duplicate ID, and the dictionary is never
                    // cleared, so running InitLocalData a second time would throw on the first ID.
                    PetStoreItemList.Add(t.ID, new PetStoreItemInfo(t));
                });
        }

        public void SellItem(StoreItemInfo item)
        {
            // The item is granted and "SellPetItem" fires only when IsCostAvailable reports the
            // price as payable.
            if (RewardHelper.IsCostAvailable(UsedItemType.PetCoin, item.Price, "purchase", ChuJianDataLog.ConsumeChangeType.Other))
            {
                item.SoldThisItem();
                MessageManager.Instance.CastEvent("Data", "SellPetItem");
            }
        }

    }
}
