/*
 * PetActivityRewardInfo turns a raw pool entry into a weighted reward, parsing its type name into
 * CommonRewardType. PetActivityInfo keeps its version in PetActivityManager's PetActivityVersion,
 * which Save persists.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using IxdeZo.Data;

namespace IxdeZo.Data
{
public class PetActivityRewardInfo
{
	public int Id;

	public ObscuredInt Weight;

	public CommonRewardData PetReward;

	public PetActivityRewardInfo(PetActivityRewardData data)
	{
		Id = data.Id;
		Weight = data.Weight;
		PetReward = RewardHelper.GetCommonReward((CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardId, data.Rewardnum);
	}
}
}

public class PetActivityInfo : ActivityInfo
{
	public override int ActivityVersion
	{
		get { return Singleton<PetActivityManager>.Instance.PetActivityVersion; }
		set { Singleton<PetActivityManager>.Instance.PetActivityVersion = value; }
	}
}
