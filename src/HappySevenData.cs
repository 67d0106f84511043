/*
 * This is a serializable config row for one seven-day task. The reward type names, TaskTypeKey and
 * DataGetType are parsed by enum name, so each must match an enum member.
 */
using System;

[Serializable]
public class HappySevenData
{
	public int Id;

	public string TaskName;

	public string TaskDescribe;

	public int OpenDay; //活动开启后的第几天开启

	//奖励1
	public string RewardType1;

	public int RewardId1;

	public int RewardNum1;

	//奖励2
	public string RewardType2;

	public int RewardId2;

	public int RewardNum2;

	public string RewardType3;

	public int RewardId3;

	public int RewardNum3;

	public int TargetValue;

	public string TaskTypeKey;

	public int Para2;

	public string DataString;

	public string DataGetType;
}
