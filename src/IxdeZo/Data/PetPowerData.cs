/*
 * Table row; PetManager parses Quality with Enum.Parse into a PetPowerDic key.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物技能战力表的一行：该品质（PetQualityType 名）的宠物技能每星的战力。
    /// </summary>
    [Serializable]
    public class PetPowerData
    {
        public string Quality;
        public int Power;
    }
}
