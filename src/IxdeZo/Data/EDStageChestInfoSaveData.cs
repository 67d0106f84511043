using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 关卡挑战宝箱存档 (server "edStageChestData").
    /// </summary>
    [Serializable]
    public class EDStageChestInfoSaveData
    {
        public int ID;
        public bool IsReceived;
    }
}
