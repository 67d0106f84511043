/*
 * Runs a pet draw activity. The server's petActivityData reply fills the chest table, the rank
 * rewards and the normal and super reward pools. Single draws and ten-draws pick weighted rewards
 * from those pools, grant them, report them to the server and push the new score onto every chest.
 * The score is not stored; it is recomputed from ActionList. Save persists the chest received
 * flags, the free-draw flag and the version. Load restores them only for chests already in
 * AllPetChestInfo.
 */
namespace IxdeZo.Data
{
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

using Random = UnityEngine.Random;

using CodeStage.AntiCheat.ObscuredTypes;

using IxdeZo.Data;

using FensaVel;

using Data = IxdeZo.Data.PetActivityRewardData;

[XLua.LuaCallCSharp(XLua.GenFlag.No)] [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class PetActivityManager : Singleton<PetActivityManager>
{
	public int PetActivityVersion;

	private ObscuredInt purchaseTimes; //购买次数

	public ObscuredInt AllScore; //总积分

	/// <summary>
	/// These are the points GetScore adds per ActionList entry: 1 per single draw and 10 per
	/// ten-draw.
	/// </summary>
	private ObscuredInt onceScore = 1, tencescore = 10;


	//(宝箱ID，宝箱)
	public Dictionary<int, RankChestInfo> AllPetChestInfo = new Dictionary<int, RankChestInfo>();

	//排行奖励
	public List<RankRewardInfo> RankRewardList = new List<RankRewardInfo>();

	/// <summary>
	/// Holds the draw history in order, which GetScore sums. InitNewHeroData clears it and Save
	/// does not write it, so the score restarts from zero after a clear.
	/// </summary>
	private List<PetActivityType> ActionList = new List<PetActivityType>();

	public List<PetActivityRewardInfo> PetRewardList = new List<PetActivityRewardInfo>(); //奖池

	public List<PetActivityRewardInfo> SuperRewardList = new List<PetActivityRewardInfo>(); //超级奖池

	public PetActivityManager()
	{
		var petData = new PetActivityInfo
					  {
						  ButtonName = "btn_petActivity", ResetDataCallBack = ResetActivity
					  };

		// Dictionary.Add throws if an entry keyed "btn_petActivity" already exists.
		// ResetDataCallBack routes the activity's reset to ResetActivity.
		Singleton<EDActivityManager>.Instance.AllActivityDic.Add(petData.ButtonName, petData);
	}

	public ObscuredInt PurchaseTimes
	{
		get { return purchaseTimes; }
		set { purchaseTimes = value; }
	}

	public ObscuredInt TencePrice
	{
		// A ten-draw costs 1000 against 10 × 100 for ten single draws, so it gives no discount.
		// Its tenth item always comes from the super pool.
		get { return 1000; }
	}

	public ObscuredInt OncePrice
	{
		get { return 100; }
	}

	public bool IsDrawingFree { get; private set; } //是否是免费抽卡

	public override void InitNewHeroData()
	{
		ActionList.Clear();
		AllPetChestInfo.Clear();
	}

	public override void InitLocalData()
	{
		// Dictionary.Add throws on a repeated chest ID, so AllPetChestInfo must not already hold
		// these IDs.
		LocalData.Instance.PetChestList.ForEach(t => AllPetChestInfo.Add(t.ID, new RankChestInfo(t)));
	}

	public void AskForActivityData()
	{
		var json = new JsonData();

		json["heroUUID"] = User.Me.CurHero.HeroUUID;
		ServerManager.Instance.Send("petActivityData", json, "petActivityData");
	}

	public override void InitEventListener()
	{
		ServerManager.Instance.OnServerMessageEvent += OnServerMessage;
		Singleton<AccountManager>.Instance.ResetEvent += RefreshDrawingGenius;
	}

	public void RefreshDrawingGenius(JsonData json)
	{
		// Only an explicit true value grants the free draw. A missing key or false leaves the flag
		// as it is.
		if (((IDictionary)json).Contains("needRefreshCommonData"))
		{
			var needRefreshCommonData = (bool)json["needRefreshCommonData"];

			if (needRefreshCommonData)
			{
				ResetPetActivity();
			}
		}
	}

	//重置免费抽卡
	private void ResetPetActivity()
	{
		// Saving at once keeps the granted free draw across a reload.
		IsDrawingFree = true;
		Save();
	}

	private void OnServerMessage(string eventName, JsonData data)
	{
		if (eventName == "petActivityData")
		{
			//宝箱数据
			GetActivityChest(data["chestReward"]);
			//排行数据
			GetRankReward(data["rankReward"]);
			//奖励
			GetActivityRewardList(data);
		}
	}

	//获取宝箱数据
	private void GetActivityChest(JsonData chestData)
	{
		var jsonStr = chestData.ToJson();
		var data = JsonHelper.JsonToClasses<EDActivityData>(jsonStr);

		// Existing chests keep their received flag and progress and only take the new reward list.
		// Unknown IDs are added. After the loop, RefreshScore re-applies AllScore so newly added
		// chests start with the current score.
		foreach (var t in data)
		{
			var info = new RankChestInfo(t);

			if (AllPetChestInfo.ContainsKey(info.ID))
			{
				AllPetChestInfo[info.ID].RewardList = info.RewardList;
			}
			else
			{
				AllPetChestInfo.Add(info.ID, info);
			}
		}

		//刷新宝箱状态
		RefreshScore(AllScore);
	}

	//刷新排行奖励
	private void GetRankReward(JsonData rankData)
	{
		// Rank rewards are rebuilt from scratch on each reply.
		RankRewardList.Clear();

		var dataList = JsonHelper.JsonToClasses<RankRewardData>(rankData.ToJson());

		foreach (var t in dataList)
		{
			RankRewardList.Add(new RankRewardInfo(t));
		}
	}

	//获取奖励列表
	private void GetActivityRewardList(JsonData rewardData)
	{
		// Both pools are replaced on each reply, so draws always use the latest server lists.
		PetRewardList.Clear();
		SuperRewardList.Clear();

		var normalRewardList = JsonHelper.JsonToClasses<PetActivityRewardData>(rewardData["rewardList"].ToJson());

		foreach (var t in normalRewardList)
		{
			PetRewardList.Add(new PetActivityRewardInfo(t));
		}

		var superRewardList = JsonHelper.JsonToClasses<PetActivityRewardData>(rewardData["superList"].ToJson());

		foreach (var t in superRewardList)
		{
			SuperRewardList.Add(new PetActivityRewardInfo(t));
		}
	}


	//单抽
	public void PurchaseOnce()
	{
		// Diamond and score are captured before anything is spent or drawn so the server report
		// carries before and after pairs. For example, with history [Once, Tence], beforeScore is
		// 11 and afterScore becomes 12.
		var diamond = User.Me.CurHero.Diamond;

		var beforeScore = GetScore();

		if (IsDrawingFree) //免费抽卡
		{
			// The flag is cleared before drawing, and the Save at the end persists that the free
			// draw was used.
			IsDrawingFree = false;
			DrawingOnce(beforeScore, diamond, true);
		}
		else
		{
			// A paid draw happens only when IsCostAvailable returns true. Otherwise nothing is
			// drawn, but Save still runs.
			if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, OncePrice, "PetActivityOnce",
											 ChuJianDataLog.ConsumeChangeType.PetActivityOnce))
			{
				DrawingOnce(beforeScore, diamond, false);
			}
		}

		Save();
	}

