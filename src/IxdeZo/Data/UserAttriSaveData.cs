/*
 * A plain serializable record of the six primary attribute values the player assigns, each kept as
 * a float.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 玩家自由分配的一级属性 (local "_UserAttriSaveData").
    /// </summary>
    [Serializable]
    public class UserAttriSaveData
    {
        public float Strength;
        public float Spirit;
        public float Intelligence;
        public float Agility;
        public float Stamina;
        public float Luck;
    }
}
