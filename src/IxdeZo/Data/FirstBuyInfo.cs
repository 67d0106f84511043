/*
 * Activity entry that ends once the activity manager's first-buy flag is set.
 */
namespace IxdeZo.Data
{
    public class FirstBuyInfo : ActivityInfo
    {
        public override bool IsEnd
        {
            get
            {
                return Singleton<EDActivityManager>.Instance.IsFirstBuyGet;
            }
        }
    }
}
