using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 怪物属性表的一行. GeniusId/GeniusLevel are parallel comma lists; PetAttri1/AttriLevel1 are
    /// the comma lists handed to TempPetClass.
    /// </summary>
    [Serializable]
    public class MonsterAttriData
    {
        public string HeroType;
        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;
        public string GeniusId;
        public string GeniusLevel;
        public float PetLife;   //宠物给的血量加成
        public float PetAttack; //宠物给的攻击力加成
        public string PetAttri1;
        public string AttriLevel1;
    }
}
