/*
 * Names the three kinds of talent-shop random draw, with the default values 0, 1 and 2.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋商店的随机奖励池
    /// </summary>
    public enum RandomType
    {
        SilverOnce,
        GoldOnce,
        GoldTence,
    }
}
