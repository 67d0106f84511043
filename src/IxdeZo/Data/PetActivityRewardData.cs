/*
 * A raw weighted pool entry read from the server's reward lists.
 */
namespace IxdeZo.Data
{
	public class PetActivityRewardData
	{
		public int Id;

		public string RewardType;

		public int RewardId;

		public int Rewardnum;

		public int Weight;
	}
}
