/*
 * Defines the limited-time gift and activity types and their save records. TimeLimitedGift builds
 * from a TimeLimitedGiftData row, gates GetReward on a card or privilege requirement, a purchase
 * cap and a diamond cost, and round-trips its purchase count through TimeLimitedGiftSaveData. The
 * ActivityInfo subclasses keep their version numbers on TimeLimitedGiftManager, the
 * BaseActivityInfo subclasses add resets for their received flag, and CommonTimeLimitedSaveClass
 * groups totals and versions into one record.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// One row of the limited-time gift table; NeedType and RewardType hold enum member names that
    /// TimeLimitedGift parses.
    /// </summary>
    [System.Serializable]
    public class TimeLimitedGiftData
    {
        public int ID;
        public string ActivityName;
        public int Price;
        public string RewardType;
        public int RewardID;
        public int RewardNum;
        
        public string NeedType;
        public int NeededNum;

        /// <summary>
        /// Discount stays text and is copied through unchanged.
        /// </summary>
        public string Discount;
        public int MaxPurchaseNum;

    }

    /// <summary>
    /// Per-gift save record keyed by ID, holding the number of purchases made.
    /// </summary>
    public class TimeLimitedGiftSaveData
    {
        public int ID;
        public int CurrentPurchaseNum;
    }

    public class TimeLimitedGift : BaseActivityInfo
    {
        /// <summary>
        /// Uses BaseActivityInfo's parameterless constructor and sets every field from the row
        /// itself; the reward list starts with just this row's reward.
        /// </summary>
        public TimeLimitedGift(TimeLimitedGiftData data)
        {
            RewardList = new List<CommonRewardData>();
            ID = data.ID;
            ActivityName = data.ActivityName;
            Price = data.Price;
            NeedNum = data.NeededNum;
            // NeedType and RewardType must be exact member names, or Enum.Parse throws and no gift
            // is built.
            TheNeededType = (ActivityNeededType)Enum.Parse(typeof(ActivityNeededType), data.NeedType);
            Discount = data.Discount;
            MaxPurchaseNum = data.MaxPurchaseNum;
            CommonRewardData reward = new CommonRewardData((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType), data.RewardID, data.RewardNum);
            RewardList.Add(reward);
        }

        public override string ActivitySource
        {
            get { return "限时特权礼包"; }
        }
        public ActivityNeededType TheNeededType { get; private set; }
        public string Discount;

        public ObscuredInt Price;
        public ObscuredInt NeedNum;

        public ObscuredInt MaxPurchaseNum;
        public ObscuredInt CurrentPurchaseNum;


        /// <summary>
        /// Zeroes the purchase count, so IsReceived turns false again whenever MaxPurchaseNum is
        /// above 0.
        /// </summary>
        public void Reset()
        {
            CurrentPurchaseNum = 0;
        }
        
        public override ObscuredBool IsReceived
        {
            get
            {
                // Example: MaxPurchaseNum 3 and three purchases give true; a cap of 0 makes it
                // true from the start.
                return CurrentPurchaseNum >= MaxPurchaseNum;
            }
        }

        public override void GetReward()
        {
            // Checks run in order: requirement, purchase cap, then cost. A month or ultra card
            // requirement without that card, or a privilege below NeedNum, shows a message
            // offering to open the matching window and stops; for example NeedNum 5 with privilege
            // 4 stops here. Other needed types skip this check.
            switch (TheNeededType)
            {
                case ActivityNeededType.MonthCard:
                    if (!Singleton<MonthCardManager>.Instance.IsMonthCardUser)
                    {
                        Action action =()=> { Singleton<FensaVel.UI.MMUIManager>.Instance.OpenWindow("MonthCardPopup"); };
                        MessageHelper.ShowNormalMessage("非月卡用户，是否前往购买？", action);
                        return;
                    }
                    break;
                case ActivityNeededType.UltraCard:
                    if (!Singleton<MonthCardManager>.Instance.IsUltraCardUser)
                    {
                        Action action =()=> { Singleton<FensaVel.UI.MMUIManager>.Instance.OpenWindow("MonthCardPopup"); };
                        MessageHelper.ShowNormalMessage("非至尊卡用户，是否前往购买？", action);
                        return;
                    }
                    break;
                case ActivityNeededType.Privilege:
                    if (Singleton<PrivilegeManager>.Instance.UserPrivilege < NeedNum)
                    {
                        Action action =()=> { Singleton<FensaVel.UI.MMUIManager>.Instance.OpenWindow("EDPurchasePopup"); };
                        MessageHelper.ShowNormalMessage("VIP等级不足，是否前往充值？", action);
                        return;
                    }
                    break;
            }
            if (IsReceived)
            {
                MessageHelper.ShowShortMessage("购买次数不足！");
                return;
            }
            // Only when the cost check passes does the count rise and the rewards get granted,
            // recorded and shown; the count is raised before the rewards are handed out.
            if(RewardHelper.IsCostAvailable(UsedItemType.Diamond, Price, "限时礼包", ChuJianDataLog.ConsumeChangeType.TimeLimitedGift))
            {
                CurrentPurchaseNum++;
                RewardHelper.GetReward(RewardList, RewardSourceType.Activity);
                RewardHelper.RewardFigureOut("购买限时礼包", RewardList, ChuJianDataLog.ChangeType.TimeLimitedGift);
                RewardHelper.ShowCommonRewardPopup(RewardList);
            }
        }

        public TimeLimitedGiftSaveData GetSaveData()
        {
            return new TimeLimitedGiftSaveData()
            {
                ID = ID,
                CurrentPurchaseNum = CurrentPurchaseNum
            };
        }

        /// <summary>
        /// Copies the count without comparing data.ID, so the caller must match each record to its
        /// gift.
        /// </summary>
        public void RefreshSaveData(TimeLimitedGiftSaveData data)
        {
            CurrentPurchaseNum = data.CurrentPurchaseNum;
        }
    }

    /// <summary>
    /// Each ActivityInfo subclass below keeps its version in its own TimeLimitedGiftManager field,
    /// so the value outlives any one activity object and is shared by all its instances.
    /// </summary>
    public class PrivilegeGiftInfo : ActivityInfo
    {
        public override int ActivityVersion
        {
            get
            {
                return Singleton<TimeLimitedGiftManager>.Instance.PrivilegeGiftVersion;
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.PrivilegeGiftVersion = value;
            }
        }
    }

    public class TimeLimitedLoginActivity : ActivityInfo
    {
        public override int ActivityVersion
        {
            get
            {
                return Singleton<TimeLimitedGiftManager>.Instance.LoginVersion;
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.LoginVersion = value;
            }
        }
    }

    public class TimeLimitedCostActivity : ActivityInfo
    {
        public override int ActivityVersion
        {
            get
            {
                return Singleton<TimeLimitedGiftManager>.Instance.CostDiamondVersion;
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.CostDiamondVersion = value;
            }
        }
    }

    public class TimeLimitedPurchaseActivity : ActivityInfo
    {

        public override int ActivityVersion
        {
            get
            {
                return Singleton<TimeLimitedGiftManager>.Instance.MoneyVersion;
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.MoneyVersion = value;
            }
        }
    }

    public class TimeLimitedPvpAccoutActivity : ActivityInfo
    {

        public override int ActivityVersion
        {
            get
            {
                return Singleton<TimeLimitedGiftManager>.Instance.PvpAccountVersion;
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.PvpAccountVersion = value;
            }
        }
    }

    public class PowerRankAcitvity : ActivityInfo
    {
        public override int ActivityVersion
        {
            get
            {
                return Singleton<TimeLimitedGiftManager>.Instance.PowerRankVersion;
            }
            set
            {
                Singleton<TimeLimitedGiftManager>.Instance.PowerRankVersion = value;
            }
        }
    }

    /// <summary>
    /// Login activity whose Reset clears only the received flag so its reward can be claimed again.
    /// </summary>
    public class TimeLimitedLoginInfo : BaseActivityInfo
    {
        public TimeLimitedLoginInfo(EDActivityData data) : base(data)
        {

        }

        public void Reset()
        {
            IsReceived = false;
        }
    }

    /// <summary>
    /// Differs from BaseActivityInfo only in its ActivitySource label; GetReward just runs the base
    /// claim.
    /// </summary>
    public class TimeLimitedConsumeInfo : BaseActivityInfo
    {
        public TimeLimitedConsumeInfo(EDActivityData data) : base(data)
        {
        }
        public override string ActivitySource
        {
            get { return "限时钻石消费返还"; }
        }

        public void ResetCost()
        {
            IsReceived = false;
        }

        public override void GetReward()
        {
            base.GetReward();
        }
    }


    /// <summary>
    /// Purchase activity whose Reset, like the login one, clears only the received flag.
    /// </summary>
    public class TimeLimitedPurchaseInfo : BaseActivityInfo
    {
        public TimeLimitedPurchaseInfo(EDActivityData data) : base(data)
        {
        }
        public void Reset()
        {
            IsReceived = false;
        }
    }

    /// <summary>
    /// One save record for the limited-time totals and for version numbers named like the
    /// TimeLimitedGiftManager fields used above.
    /// </summary>
    public class CommonTimeLimitedSaveClass
    {
        public int PrivilegeGiftVersion;
        /// <summary>
        /// TotalPvpAccount is the only float total; the other totals are ints.
        /// </summary>
        public float TotalPvpAccount;
        public int TotalLoginDays;
        public int TotalCostDiamond;
        public int TotalMoney;

        public int PvpAccountVersion;
        public int LoginVersion;
        public int CostDiamondVersion;
        public int MoneyVersion;
        public int PowerRankVersion;

        public int SumupDiamondVersion;
        public int DiamondPlateVersion;

        public int SevenDayLoginVersion;
    }

}
