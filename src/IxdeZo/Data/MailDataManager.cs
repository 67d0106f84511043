/*
 * Keeps the client's copy of the mailbox in step with the server and hands out mail rewards.
 * Requests go out through ServerManager.Send under an event name. Replies come back through
 * OnServerMessage, which is hooked up in InitEventListener and routes each event name to a parser
 * that either rebuilds CurrentMailDataList or marks mails received and grants their rewards. The
 * full list is also rebuilt from the data that AccountManager's TimeRelateEvent delivers.
 * Single-mail claims are throttled per mail ID and remembered in WaitingMail so the reply can be
 * matched to them, and UI code learns of changes through MessageManager "Data" events.
 */
using IxdeZo.Data;
using IxdeZo.DataInterface;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using XLua;


namespace IxdeZo.Data
{
    /// <summary>
    /// One mail as parsed from the server's JSON. Initialize fills every field except IsReceived,
    /// which the parser sets afterwards and the claim paths switch to true.
    /// </summary>
    public class MailData
    {
        public string MailID;
        public string MailTitle;
        public string MailText;
        public string SenderName;
        public string SendTime;
        public MailTag mailTag;
        public List<CommonRewardData> RewardInMailList = new List<CommonRewardData>();
        public bool IsReceived;
        public void Initialize(string MailID, string title, string text, string name, string time, List<CommonRewardData> itemList, MailTag mailTag)
        {
            this.MailID = MailID;
            MailTitle = title;
            MailText = text;
            SenderName = name;
            SendTime = time;
            // The list is stored by reference, not copied; DealJsonArray builds a fresh list for
            // each mail, so parsed mails never share one.
            RewardInMailList = itemList;
            this.mailTag = mailTag;
        }
    }

    /// <summary>
    /// Singleton that owns the mailbox. InitEventListener must have run before any server reply or
    /// login-time data can reach it.
    /// </summary>
    [LuaCallCSharp(GenFlag.No)]
    [Hotfix(HotfixFlag.Stateless)]
    public class MailBoxManager : Singleton<MailBoxManager>
    {
        public List<MailData> CurrentMailDataList;
        /// <summary>
        /// The mail named in the latest single-claim request. ReceiveAMail grants rewards only when
        /// the reply's MailId matches it, so if a second claim is sent before the first reply
        /// arrives, only the newer mail can be matched.
        /// </summary>
        MailData WaitingMail;
        List<MailData> WaitingMailList;
        public MailData BeingReadingMail;
        /// <summary>
        /// Set true whenever a non-empty list is loaded or a "newMail" push arrives; set false on
        /// an empty list or a reset.
        /// </summary>
        public bool IsNewMailInBox;
        /// <summary>
        /// Minimum number of seconds between two claim requests for the same mail ID (5, set in the
        /// constructor).
        /// </summary>
        int timeDistance;
        /// <summary>
        /// Server time of the last claim request sent for each mail ID; entries are only added or
        /// overwritten, never removed.
        /// </summary>
        Dictionary<string, System.DateTime> tryReceiveMailTime;
        public MailBoxManager()
        {
            CurrentMailDataList = new List<MailData>();
            WaitingMailList = new List<MailData>();
            timeDistance = 5;
            tryReceiveMailTime = new Dictionary<string, System.DateTime>();
            InitClassData();
        }
        public override void InitClassData()
        {
        }

