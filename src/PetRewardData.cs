/*
 * PetRewardInfo copies ID and Rank from a PetRewardData row and builds its reward by parsing
 * RewardType by name, which throws if no CommonRewardType member matches.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using IxdeZo.Data;


public class PetRewardData
{
	public int ID;

	public string Rank;

	public string RewardType;

	public int RewardId;

	public int RewardNum;
}

public class PetRewardInfo
{
	public int ID;

	public string Rank;

	public CommonRewardData theReward;

	public PetRewardInfo(PetRewardData data)
	{
		ID = data.ID;

		Rank = data.Rank;

		theReward = RewardHelper.GetCommonReward((CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardId, data.RewardNum);
	}
}
