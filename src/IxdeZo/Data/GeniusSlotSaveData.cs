using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋栏位存档: which owned talent sits in which slot.
    /// </summary>
    [Serializable]
    public class GeniusSlotSaveData
    {
        public int SlotID;
        public int GeniusID;

        public GeniusSlotSaveData()
        {
        }

        public GeniusSlotSaveData(int slotId, int geniusId)
        {
            this.SlotID = slotId;
            this.GeniusID = geniusId;
        }
    }
}
