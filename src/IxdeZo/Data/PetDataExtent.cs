/*
 * Serializable table rows that feed PetDropManager: an event row that maps an SSId to weighted
 * groups, and a pool row that places one reward in a group.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 随机事件
    /// </summary>
    [Serializable]
    public class PetRandomEventData
    {
        public int SSId;
        /// <summary>
        /// PetDropEventInfo reads this as comma-separated "group#weight" pairs.
        /// </summary>
        public string PDropData;
    }

    /// <summary>
    /// 奖池资料
    /// </summary>
	[Serializable]
    public class PetDrawingRewardPoolData
    {
        public int GroupId;
        public string Type;
        public int RealId;

        public int Num;
        /// <summary>
        /// PetDropInfo copies this into its Weight, which picks a drop inside its group; the Weight
        /// field below goes to DrawingWeight.
        /// </summary>
        public int ChanceInGroup;
        public int Weight;
    }

}