	private void DrawingOnce(ObscuredInt beforeScore, ObscuredInt beforeDiamond, bool isFree)
	{
		// This is read after the caller's cost check, so it can differ from beforeDiamond.
		var afterDiamond = (int)User.Me.CurHero.Diamond;

		// Recording the draw before GetScore is what makes afterScore include it.
		ActionList.Add(PetActivityType.Once);

		var rewardList = new List<CommonRewardData>();

		rewardList.Add(GetOneReward());

		var afterScore = GetScore();

		RewardHelper.GetReward(rewardList, RewardSourceType.Other);
		//表现
		RewardHelper.ShowPetDrawingPopUp(rewardList, PurchaseOnce, "PetActivity");

		Singleton<ServerDataManager>.Instance.SendPetActivityResult("PetActivityOnce", rewardList, beforeScore, afterScore,
																	 beforeDiamond, afterDiamond, isFree);

		// Every chest's progress is updated only after the result has been reported.
		RefreshScore(afterScore);

		//游戏内引导
		Singleton<MessageManager>.Instance.CastEvent("Data", "PetActivityOnce");
	}

	//十连抽
	public void PurchaseTence()
	{
		var beforeDiamond = User.Me.CurHero.Diamond;

		var beforeScore = GetScore();

		if (RewardHelper.IsCostAvailable(UsedItemType.Diamond, TencePrice, "PetActivityTence",
										 ChuJianDataLog.ConsumeChangeType.PetActivityTence))
		{
			var afterDiamond = User.Me.CurHero.Diamond;

			// The entry is added before afterScore is computed, so afterScore is beforeScore plus
			// 10.
			ActionList.Add(PetActivityType.Tence);

			var rewardList = new List<CommonRewardData>();

			var afterScore = GetScore();

			rewardList = GetTenReward();

			RewardHelper.GetReward(rewardList, RewardSourceType.Other);
			//表现
			RewardHelper.ShowPetDrawingPopUp(rewardList, PurchaseTence, "PetActivity");

			Singleton<ServerDataManager>.Instance.SendPetActivityResult("PetActivityTence", rewardList, beforeScore, afterScore,
																		 beforeDiamond, afterDiamond, false);

			RefreshScore(afterScore);

			Singleton<MessageManager>.Instance.CastEvent("Data", "PetActivityTence");
		}

		Save();
	}

