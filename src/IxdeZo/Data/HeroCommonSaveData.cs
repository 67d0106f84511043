using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 英雄通用存档 (local "_CommonSaveData", server "heroCommonData"). Plain types only: the upload
    /// assigns every field straight into a JsonData.
    /// </summary>
    [Serializable]
    public class HeroCommonSaveData
    {
        public int BagCapacity;
        public int CurMaxStage;
        public int LeftAttribute;   //未分配属性点(含未确认的)
        public int CurLevel;
        public float CurExp;
        public float Gold;
        public int FriendCoin;
        public int MeltValue;
        public int CurrentHonour;
        public int TotalHonour;
        public int Diamond;
        public List<int> StageChestGetData; //已领取的关卡宝箱
    }
}
