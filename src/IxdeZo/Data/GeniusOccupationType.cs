/*
 * Three talent occupation kinds, numbered 0 to 2 in declaration order.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋职业属性：治疗，物理，魔法
    /// </summary>
    public enum GeniusOccupationType
    {
        Heal,
        Physical,
        Magic,
    }
}
