using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 转盘存档 (server "plateData").
    /// </summary>
    [Serializable]
    public class PlateRewardSaveData
    {
        public int FreeTimes;       //今日剩余免费次数
        public int TotalTimes;      //累计转动次数
        public string LastRefreshTime;
    }
}
