/*
 * Runs the in-app payment flow. StartPurchase builds an order ID, stores it with the product ID
 * for the current hero, and hands the payment to the SDK bridge. The SDK's reply in GetMsgFromSDK
 * either shows an error or sends a "buy" request to the server. The server's "buy" message becomes
 * a purchase mail. When a "ReceivePurchaseMail" event arrives on the "Data" channel, the matching
 * product records success, analytics are reported and the stored order is cleared.
 * HandleMailDealMails receives unclaimed purchase mails again while a stored order remains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IxdeZo.Data;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
using FensaVel.DataAnalysisCenter;

namespace IxdeZo.Data
{
    [XLua.LuaCallCSharp]
    [XLua.Hotfix]
    public class SDKPayMentManager : Singleton<SDKPayMentManager>
    {
        public bool IsPurchaseOpen = true;
        private string currentOrderId;
        private string currentProductId;
        /// <summary>
        /// Keyed by product ID; PurchaseManager adds its diamond packs here, and the mail handlers
        /// and totals below read from it.
        /// </summary>
        public Dictionary<string, PurchaseBaseInfo> AllPurchaseList = new Dictionary<string, PurchaseBaseInfo>();   //所有内购道具

        public bool HavePurchase
        {
            get
            {
                // Returns true as soon as any product has been bought at least once, and false
                // when the list is empty.
                foreach (PurchaseBaseInfo info in AllPurchaseList.Values)
                {
                    if (info.PurchaseTimes > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public int AccountTotalMoney
        {
            get
            {
                int money = 0;
                foreach (KeyValuePair<string, PurchaseBaseInfo> kvp in AllPurchaseList)
                {
                    // Sums price times purchase count; for example, prices 6 and 30 bought 2 times
                    // and 1 time give 42.
                    money += kvp.Value.Price * kvp.Value.PurchaseTimes;
                }
                return money;
            }
        }

        /**********************获取事件 注册支付Listener**********************/
        public override void InitEventListener()
        {
            // Server "buy" messages and "Data" channel events both feed this class, so both hooks
            // are set here.
            MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += OnServerMessage;
            Register("Data");
        }

        public void Register(string type)
        {
            Singleton<MessageManager>.Instance.AddListener(EventHandler, type);
        }

        public void Obsolete()
        {

        }

        public void EventHandler(string key, Hashtable hash)
        {
            if (key == "ReceivePurchaseMail")
            {
                // The mail carries the product name, not its ID, so the ID is found by scanning
                // names. With duplicate names the last match wins, and with no match productId
                // stays empty.
                string productName = hash["newValue"].ToString();
                string productId = string.Empty;
                foreach (KeyValuePair<string, PurchaseBaseInfo> item in AllPurchaseList)
                {
                    if (item.Value.ProductName == productName)
                    {
                        productId = item.Value.ProductID;
                    }
                }

                if (this.AllPurchaseList.ContainsKey(productId))
                {
                    this.AllPurchaseList[productId].PurchaseSuccess();
                    // SumUpData reports currentOrderId, so it has to run before the fields are
                    // cleared below.
                    SumUpData();
                }

                // 统计充值主体相关
                PurchaseBaseInfo info = AllPurchaseList[productId];
                int totalNumInClient = 0;
                foreach (KeyValuePair<string, PurchaseBaseInfo> item in AllPurchaseList)
                {
                    totalNumInClient += item.Value.PurchaseTimes;
                }
                if (totalNumInClient > 1)
                    totalNumInClient = 0;
                ChuJianDataLog.LogRecharge(info.ProductID, totalNumInClient, info.Price, info.RewardDiamond, System.DateTime.Now, info.ProductID, this.currentOrderId, string.Empty);
                // Clearing and storing the empty order ends the pending purchase, so
                // HandleMailDealMails returns early on its next call.
                this.currentOrderId = string.Empty;
                this.currentProductId = string.Empty;
                this.SaveTempPurchaseData(this.currentOrderId, this.currentProductId);
            }


            if (key == "ReceiveCompensateMail")
            {
                string compensate = hash["newValue"].ToString();
                string productId = string.Empty;
                // Compensation mails find their product through the local CompensateData table by
                // ID; an unknown ID leaves productId empty, and PurchaseSuccess is not called.
                CompensateData data = MonoSingleton<LocalData>.Instance.CompensateData.Find(t => t.CompensateId == compensate);
                if (data != null)
                {
                    productId = data.ProductId;
                }
                if (this.AllPurchaseList.ContainsKey(productId))
                {
                    this.AllPurchaseList[productId].PurchaseSuccess();
                    SumUpData();
                }
            }
        }

        /**********************开始充值**********************/
        public void StartPurchase(PurchaseBaseInfo purchase)
        {

            currentOrderId = string.Empty;
            SDKPaymentInfo info = new SDKPaymentInfo();
            string OrderId = string.Empty;
            // The order ID is the server time as yyyyMMddHHmmss, then the hero UUID, then the
            // ProductID text after its last dot, then the purchase count padded to four digits.
            // For example, product "a.b.gem6" bought 3 times ends in "gem60003"; with no dot, the
            // whole ID is used.
            OrderId += MonoSingleton<ServerManager>.Instance.CurrentServerTime.ToString("yyyyMMddHHmmss");
            OrderId += User.Me.CurHero.HeroUUID;
            OrderId += purchase.ProductID.Substring(purchase.ProductID.LastIndexOf(".") + 1, purchase.ProductID.Length - 1 - purchase.ProductID.LastIndexOf("."));
            OrderId += purchase.PurchaseTimes.ToString("0000");
            info.ProductID = purchase.ProductID;
            info.OrderID = OrderId;
            info.ProductName = purchase.ProductName;
            info.ProductDescribe = purchase.ProductDescribe;
            info.Price = purchase.Price;
            this.currentOrderId = OrderId;
            this.currentProductId = purchase.ProductID;
            // The order is stored before the hand-off to the SDK, so it persists in PlayerPrefs
            // and HandleMailDealMails can find it later.
            this.SaveTempPurchaseData(this.currentOrderId, this.currentProductId);
            DataAnalysisManager.SharedInstance.OnChargeRequest(OrderId, purchase.ProductID, purchase.Price, "CNY", purchase.RewardDiamond, "AndroidSDK");
            SendMsgToSDK(info);
        }

        public void SendMsgToSDK(SDKPaymentInfo payment)
        {
            MonoSingleton<MMSDKBrige>.Instance.Purchase(payment.ProductID, payment.OrderID, payment.ProductName, payment.ProductDescribe, payment.Price);
            IxviVexBrige.OnEnterChargePage(payment.ProductName);
        }

        public void GetMsgFromSDK(string json)
        {
            JsonData data = JsonMapper.ToObject(json);
            IDictionary dict = data;
            // A reply carrying isSuccess shows its des text when the value is false and does
            // nothing when it is true. A reply without that key is treated as a completed payment
            // and forwarded to the server with its ProductID.
            if (dict.Contains("isSuccess"))
            {
                bool isSuccess = bool.Parse(dict["isSuccess"].ToString());
                if (!isSuccess)
                {
                    MessageHelper.ShowShortMessage(dict["des"].ToString());
                }
            }
            else
            {
                GoPurchaseCallBack(dict["ProductID"].ToString());
            }
        }

        /**********************充值成功**********************/
        public void GoPurchaseCallBack(string productId)
        {
            JsonData jd = new JsonData();
            jd["HeroUUID"] = User.Me.CurHero.HeroUUID;
            jd["ProductId"] = productId;
            // OnServerMessage handles messages named "buy" by calling HandleCardPurchase.
            MonoSingleton<ServerManager>.Instance.Send("buy", jd, "buy");
        }

        //服务器邮件回来 购买月卡 领取钻石
        public void HandleCardPurchase(JsonData data)
        {
            string productId = data["productId"].ToString();
            Singleton<MonthCardManager>.Instance.HandleLoginOrRefreshEvent(data);      //月卡处理
            Singleton<PurchaseManager>.Instance.LoadPurchaseServerData(data);       //服务器Purchase数据刷新
            int mailId = int.Parse(data["mailId"].ToString());                     //得到购买的邮件Id
            int diamond = int.Parse(data["diamond"].ToString());                     //得到购买的钻石数量
            string localOrderId = data["localOrderId"].ToString();                     //得到当前本地订单Id以便统计
            string sdkOrderId = data["sdkOrderId"].ToString();                     //得到当前SDK订单Id以便统计
            List<CommonRewardData> mailRewards = new List<CommonRewardData>();
            mailRewards.Add(new CommonRewardData(CommonRewardType.Diamond, diamond));
            MailData mail = new MailData();
            mail.MailID = mailId.ToString();
            mail.RewardInMailList = mailRewards;
            mail.mailTag = MailTag.Purchase;
            // currentProductId is set here without being stored; only StartPurchase and the
            // purchase-mail handler write the stored value.
            currentProductId = productId;
            Singleton<MailBoxManager>.Instance.TryReceiveAMail(mail);
        }

        //Sdk统计
        public void SumUpData()
        {
            // Reports whatever order ID is current, as set by StartPurchase or
            // LoadTempPurchaseData.
            DataAnalysisManager.SharedInstance.OnChargeSuccess(currentOrderId);
        }

        /**********************处理遗漏购买**********************/
        public void HandleMailDealMails()
        {
            LoadTempPurchaseData();
            if (string.IsNullOrEmpty(currentOrderId) || string.IsNullOrEmpty(currentProductId))
            {
                return;
            }
            // Continues only while both a pending order and a pending product are stored, then
            // receives every purchase-tagged mail not yet received.
            List<MailData> list = Singleton<MailBoxManager>.Instance.CurrentMailDataList.FindAll(t => t.mailTag == MailTag.Purchase && t.IsReceived == false);
            for (int i = 0; i < list.Count; i++)
            {
                Singleton<MailBoxManager>.Instance.TryReceiveAMail(list[i]);
            }
        }

        public void SaveTempPurchaseData(string tempOrderId, string tempProductId)
        {
            // The keys are prefixed with the hero's BaseKey, so each hero keeps its own pending
            // order.
            PlayerPrefsX.SetString(User.Me.CurHero.BaseKey + "_CurrentOrderId", this.currentOrderId);
            PlayerPrefsX.SetString(User.Me.CurHero.BaseKey + "_CurrentProductId", this.currentProductId);
        }

        public void LoadTempPurchaseData()
        {
            // Missing keys load as empty strings, which HandleMailDealMails treats as no pending
            // order.
            this.currentOrderId = PlayerPrefsX.GetString(User.Me.CurHero.BaseKey + "_CurrentOrderId", string.Empty);
            this.currentProductId = PlayerPrefsX.GetString(User.Me.CurHero.BaseKey + "_CurrentProductId", string.Empty);
        }

        private void OnServerMessage(string eventName, JsonData data)
        {
            if (eventName == "buy")
            {
                HandleCardPurchase(data);
            }
        }
    }

    /// <summary>
    /// Holds the fields that SendMsgToSDK passes to the bridge's Purchase call.
    /// </summary>
    public class SDKPaymentInfo
    {
        public string OrderID;
        public string ProductID;
        public string ProductName;
        public string ProductDescribe;
        public int Price;
    }

}
