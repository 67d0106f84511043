// Stand-in for the game's server, which is not rebuilt: mails (getMailList, receiveMailReward, batchReceive,
// the "newMail" push), purchases ("buy" after the billing SDK reports payment, and the queryOrder checks of a
// cached order, which deliver only orders a test marked paid), gift codes and the seven-day grand prize.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameEvents
    {
        void RegisterMailPurchase()
        {
            handlers["getMailList"] = GetMailList;
            handlers["receiveMailReward"] = ReceiveMailReward;
            handlers["batchReceive"] = BatchReceive;
            handlers["buy"] = Buy;
            handlers["queryOrder"] = (s, d) => QueryOrder(s, d, "queryOrder");
            handlers["queryIOSOrder"] = (s, d) => QueryOrder(s, d, "queryIOSOrder");
            handlers["queryGooglePlayOrder"] = (s, d) => QueryOrder(s, d, "queryGooglePlayOrder");
            handlers["exchangeGift"] = ExchangeGift;
            handlers["happySevenReward"] = HappySevenReward;
        }

        /// <summary>Adds a mail and tells the hero's client ("newMail"); returns the mail id, or 0 for an unknown hero.</summary>
        public int MailTo(string heroUUID, string title, string text, JsonArray rewards, string tag = "Normal", string sender = "系统")
        {
            var hero = Store.Hero(heroUUID);
            if (hero == null)
                return 0;
            int id = Store.AddMail(hero, title, text, rewards, tag, sender);
            foreach (var s in host.Sessions.Where(s => s.HeroUUID == heroUUID))
                s.Send("newMail", new JsonObject { ["isSuccess"] = true });
            return id;
        }

        void GetMailList(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            if (hero == null)
                s.Send("getMailList", Fail("角色不存在"));
            else
                s.Send("getMailList", new JsonObject { ["isSuccess"] = true, ["emailData"] = new JsonArray(hero.Mails.Select(m => m.DeepClone()).ToArray()) });
        }

        /// <summary>Claiming a mail removes it; the reply carries it with its rewards.</summary>
        void ReceiveMailReward(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            var mail = hero?.Mails.FirstOrDefault(m => J.S(m, "MailId") == J.S(d, "mailId"));
            if (mail == null)
            {
                s.Send("receiveMailReward", Fail("邮件不存在或已领取"));
                return;
            }
            hero.Mails.Remove(mail);
            s.Send("receiveMailReward", new JsonObject { ["isSuccess"] = true, ["mail"] = mail });
        }

        /// <summary>Claims every mail except Purchase and Compensate ones, which are claimed one by one.</summary>
        void BatchReceive(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            if (hero == null)
            {
                s.Send("batchReceive", Fail("角色不存在"));
                return;
            }
            var claimed = hero.Mails.Where(m => J.S(m, "Tag") != "Purchase" && J.S(m, "Tag") != "Compensate").ToList();
            claimed.ForEach(m => hero.Mails.Remove(m));
            s.Send("batchReceive", new JsonObject { ["isSuccess"] = true, ["MailList"] = new JsonArray(claimed.ToArray()) });
        }

        /// <summary>"buy" {HeroUUID, ProductId}: a purchase mail with the product's diamonds, which the client claims at once.</summary>
        void Buy(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            if (hero == null)
                s.Send("buy", Fail("角色不存在"));
            else
                s.Send("buy", Store.Deliver(hero, J.S(d, "ProductId")));
        }

        /// <summary>The check of a cached order: delivered (by mail) only when a test marked it paid, otherwise unpaid.</summary>
        void QueryOrder(Session s, JsonNode d, string eventName)
        {
            var hero = HeroOf(s, d);
            string orderId = J.S(d, "cpOrderId");
            string productId;
            if (hero == null || orderId == null || !Store.PaidOrders.TryGetValue(orderId, out productId))
            {
                var unpaid = Fail("订单未支付");
                unpaid["cpOrderId"] = orderId;
                s.Send(eventName, unpaid);
                return;
            }
            Store.PaidOrders.Remove(orderId);
            var reply = Store.Deliver(hero, productId);
            reply["cpOrderId"] = orderId;
            s.Send(eventName, reply);
            s.Send("newMail", new JsonObject { ["isSuccess"] = true });
        }

        void ExchangeGift(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            string code = J.S(d, "giftId") ?? "";
            JsonArray rewards;
            if (hero == null || !Store.GiftCodes.TryGetValue(code, out rewards))
                s.Send("exchangeGift", Fail("兑换码无效"));
            else if (!hero.UsedGiftCodes.Add(code))
                s.Send("exchangeGift", Fail("该兑换码已使用"));
            else
            {
                MailTo(hero.HeroUUID, "兑换码奖励", "兑换码 " + code + " 的奖励", (JsonArray)rewards.DeepClone());
                s.Send("exchangeGift", new JsonObject { ["isSuccess"] = true, ["message"] = "兑换成功，奖励已发送到邮箱" });
            }
        }

        /// <summary>{Id, Num, HeroUUID}: after the seven-day event the claimed-task count is paid as GeniusFrag Id by mail.</summary>
        void HappySevenReward(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            Store.Upload(hero?.HeroUUID ?? s.HeroUUID, "happySevenReward", d);
            if (hero != null && J.I(d, "Num") > 0)
                MailTo(hero.HeroUUID, "七天乐大奖", "七天乐活动奖励", GameStore.Reward("GeniusFrag", J.I(d, "Num"), J.I(d, "Id")));
        }
    }
}