	private CommonRewardData GetOneReward()
	{
		var randomList = new List<RandomObject>();

		foreach (var rewardInfo in PetRewardList)
		{
			var randomData = new RandomObject();

			randomData.Id = rewardInfo.Id;
			randomData.Weight = rewardInfo.Weight;

			randomList.Add(randomData);
		}

		// One weighted entry is built per pool item, RandomHelper picks one Id, and Find maps it
		// back. If Ids repeat, the first matching entry's reward is returned.
		var rewardId = RandomHelper.GetRandomList(randomList, 1)[0].Id;

		return PetRewardList.Find(t => t.Id == rewardId).PetReward;
	}

	private CommonRewardData GetOneSuperReward()
	{
		var randomList = new List<RandomObject>();

		foreach (var rewardInfo in SuperRewardList)
		{
			var randomData = new RandomObject();

			randomData.Id = rewardInfo.Id;
			randomData.Weight = rewardInfo.Weight;

			randomList.Add(randomData);
		}

		var rewardId = RandomHelper.GetRandomList(randomList, 1)[0].Id;

		return SuperRewardList.Find(t => t.Id == rewardId).PetReward;
	}

	private List<CommonRewardData> GetTenReward()
	{
		var rewardList = new List<CommonRewardData>();

		// Nine normal draws run, then one super draw, so the super reward is always the last of
		// the ten.
		for (var i = 0; i < 10 - 1; i++) //9
		{
			rewardList.Add(GetOneReward());
		}

		//添加超级抽奖
		rewardList.Add(GetOneSuperReward());

		return rewardList;
	}

	//刷新分数
	private void RefreshScore(int score)
	{
		// Every chest gets the same total score as its CurrentValue before the PetActivityChest
		// event is cast.
		AllScore = score;

		foreach (var data in AllPetChestInfo)
		{
			data.Value.CurrentValue = score;
		}

		Singleton<MessageManager>.Instance.CastEvent("Data", "PetActivityChest");
	}


	//获得分数
	private ObscuredInt GetScore()
	{
		// For example, history [Once, Once, Tence] sums to 1 + 1 + 10 = 12.
		var score = 0;

		foreach (var type in ActionList)
		{
			if (type == PetActivityType.Once)
			{
				score += onceScore;
			}
			else
			{
				score += tencescore;
			}
		}

		return score;
	}

	public void ResetActivity()
	{
		foreach (var chestData in AllPetChestInfo)
		{
			// Every chest becomes claimable again, and the change is saved at once.
			chestData.Value.IsReceived = false;
		}

		Save();
	}


	//测试
	private void testReward()
	{
		// Replaces both pools with a single diamond entry, Id 1 with quantity 10.
		PetRewardList.Clear();
		SuperRewardList.Clear();

		var data = new Data();

		data.Id = 1;
		data.RewardType = "Diamond";
		data.Rewardnum = 10;

		PetRewardList.Add(new PetActivityRewardInfo(data));
		SuperRewardList.Add(new PetActivityRewardInfo(data));
	}

	public void Save()
	{
		var chestData = new List<EDActivitySaveData>();

		foreach (var data in AllPetChestInfo)
		{
			chestData.Add(data.Value.GetSaveData());
		}

		// Chest flags and the free-draw data are stored under separate keys, and Load reads both
		// back.
		SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("PetActivityChestData", chestData);

		//保存免费数据
		var petData = new PetActivitySaveData();
		petData.IsDrawingFree = IsDrawingFree;
		petData.PetActivityVersion = PetActivityVersion;
		SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("PetActivityData", petData);
	}

	public void Load()
	{
		var chestDataList = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<EDActivitySaveData>("PetActivityChestData");

		if (chestDataList != null)
		{
			foreach (var data in chestDataList)
			{
				// Saved flags for chest IDs not currently in the table are dropped, so chests must
				// be populated before Load.
				if (AllPetChestInfo.ContainsKey(data.ID))
				{
					AllPetChestInfo[data.ID].IsReceived = data.IsReceived;
				}
			}
		}

		//加载免费数据
		var petData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<PetActivitySaveData>("PetActivityData");
		IsDrawingFree = petData.IsDrawingFree;
		PetActivityVersion = petData.PetActivityVersion;
	}
}
}
