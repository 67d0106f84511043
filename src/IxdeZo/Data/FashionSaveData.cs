using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 时装存档: a fashion is rebuilt from FashionManager by its id.
    /// </summary>
    [Serializable]
    public class FashionSaveData
    {
        public int FashionId;
    }
}
