/*
 * Works out and grants the rewards a hero earns while away or through fast fights.
 * ProcessOfflineBonus measures the minutes between the server clock and LastQuitTime and builds an
 * OfflineBonusInfo through GetOfflineBonus, which it caches. It grants that bonus through
 * GetBonusReward only if more than one minute has passed, and then recomputes VigorousTime from
 * that span. GetFastFightBonus reuses GetOfflineBonus with a minute count taken from a fast-fight
 * counter, grants the result, and shows it in a popup. LastQuitTime has to hold the real quit time
 * before ProcessOfflineBonus runs, since every reward amount scales with the span.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using XLua;
using IxdeZo;
using IxdeZo.DataInterface;
using FensaVel.UI;

namespace IxdeZo.Data
{
	[LuaCallCSharp(GenFlag.No)]
	public class OfflineBonusInfo
	{
		/// <summary>
		/// Fractional minutes the bonus was computed for; hour and min below are the same span
		/// split into whole hours and leftover minutes.
		/// </summary>
		public float totalMin;
		public int hour;
		public int min;
		public int Exp;
		public int Gold;
		/// <summary>
		/// Filled by GetOfflineBonus with newly created equipment, one entry per dropped item.
		/// </summary>
		public List<EquipInfo> EquipList = new List<EquipInfo>();
	}

	[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
	public class OfflineBonusManager : Singleton<OfflineBonusManager> {
		public DateTime LastQuitTime = DateTime.MinValue;  //游戏上次退出的时间
		public DateTime LastBonusGetTime = DateTime.MinValue;  //游戏上次领取在线奖励的时间
		public OfflineBonusInfo CachedOfflineBonus; //上次缓存的离线奖励
		public float VigorousTime;  //精力旺盛时间

		public double ProcessOfflineBonus() {
			// Fractional minutes measured on the server clock, so 90 seconds gives 1.5.
			var totalMin = (MonoSingleton<ServerManager>.Instance .CurrentServerTime - LastQuitTime).TotalMinutes;

			// Cached even when the span is too short to be granted.
			CachedOfflineBonus = GetOfflineBonus(totalMin);
			Debug.Log("尝试获取离线奖励, 当前时间:" + MonoSingleton<ServerManager>.Instance.CurrentServerTime + " 上次离线时间:" + LastQuitTime);
			MonoSingleton<ServerManager>.Instance.UserBehavior("尝试获取离线奖励", "当前时间:" + MonoSingleton<ServerManager>.Instance.CurrentServerTime + " 上次离线时间:" + LastQuitTime);

			if (totalMin > 1) { //离线大于1分钟才有投送
				Debug.Log("获取离线奖励, 离线时间:" + totalMin);
				MonoSingleton<ServerManager>.Instance.UserBehavior("获取离线奖励", "离线时间:" + totalMin);
				GetBonusReward(CachedOfflineBonus);
				// Updated only when a reward is actually granted.
				LastBonusGetTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
			}

			//最后从PlayerPrefs中获取缓存的精力旺盛时间
			VigorousTime = PlayerPrefs.GetFloat(User.Me.CurHero.BaseKey + "_VigorousTime", 0) + (float)totalMin / 15f;
			// Stored time plus one unit per 15 offline minutes, capped at 15; for example, stored
			// 2 and 90 minutes away gives 2 + 6 = 8.
			VigorousTime = (VigorousTime >= 15f) ? 15f : VigorousTime;
			// Anything under 1 drops to 0, so 0.6 becomes 0.
			VigorousTime = (VigorousTime < 1) ? 0 : VigorousTime;
			PlayerPrefs.Save ();

			return totalMin;
		}

		public void GetFastFightBonus() {
			// The fast-fight counter is capped at 120 and then 120 is added, so the minutes fall
			// between 120 and 240; 30 fights gives 150.
			var totalMin = (int)Singleton<GameStatisticsData>.Instance.TotalFastFightNum >= 120 ? 120 : (int)Singleton<GameStatisticsData>.Instance.TotalFastFightNum;
			var bonus = GetOfflineBonus(totalMin + 120);
			GetBonusReward(bonus);

			MessageManager.Instance.CastEvent("Data", "FastFight");
			MMUIManager.Instance.OpenWindow("OfflineBonusPopup", MMUIHelper.Hash("BonusData", bonus, "Title", Localization.Get("fastFightBonus")));
		}

		public override void InitNewHeroData ()
		{
			VigorousTime = 0;
		}

		/// <summary>
		/// Builds a bonus without granting it. Exp is minutes × ExpPerMin × (1 + pet exp bonus).
		/// Gold is minutes × GoldPerMin, truncated, then scaled by 1 + plunder genius value + pet
		/// money bonus and truncated again. For example, 60 minutes at 10 gold a minute with
		/// plunder 0.2 and pet 0.1 gives 600 × 1.3 = 780.
		/// </summary>
		public OfflineBonusInfo GetOfflineBonus(double totalMin){
			var stageInfo = StageManager.Instance.CurrentStage;
			float moneyFactor = 0;
			OfflineBonusInfo bonus = new OfflineBonusInfo();
			bonus.Exp = (int)(totalMin * stageInfo.ExpPerMin * (1 + PetManager.Instance.RefreshExpNum));

			bonus.Gold = (int)(totalMin * stageInfo.GoldPerMin);

			//如果有劫财天赋
			var plunderGenius = User.Me.CurHero.MyGeniusList.Find(g => g.GeniusType == GeniusType.Plunder);
			if (plunderGenius != null) {
				moneyFactor = plunderGenius.GeniusValue;
			}
			moneyFactor += PetManager.Instance.AddMoneyNum;
			bonus.Gold = (int)(bonus.Gold * (1 + moneyFactor));

			foreach (var item in stageInfo.EquipDropNumDic)
			{
				EquipColor equipColor = item.Key;
				// Per-colour drop count is randomised by ±30% and truncated. For example, a rate
				// of 0.05 over 60 minutes with no pet bonus gives 3 × 0.7 to 1.3, so 2 or 3 items.
				int equipDropNum = (int)(item.Value * totalMin * UnityEngine.Random.Range(0.7f, 1.3f) * (1 + PetManager.Instance.AddEquipDrop));
				for (int i=0;i<equipDropNum;i++){
					bonus.EquipList.Add(EquipManager.Instance.CreateEquip(stageInfo.EDropLevel, equipColor, true));
				}
			}

			// For 135.5 minutes, hour is 2 and min is 15; the fraction stays only in totalMin.
			bonus.hour = (int)(totalMin / 60);
			bonus.min = (int)(totalMin - bonus.hour * 60);
			bonus.totalMin = (float)totalMin;
			return bonus;
		}

		/// <summary>
		/// Adds the gold and exp to the current hero and puts every item into the bag. Equipment
		/// data is saved once, after all items have been added.
		/// </summary>
		private void GetBonusReward(OfflineBonusInfo bonus){
			HeroInfo hero = User.Me.CurHero;
			hero.Gold = hero.Gold + bonus.Gold;
			User.Me.CurHero.AddExp(bonus.Exp);
			bonus.EquipList.ForEach(equip=>{
				User.Me.CurHero.AddNewEquipToBag(equip,false);
			});
			User.Me.CurHero.SaveEquipData ();
		}
	}
}
