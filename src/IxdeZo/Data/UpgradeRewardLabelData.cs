using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 进阶奖励说明表的一行: up to five labels for an advancement level; empty ones are skipped.
    /// </summary>
    [Serializable]
    public class UpgradeRewardLabelData
    {
        public int level;
        public string Label1;
        public string Label2;
        public string Label3;
        public string Label4;
        public string Label5;
    }
}