        /// <summary>
        /// The "getMailList" reply is routed by OnServerMessage to DealJsonMailList with its
        /// emailData array.
        /// </summary>
        public void AskForServerData()
        {
            JsonData data = new JsonData();
            data["myUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("getMailList", data, "getMailList");
        }

        void AskServerToReceiveAMail(MailData thisMail)
        {
            JsonData data = new JsonData();
            data["mailId"] = thisMail.MailID;
            data["myUUID"] = User.Me.CurHero.HeroUUID;
            // Recorded before sending so that ReceiveAMail, which runs when the reply arrives, has
            // the request to compare against.
            WaitingMail = thisMail;
            ServerManager.Instance.Send("receiveMailReward", data, "receiveMailReward");

            Debug.LogError("Ask Server To Receive Mail" + thisMail.MailID);
        }

        /// <summary>
        /// The server decides which mails the batch covers; its "batchReceive" reply carries a
        /// MailList that ReceiveAllMails(JsonData) settles locally.
        /// </summary>
        void AskServerToReceiveAllMail()
        {
            JsonData data = new JsonData();
            data["myUUID"] = User.Me.CurHero.HeroUUID;
            ServerManager.Instance.Send("batchReceive", data, "batchReceive");
        }

        void DealJsonMailList(JsonData dataList)
        {
            // The list is cleared before parsing, so any mail missing from the reply drops out of
            // the local list.
            CurrentMailDataList.Clear();
            for (int i = 0; i < dataList.Count; i++)
            {
                DealJsonArray(dataList[i]);
            }
            // RecieveAMail fires even for an empty reply. With zero mails the flag goes true and
            // then back to false, and ZeroMail fires as well.
            MessageManager.Instance.CastEvent("Data", "RecieveAMail");
            IsNewMailInBox = true;
            if (dataList.Count == 0)
            {
                IsNewMailInBox = false;
                MessageManager.Instance.CastEvent("Data", "ZeroMail");
            }
        }

        /// <summary>
        /// Parses one mail object and appends it to CurrentMailDataList without checking for an
        /// existing entry with the same MailId.
        /// </summary>
        void DealJsonArray(JsonData data)
        {
            List<CommonRewardData> rewardInMailList = new List<CommonRewardData>();
            JsonData rewardInMailListData = data["RewardInMailList"];
            for (int i = 0; i < rewardInMailListData.Count; i++)
            {
                JsonData itemData = rewardInMailListData[i];
                string type = itemData["Type"].ToString();
                // The server's "Honor" is renamed to "Honour" so that it matches the
                // CommonRewardType member name Enum.Parse needs; any other name that is not an
                // enum member makes Enum.Parse throw.
                if (type == "Honor")
                {
                    type = "Honour";
                }
                float value = float.Parse(itemData["Value"].ToString());
                int id = 0;
                // ID is optional. The cast to IDictionary is used to test whether the key exists,
                // and rewards without one get ID 0.
                if (((IDictionary)itemData).Contains("ID"))
                {
                    id = int.Parse(itemData["ID"].ToString());
                }
                if (type == "Honor")
                {
                    type = "Honour";
                }
                // Value is read as a float and then truncated to int, so "2.9" yields an amount of
                // 2.
                CommonRewardData commonReward = RewardHelper.GetCommonReward((CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), type)
                    ,  id, (int)value);
                rewardInMailList.Add(commonReward);
            }

            string mailId = data["MailId"].ToString();
            string mailTitle = data["MailTitle"].ToString();
            string mailText = data["MailText"].ToString();
            string senderName = data["SenderName"].ToString();
            string sendTime = data["SendTime"].ToString();
            // bool.Parse accepts "true" or "false" in any letter case; anything else throws.
            bool isReceived = bool.Parse(data["IsReceived"].ToString());
            // Tag must exactly name a MailTag member, or Enum.Parse throws.
            MailTag mailTag= (MailTag)System.Enum.Parse(typeof(MailTag), data["Tag"].ToString());
            MailData mail = new MailData();
            mail.Initialize(mailId, mailTitle, mailText, senderName, sendTime, rewardInMailList, mailTag);
            // Initialize takes no received flag, so it is copied in here.
            mail.IsReceived = isReceived;
            CurrentMailDataList.Add(mail);
        }

        public override void InitEventListener()
        {
            // Adding these handlers again would make every reply and every login payload be
            // handled twice.
            ServerManager.Instance.OnServerMessageEvent += new ServerManager.OnServerMessageDelegate(OnServerMessage);
            AccountManager.Instance.TimeRelateEvent += new AccountManager.TimeRelateEventHandler(DealInitMailList);
        }

        private void OnServerMessage(string eventName, JsonData data)
        {
            // Each branch checks the reply's own isSuccess, so a failed reply changes nothing.
            if (eventName == "getMailList" && (bool)data["isSuccess"])
            {
                DealJsonMailList(data["emailData"]);
            }
            if (eventName == "receiveMailReward" && (bool)data["isSuccess"])
            {
                ReceiveAMail(data["mail"]);
            }
            if (eventName == "batchReceive" && (bool)data["isSuccess"])
            {
                ReceiveAllMails(data);
            }

            // A "newMail" push does not fetch the list; it only raises the flag and has
            // NewLogicManager refresh its mail state.
            if (eventName == "newMail" && (bool)data["isSuccess"])
            {
                IsNewMailInBox = true;
                Singleton<NewLogicManager>.Instance.UpdateMailLogicData();
            }
        }

        public void RefreshMailBoxDataList()
        {
        }

