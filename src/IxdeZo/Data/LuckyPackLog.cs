/*
 * One line of a red pack's claim record.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 红包领取记录：谁领了多少钻石。
    /// </summary>
    public class LuckyPackLog
    {
        public string Name;
        public int DiamondNum;
    }
}
