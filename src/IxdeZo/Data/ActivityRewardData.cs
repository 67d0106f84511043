/*
 * Plain record pairing an activity type and second ID with a reward string.
 */
namespace IxdeZo.Data
{
    public class ActivityRewardData
    {
        public string activityType;
        public int secondId;
        public string reward;
    }
}
