/*
 * Task built from a config row with the base behaviour unchanged.
 */
namespace IxdeZo.Data
{
    public class EDActivityInfo : BaseActivityInfo
    {
        public EDActivityInfo(EDActivityData data) : base(data)
        {
        }
    }
}
