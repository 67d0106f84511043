using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物抽奖池一个格子的存档: its pool id and the reward rolled into it.
    /// </summary>
    [Serializable]
    public class PetDrawingSaveData
    {
        public int ID;
        public CommonRewardSaveData Reward;
    }
}