        /// <summary>
        /// Throttles claims per mail ID. Example: the first tap at server time 100 sends a request
        /// and records 100; a tap at 103 is dropped (3 ≤ 5); a tap at 106 sends again and records
        /// 106. Because the test is strict, a tap exactly 5 seconds later is still dropped.
        /// </summary>
        public void TryReceiveAMail(MailData thisMail)
        {
            if (!tryReceiveMailTime.ContainsKey(thisMail.MailID))
            {
                tryReceiveMailTime.Add(thisMail.MailID,ServerManager.Instance.CurrentServerTime);
                AskServerToReceiveAMail(thisMail);
            }
            else if ((ServerManager.Instance.CurrentServerTime - tryReceiveMailTime[thisMail.MailID]).TotalSeconds > timeDistance)
            {
                tryReceiveMailTime[thisMail.MailID] = ServerManager.Instance.CurrentServerTime;
                AskServerToReceiveAMail(thisMail);
            }
            else
            {
                return;
            }
        }

        public void ReceiveAMail(JsonData data)
        {
            List<CommonRewardData> rewardInMailList = new List<CommonRewardData>();
            string mailTitle = data["MailTitle"].ToString();
            string text = data["MailText"].ToString();
            string mailtag = data["Tag"].ToString();
            string mailId = data["MailId"].ToString();
            // A reply for a mail other than WaitingMail, or for one already marked received, is
            // ignored, so a late or repeated reply grants nothing.
            if (WaitingMail.MailID != mailId || WaitingMail.IsReceived)
                return;
            // Rewards are rebuilt from the reply's own list, not from the stored MailData's
            // RewardInMailList.
            JsonData rewardInMailListData = data["RewardInMailList"];
            for (int i = 0; i < rewardInMailListData.Count; i++)
            {
                JsonData itemData = rewardInMailListData[i];
                string type = itemData["Type"].ToString();
                if (type == "Honor")
                {
                    type = "Honour";
                }
                float value = float.Parse(itemData["Value"].ToString());
                int id = 0;
                if (((IDictionary)itemData).Contains("ID"))
                {
                    id = int.Parse(itemData["ID"].ToString());
                }
                if (type == "Honor")
                {
                    type = "Honour";
                }
                CommonRewardData commonReward = RewardHelper.GetCommonReward((CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), type) , id, (int)value);
                rewardInMailList.Add(commonReward);
            }
            // The popup is shown and the rewards are granted and logged before the mail is marked
            // received.
            RewardHelper.ShowCommonRewardPopup(rewardInMailList);
            RewardHelper.GetReward(rewardInMailList, RewardSourceType.Mail);
            RewardHelper.RewardFigureOut("领取邮件", rewardInMailList, ChuJianDataLog.ChangeType.MailReceive);
            // This marks the object that was passed to TryReceiveAMail; when that object is an
            // entry of CurrentMailDataList, the list sees the change.
            WaitingMail.IsReceived = true;
            MessageManager.Instance.CastEvent("Data", "RecieveAMail");


            Debug.Log(WaitingMail.mailTag);
            // The follow-up event depends on the Tag string in the reply, not on the stored
            // mailTag, and carries the mail text.
            if (mailtag == "Purchase")
            {
                MessageManager.Instance.CastEvent("Data", null, text, "ReceivePurchaseMail");
            }
            if (mailtag == "Compensate")
            {
                MessageManager.Instance.CastEvent("Data", null, text, "ReceiveCompensateMail");
            }
        }

        /// <summary>
        /// Purchase and Compensate mails that are not yet received only trigger a reminder message;
        /// the batch request is sent in every case.
        /// </summary>
        public void TryReceiveAllMails()
        {
            bool hasUnclaimedManualMail = false;
            foreach (var item in CurrentMailDataList)
            {
                if (item.mailTag == MailTag.Purchase || item.mailTag == MailTag.Compensate)
                {
                    if (!item.IsReceived)
                    {
                        hasUnclaimedManualMail = true;
                        break;
                    }
                }
            }
            if (hasUnclaimedManualMail)
            {
                MessageHelper.ShowShortMessage("补偿或购买邮件请手动领取！");
            }
            AskServerToReceiveAllMail();
        }

        public void TryReceiveSomeMails(List<MailData> list)
        {
            WaitingMailList = list;
        }

