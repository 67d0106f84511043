/*
 * Jewel data shared by both kinds of jewel, all set only by subclasses through protected setters.
 * JewelManager builds one per table row and reads Power and FinalValue from it.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 宝石的共同数据；普通宝石加一级属性，超级宝石带一个战斗技能。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public abstract class JewelBaseInfo
    {
        /// <summary>
        /// JewelManager builds a Super jewel when the row's skill id is above zero and a Common
        /// jewel otherwise.
        /// </summary>
        public abstract JewelType ThisJewelType { get; }

        public int Id { get; protected set; }
        public string Name { get; protected set; }
        public string Describe { get; protected set; }
        public int Level { get; protected set; }
        /// <summary>效果数值：普通宝石加的属性点，超级宝石的技能数值</summary>
        public float FinalValue { get; protected set; }
        public JewelEffectType JewelEffectlType { get; protected set; }
        public int JewelskillId { get; protected set; }
        public int Price { get; protected set; }
        /// <summary>
        /// GetFightPower adds this for each jewel whose socket entry is positive.
        /// </summary>
        public int Power { get; protected set; }
    }
}
