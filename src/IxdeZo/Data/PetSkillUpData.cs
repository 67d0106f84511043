using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物技能升星表的一行：技能升到 Star 星需要的技能书（道具 25）数量。
    /// </summary>
    [Serializable]
    public class PetSkillUpData
    {
        public int Star;
        public int ItemNum;
    }
}