        /// <summary>
        /// Settles the batch locally without a server reply, skipping Purchase and Compensate
        /// mails. Each unclaimed mail's rewards are granted and logged one mail at a time and then
        /// shown in one combined popup. Every non-manual mail ends up marked received, including
        /// those already received.
        /// </summary>
        public void ReceiveAllMails()
        {
            List<CommonRewardData> CollectedMailRewardList = new List<CommonRewardData>();
            List<MailData> mailList = CurrentMailDataList.FindAll(t => t.mailTag != MailTag.Purchase && t.mailTag != MailTag.Compensate);
            foreach (MailData mail in mailList)
            {
                if (!mail.IsReceived)
                {
                    RewardHelper.GetReward(mail.RewardInMailList, RewardSourceType.Mail);
                    RewardHelper.RewardFigureOut("领取邮件", mail.RewardInMailList, ChuJianDataLog.ChangeType.MailReceive);
                    foreach (CommonRewardData item in mail.RewardInMailList)
                    {
                        CollectedMailRewardList.Add(item);
                    }
                }
                mail.IsReceived = true;
            }
            if(CollectedMailRewardList.Count>0)
            {
                RewardHelper.ShowCommonRewardPopup(CollectedMailRewardList);
                MessageManager.Instance.CastEvent("Data", "RecieveAMail");
            }
        }

        /// <summary>
        /// Settles a "batchReceive" reply. Rewards from every listed mail that is known locally and
        /// not yet received are gathered into one list, which is shown, granted and logged once.
        /// </summary>
        public void ReceiveAllMails(JsonData data)
        {
            JsonData list = data["MailList"];
            List<CommonRewardData> CollectedMailRewardList = new List<CommonRewardData>();

            for (int j = 0; j < list.Count; j++)
            {
                JsonData mailData = list[j];
                string mailTitle = mailData["MailTitle"].ToString();
                string text = mailData["MailText"].ToString();
                string mailtag = mailData["Tag"].ToString();
                string mailId = mailData["MailId"].ToString();
                // Every local entry with this MailId that is not yet received adds the reply's
                // rewards once and is then marked received; IDs unknown locally add nothing.
                foreach (var item in CurrentMailDataList)
                {
                    if (item.MailID == mailId && !item.IsReceived)
                    {
                        JsonData rewardInMailListData = mailData["RewardInMailList"];
                        for (int i = 0; i < rewardInMailListData.Count; i++)
                        {
                            JsonData itemData = rewardInMailListData[i];
                            string type = itemData["Type"].ToString();
                            if (type == "Honor")
                            {
                                type = "Honour";
                            }
                            float value = float.Parse(itemData["Value"].ToString());
                            int id = 0;
                            if (((IDictionary)itemData).Contains("ID"))
                            {
                                id = int.Parse(itemData["ID"].ToString());
                            }
                            if (type == "Honor")
                            {
                                type = "Honour";
                            }
                            CommonRewardData commonReward = RewardHelper.GetCommonReward((CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), type)
                                , id, (int)value);
                            CollectedMailRewardList.Add(commonReward);
                        }
                        item.IsReceived = true;
                    }
                }
            }
            // If the reply lists only mails that are already received or unknown, nothing is
            // collected and no popup or event fires.
            if (CollectedMailRewardList.Count > 0)
            {
                RewardHelper.ShowCommonRewardPopup(CollectedMailRewardList);
                MessageManager.Instance.CastEvent("Data", "RecieveAMail");
            }
            RewardHelper.GetReward(CollectedMailRewardList, RewardSourceType.Mail);
            RewardHelper.RewardFigureOut("领取邮件", CollectedMailRewardList, ChuJianDataLog.ChangeType.MailReceive);
        }

        /// <summary>
        /// Does the same rebuild as DealJsonMailList, but is fed the emailData of the payload from
        /// AccountManager's TimeRelateEvent.
        /// </summary>
        void DealInitMailList(JsonData data)
        {
            JsonData EMailData = data["emailData"];
            CurrentMailDataList.Clear();
            for (int i = 0; i < EMailData.Count; i++)
                DealJsonArray(EMailData[i]);
            MessageManager.Instance.CastEvent("Data", "RecieveAMail");
            IsNewMailInBox = true;
            if (EMailData.Count == 0)
            {
                IsNewMailInBox = false;
                MessageManager.Instance.CastEvent("Data", "ZeroMail");
            }
        }

        public void ResetMailBoxData()
        {
            // A new list is assigned instead of clearing the old one, so code still holding the
            // old list reference keeps the old mails. WaitingMail and the claim throttle times are
            // left as they are.
            CurrentMailDataList = new List<MailData>();
            IsNewMailInBox = false;
        }

        /// <summary>
        /// Linear search that returns the first mail with this ID, or null when none matches.
        /// </summary>
        public MailData GetMailDataByID(string ID)
        {
            foreach (var item in CurrentMailDataList)
            {
                if (item.MailID == ID)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
