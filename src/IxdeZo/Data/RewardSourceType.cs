/*
 * Tags where a granted reward came from; the members take values 0 to 6 in declaration order.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 奖励来源
    /// </summary>
    public enum RewardSourceType
    {
        Other,
        Store,
        Activity,
        Task,
        SignUp,
        Mail,
        Pet,
    }
}
