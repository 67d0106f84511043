/*
 * Serializable table row for one pet draw slot, read by the PetDrawingItemInfo constructor.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物抽奖池的一个格子：抽中的权重，以及刷新时从哪个掉落（PetDropManager 的 ssId）随机奖励。
    /// </summary>
    [Serializable]
    public class PetDrawingItemData
    {
        public int ID;
        public int DropId;
        public int Weight;
    }
}
