/*
 * Config row for one task: ID, name, target, and one reward given by type name, ID and count.
 */
namespace IxdeZo.Data
{
    using System;

    [Serializable]
    public class EDActivityData
    {
        public int ID;
        public string ActivityName;
        public int TargetValue;
        public string RewardType;
        public int RewardID;
        public int RewardNum;

        public EDActivityData()
        {
        }
    }
}
