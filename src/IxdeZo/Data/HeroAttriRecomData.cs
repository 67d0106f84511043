using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 推荐加点表的一行: the weight of each first-level attribute when free points are spread by
    /// HeroRecomGrowInfo; only the weights relative to each other matter.
    /// </summary>
    [Serializable]
    public class HeroAttriRecomData
    {
        public string HeroType;
        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;
    }
}
