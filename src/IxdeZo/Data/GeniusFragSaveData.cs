using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋碎片存档: how many fragments of a talent are held.
    /// </summary>
    [Serializable]
    public class GeniusFragSaveData
    {
        public int GeniusID;
        public int CurNum;

        public GeniusFragSaveData()
        {
        }

        public GeniusFragSaveData(int geniusId, int num)
        {
            this.GeniusID = geniusId;
            this.CurNum = num;
        }
    }
}
