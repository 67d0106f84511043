namespace IxdeZo.Data
{
    /// <summary>
    /// 二级属性, in the order the hero panel lists them.
    /// </summary>
    public enum SLAttri
    {
        HP,
        Hit,
        Dodge,
        AttackSpeed,
        Critical,
        Tenacity,
        PhyAttack,
        Armour,
        Arp,
        MagAttack,
        MagicRes,
        Mgp,
    }
}
