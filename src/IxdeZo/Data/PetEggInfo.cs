/*
 * Holds a pet egg's or gift pack's rewards and index, converting each reward to and from its save
 * form when saving or loading.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物蛋或宠物礼包：打开后得到里面的奖励。Index is its place in the list when it was added.
    /// </summary>
    public class PetEggInfo
    {
        public int Index { get; private set; }
        public List<CommonRewardData> RewardList { get; private set; }

        public PetEggInfo(List<CommonRewardData> rewardList, int index)
        {
            // Stores the caller's list itself, not a copy, so later changes to that list show up
            // here.
            RewardList = rewardList;
            Index = index;
        }

        public PetEggInfo(PetEggSaveData data)
        {
            Index = data.Index;
            RewardList = new List<CommonRewardData>();
            data.RewardList.ForEach(t => RewardList.Add(new CommonRewardData(t)));
        }

        public PetEggSaveData GetSaveData()
        {
            PetEggSaveData data = new PetEggSaveData();
            data.Index = Index;
            RewardList.ForEach(t => data.RewardList.Add(t.GetSaveData()));
            return data;
        }
    }
}
