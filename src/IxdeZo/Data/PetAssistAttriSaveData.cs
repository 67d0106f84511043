using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物辅助属性存档 (inside PetSaveData.PetAssistSaveArray); the parent quality comes from the
    /// pet on load.
    /// </summary>
    [Serializable]
    public class PetAssistAttriSaveData
    {
        public int AttriID;
        public int AttriLevel;
        public int RefineTimes;
        public float CurrentRefineValue;
    }
}
