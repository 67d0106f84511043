/*
 * Defines a guild store row's configuration and the saved per-item purchase count exchanged with
 * GuildStoreItemInfo.
 */
using System;
using UnityEngine;
using LitJson;

namespace IxdeZo.Data
{
    [Serializable]
    public class GuildStoreData
    {
        //道具ID
        public int ID;
        //奖励类型
        public string RewardType;
        //奖励ID
        public int RewardID;
        //奖励数值
        public int Value;
        //单价
        public int Price;
        /// <summary>
        /// This purchase cap is compared against the saved purchase count.
        /// </summary>
        public int MaxPurchaseTimes;
    }

    public class GuildStoreSaveData
    {
        public int ID;
        public int CurrentPurchaseTimes;
    }
}
