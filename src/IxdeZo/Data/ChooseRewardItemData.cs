/*
 * Serializable row describing one reward that a choose-box item can grant.
 */
using UnityEngine;

namespace IxdeZo.Data
{
    [System.Serializable]
    public class ChooseRewardItemData
    {
        public int Id;
        public string RewardType;
        public int RewardId;
        public int RewardNum;
    }
}
