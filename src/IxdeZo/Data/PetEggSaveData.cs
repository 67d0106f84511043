using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物蛋/宠物礼包存档: the rewards it holds and its place in the list.
    /// </summary>
    [Serializable]
    public class PetEggSaveData
    {
        public int Index;
        public List<CommonRewardSaveData> RewardList = new List<CommonRewardSaveData>();
    }
}
