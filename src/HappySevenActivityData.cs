/*
 * Builds seven-day task entries from HappySevenData config rows and moves their received state to
 * and from HappySevenSaveData, which keeps only the task Id and the received flag.
 */
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;
using IxdeZo.Data;

//保存时的数据结构
public class HappySevenSaveData
{
	public int Id;

	public bool IsReceived;
}

//7日任务数据结构
public class HappySevenActivityInfo : BaseTaskInfo
{
	public int OpenDay; //活动开启后的第几天开启

	public HappySevenActivityInfo(HappySevenData data)
	{
		#region 基础数据

		ID = data.Id;

		TaskName = data.TaskName;

		TaskDescribe = data.TaskDescribe;

		OpenDay = data.OpenDay;

		#endregion

		#region 计数数据

		TargetValue = data.TargetValue;

		Para2 = data.Para2;

		GetdataKeystring(data.DataString);

		// Enum.Parse throws ArgumentException when the config name matches no member of the enum.
		// The same holds for the three reward type names below.
		TaskTypeKey = (TaskType)Enum.Parse(typeof(TaskType), data.TaskTypeKey);

		TheDataGetType = (DataGetType)Enum.Parse(typeof(DataGetType), data.DataGetType);

		#endregion


		var rewardData1 = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType1), data.RewardId1,
													data.RewardNum1);

		var rewardData2 = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType2), data.RewardId2,
													data.RewardNum2);

		var rewardData3 = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType3), data.RewardId3,
													data.RewardNum3);

		// The list is reset and filled with exactly three rewards, in config order.
		if (RewardList == null)
		{
			RewardList = new List<CommonRewardData>();
		}

		RewardList.Clear();
		RewardList.Add(rewardData1);
		RewardList.Add(rewardData2);
		RewardList.Add(rewardData3);
	}

	public override string TaskSource //完全写死使用的
	{
		get { return "七日任务"; }
	}

	//完成判断
	public override bool IsCompleted
	{
		get
		{
			//如果是最后一天的
			if (OpenDay == 7)
			{
				// A day-7 task counts as complete for any value from 1 up to TargetValue. For
				// example, with TargetValue 3 the values 1 to 3 complete it, while 0 or 4 do not.
				// Other days use the base rule.
				return CurrentValue <= TargetValue && CurrentValue > 0;
			}
			//之前需要完成的
			else
			{
				return base.IsCompleted;
			}
		}
	}

	//获取数据后刷新显示
	public override void GetData(object value, string key)
	{
		// The value and key arguments are not read. The task value is refreshed through
		// TaskDataHelper, and a completed task then sets EDTaskManager's NewFinishTask flag.
		TaskDataHelper.SetRefreshTaskValue(this); //设置任务数值

		if (IsCompleted)
			Singleton<EDTaskManager>.Instance.NewFinishTask = true;
	}

	//完成任务
	public override void FinishTask()
	{
		base.FinishTask();
	}

	//获取保存结构
	public HappySevenSaveData GetSaveData()
	{
		return new HappySevenSaveData { Id = ID, IsReceived = IsReceived };
	}

	public void RefreshData(HappySevenSaveData data)
	{
		// Only the received flag is restored. The Id in the save data is not checked against this
		// task's ID.
		isReceived = data.IsReceived;
	}
}
