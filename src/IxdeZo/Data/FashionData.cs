using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 时装表的一行。Bonus lists the second-level bonuses as "SLAttri#ratio" pairs separated by
    /// commas, e.g. "HP#0.1,Armour#0.05" (empty for none).
    /// </summary>
    [Serializable]
    public class FashionData
    {
        public int ID;
        public string Name;
        public string HeroType;
        public string Position;
        public string Bonus;
    }
}
