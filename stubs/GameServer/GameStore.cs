// Stand-in for the game's server, which is not rebuilt: what it keeps in memory (users, heroes, each hero's
// last upload per event, mails, purchases, chat rooms, red packs) and how the replies are built from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class UserRecord
    {
        public string UserId;
        public List<string> Heroes = new List<string>();
    }

    public class HeroRecord
    {
        public string HeroUUID;
        public string HeroType;
        public string UserHeroName;
        public string UserId;
        public DateTime Created;
        /// <summary>Unix seconds the hero was last seen (sent as "lastTime", the offline bonus start).</summary>
        public long LastTime;
        /// <summary>The game day (05:00 to 05:00) whose daily reset the hero has had.</summary>
        public DateTime RefreshDay;
        public List<JsonObject> Mails = new List<JsonObject>();
        public Dictionary<string, int> PurchaseTimes = new Dictionary<string, int>();
        public long MonthCardEnd;
        public long UltraCardEnd;
        public HashSet<string> UsedGiftCodes = new HashSet<string>();
    }

    /// <summary>A billing product as the client's PurchaseInfo sees it; the mail text must equal its ProductName.</summary>
    public class Product
    {
        public int Price;
        public int RewardDiamond;
        public int FirstDiamond;
        public int BonusDiamond;
        /// <summary>"month" or "ultra" for a 30-day card, else empty.</summary>
        public string Card = "";
        public string Name;
        public string ProductName { get { return Name ?? Price * 10 + "钻石礼包"; } }
    }

    public class ChatRoom
    {
        public int Id;
        public string Name;
        public int Capacity = 50;
        public List<JsonObject> Cache = new List<JsonObject>();
    }

    public class RedPack
    {
        public int Id;
        public HeroRecord Sender;
        public string Content;
        public string Type;
        public int Total;
        public int Num;
        public bool Guild;
        public int RoomId;
        public Queue<int> Shares = new Queue<int>();
        public List<PackTake> Takes = new List<PackTake>();
        public JsonObject Line;
    }

    public class PackTake
    {
        public string HeroUUID;
        public string Name;
        public int Value;
        public bool Claimed;
    }

    public class GameStore
    {
        /// <summary>The server's clock; a test may replace it.</summary>
        public Func<DateTimeOffset> Clock = () => DateTimeOffset.Now;
        public Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>();     // by userName
        public Dictionary<string, HeroRecord> Heroes = new Dictionary<string, HeroRecord>();   // by HeroUUID
        /// <summary>HeroUUID -> event name -> the last data uploaded (the Save* events and anything unanswered).</summary>
        public Dictionary<string, Dictionary<string, JsonNode>> Uploads = new Dictionary<string, Dictionary<string, JsonNode>>();
        public Dictionary<string, Product> Products = LoadProducts();
        /// <summary>cpOrderId -> productId of orders a test marked paid; delivered ones are removed.</summary>
        public Dictionary<string, string> PaidOrders = new Dictionary<string, string>();
        /// <summary>Gift code -> rewards [{Type, Value, ID?}] sent by mail on "exchangeGift".</summary>
        public Dictionary<string, JsonArray> GiftCodes = new Dictionary<string, JsonArray>();
        public List<ChatRoom> Rooms = Enumerable.Range(1, 3).Select(i => new ChatRoom { Id = i, Name = "聊天室" + i }).ToList();
        public List<JsonObject> GuildChat = new List<JsonObject>();
        public Dictionary<int, RedPack> RedPacks = new Dictionary<int, RedPack>();
        /// <summary>The "petActivityData" reply: chest and rank rewards and the two draw pools (PetActivity.json).</summary>
        public JsonObject PetActivity = (JsonObject)JsonNode.Parse(typeof(GameStore).Assembly.GetManifestResourceStream("GameServer.PetActivity.json"));
        /// <summary>Keys added to the createHero/selectHero/refresh replies (e.g. "activityKey").</summary>
        public JsonObject LoginExtras = new JsonObject();
        /// <summary>Sent as "announcement" with selectHero when not empty.</summary>
        public string Announcement = "";
        public int QueueLength;
        public int Pongs;
        public JsonObject LastLocalLog;
        int lastUserId = 10000, lastMailId, lastPackId;

        public long UnixNow { get { return Clock().ToUnixTimeSeconds(); } }
        public DateTime GameDay { get { return Clock().LocalDateTime.AddHours(-5).Date; } }
        public string TimeText(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }

        public UserRecord NewUser(string userName)
        {
            var user = new UserRecord { UserId = (++lastUserId).ToString() };
            Users[userName] = user;
            return user;
        }

        public HeroRecord NewHero(UserRecord user, string heroType, string name)
        {
            var hero = new HeroRecord
            {
                HeroUUID = Guid.NewGuid().ToString("N"), HeroType = heroType, UserHeroName = name, UserId = user.UserId,
                Created = Clock().LocalDateTime, LastTime = UnixNow, RefreshDay = GameDay,
            };
            Heroes[hero.HeroUUID] = hero;
            user.Heroes.Add(hero.HeroUUID);
            return hero;
        }

        public UserRecord UserOf(string userId) { return Users.Values.FirstOrDefault(u => u.UserId == userId); }
        public HeroRecord Hero(string uuid) { HeroRecord h; return uuid != null && Heroes.TryGetValue(uuid, out h) ? h : null; }

        #region 上传
        public void Upload(string heroUUID, string eventName, JsonNode data)
        {
            Dictionary<string, JsonNode> ups;
            if (!Uploads.TryGetValue(heroUUID ?? "", out ups))
                Uploads[heroUUID ?? ""] = ups = new Dictionary<string, JsonNode>();
            ups[eventName] = data?.DeepClone();
        }

        public JsonNode Up(string heroUUID, string eventName)
        {
            Dictionary<string, JsonNode> ups;
            JsonNode data;
            return heroUUID != null && Uploads.TryGetValue(heroUUID, out ups) && ups.TryGetValue(eventName, out data) ? data : null;
        }

        /// <summary>A number field of an upload (plain JSON number or numeric text), or def.</summary>
        public double Num(string heroUUID, string eventName, string key, double def = 0)
        {
            double d;
            return double.TryParse(J.S(Up(heroUUID, eventName), key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
        }

        // Uploads that are records, not saves: they are kept but never sent back in recoveryData.
        static readonly HashSet<string> Records = new HashSet<string> { "userBehavior", "recordDrawing", "recordPetActivity", "cheatSuspection", "setDataTick", "happySevenReward" };

        // Every key the recovery loaders read; a save never uploaded goes as JSON null (the loaders check for null).
        static readonly string[] RecoveryKeys = ("heroCommonData heroEquipData heroFashionData heroGeniusData heroSkillData heroRefineData heroItemData " +
            "heroAttriData heroArtifactData heroDungeonData heroTotalAttri commonStoreData dressStoreData geniusStoreData guildStoreData taskData " +
            "guildTaskCommonData guildTaskListData gameStatisticData dailyResetData signUpSaveData upgradeData activityData teamSecretData " +
            "privilegeRewardData magicCardData guiderData offlineRewardData plateData edStageChestData happySevenData petSlot petData petFrag " +
            "purchaseActivityData purchaseSevenDaily developFund timeLimitedGift powerRankReward saveGuildCommonData saveGuildBossRewardData " +
            "saveEquipedJewelData saveBagJewelData jewelTaskData").Split(' ');

        /// <summary>
        /// The "recoveryData" of selectHero: each stored save under the name its loader reads. happySeven is read back as
        /// happySevenData, saveBlackListData.blackList as blackListData (the JSON text itself), and petFrag/petSlot/petDrawing/
        /// petEgg/petGift inside petData (a list never saved there is "[]"). The refine, artifact and dungeon arrays default to [].
        /// </summary>
        public JsonObject Recovery(string heroUUID)
        {
            var r = new JsonObject();
            foreach (string key in RecoveryKeys)
                r[key] = null;
            Dictionary<string, JsonNode> ups;
            if (Uploads.TryGetValue(heroUUID, out ups))
            {
                foreach (var up in ups.Where(u => !Records.Contains(u.Key)))
                {
                    if (up.Key == "happySeven") r["happySevenData"] = J.Clone(up.Value);
                    else if (up.Key == "saveBlackListData") r["blackListData"] = J.Clone(up.Value?["blackList"]);
                    else if (up.Key != "petDrawing" && up.Key != "petEgg" && up.Key != "petGift") r[up.Key] = J.Clone(up.Value);
                }
            }
            foreach (string key in new[] { "heroRefineData", "heroArtifactData", "heroDungeonData" })
                if (r[key] == null) r[key] = new JsonArray();
            var pet = J.Clone(Up(heroUUID, "petData")) as JsonObject ?? new JsonObject();
            foreach (var p in new[] { ("petData", "PetData"), ("petFrag", "PetFragData"), ("petSlot", "PetSlotData"), ("petDrawing", "PetDrawingData"), ("petEgg", "PetEggData"), ("petGift", "PetGiftData") })
                pet[p.Item2] = J.Clone(Up(heroUUID, p.Item1)?[p.Item2]) ?? "[]";
            r["petData"] = pet;
            return r;
        }

        /// <summary>A login "userHeroInfo" entry (HeroBaseData): name, type, level and power as text, the six final
        /// attributes from heroTotalAttri, and the worn fashion list (JSON text) from heroFashionData.</summary>
        public JsonObject HeroBase(HeroRecord h)
        {
            var info = new JsonObject
            {
                ["HeroUUID"] = h.HeroUUID,
                ["HeroType"] = h.HeroType,
                ["UserHeroName"] = h.UserHeroName,
                ["UserHeroLevel"] = J.S(Up(h.HeroUUID, "heroCommonData"), "CurLevel") ?? "1",
                ["UserHeroPower"] = J.S(Up(h.HeroUUID, "heroCommonData"), "CurrentPower") ?? "0",
                ["WearFashionData"] = J.S(Up(h.HeroUUID, "heroFashionData"), "WearFashionData") ?? "[]",
                ["createdTime"] = TimeText(h.Created),
            };
            foreach (string key in new[] { "Strength", "Agility", "Intelligence", "Stamina", "Spirit", "Luck" })
                info[key] = Num(h.HeroUUID, "heroTotalAttri", key);
            return info;
        }
        #endregion

        #region 邮件与购买
        /// <summary>Adds a mail in the shape MailBoxManager reads; returns its id.</summary>
        public int AddMail(HeroRecord hero, string title, string text, JsonArray rewards, string tag, string sender)
        {
            int id = ++lastMailId;
            hero.Mails.Add(new JsonObject
            {
                ["MailId"] = id.ToString(), ["MailTitle"] = title, ["MailText"] = text, ["SenderName"] = sender,
                ["SendTime"] = TimeText(Clock().LocalDateTime), ["IsReceived"] = false, ["Tag"] = tag, ["RewardInMailList"] = rewards,
            });
            return id;
        }

        public static JsonArray Reward(string type, int value, int id = 0)
        {
            var reward = new JsonObject { ["Type"] = type, ["Value"] = value };
            if (id != 0) reward["ID"] = id;
            return new JsonArray(reward);
        }

        /// <summary>Delivers a product: a purchase mail whose text is the product name and whose reward is its diamonds
        /// (the first purchase adds FirstDiamond, later ones BonusDiamond); a card extends its end time by 30 days.</summary>
        public JsonObject Deliver(HeroRecord hero, string productId)
        {
            Product p;
            if (!Products.TryGetValue(productId ?? "", out p))
                p = new Product { Name = productId };
            int times;
            hero.PurchaseTimes.TryGetValue(productId ?? "", out times);
            int diamond = p.RewardDiamond + (times <= 0 ? p.FirstDiamond : p.BonusDiamond);
            hero.PurchaseTimes[productId ?? ""] = times + 1;
            if (p.Card == "month") hero.MonthCardEnd = Math.Max(hero.MonthCardEnd, UnixNow) + 30 * 86400;
            if (p.Card == "ultra") hero.UltraCardEnd = Math.Max(hero.UltraCardEnd, UnixNow) + 30 * 86400;
            int mailId = AddMail(hero, "充值成功", p.ProductName, Reward("Diamond", diamond), "Purchase", "系统");
            var reply = new JsonObject
            {
                ["isSuccess"] = true, ["productId"] = productId, ["mailId"] = mailId, ["diamond"] = diamond,
                ["localOrderId"] = "", ["sdkOrderId"] = "", ["purchaseData"] = PurchaseData(hero),
            };
            CardTimes(hero, reply);
            return reply;
        }

        /// <summary>"purchaseData": JSON text of [{ProductID, PurchaseTimes}].</summary>
        public string PurchaseData(HeroRecord hero)
        {
            var list = new JsonArray(hero.PurchaseTimes.Select(p => (JsonNode)new JsonObject { ["ProductID"] = p.Key, ["PurchaseTimes"] = p.Value }).ToArray());
            return list.ToJsonString(J.Options);
        }

        public void CardTimes(HeroRecord hero, JsonObject reply)
        {
            if (hero.MonthCardEnd > 0) reply["monthCardEndTime"] = hero.MonthCardEnd.ToString();
            if (hero.UltraCardEnd > 0) reply["ultraCardEndTime"] = hero.UltraCardEnd.ToString();
        }

        /// <summary>The client's product table (a Resources/Data JSON file whose rows carry ProductID and RewardDiamond),
        /// found by walking up from the program's and the working folder; empty when there is none.</summary>
        static Dictionary<string, Product> LoadProducts()
        {
            var products = new Dictionary<string, Product>();
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (var dir = new DirectoryInfo(start); dir != null && products.Count == 0; dir = dir.Parent)
                {
                    string data = Path.Combine(dir.FullName, "Resources", "Data");
                    if (!Directory.Exists(data))
                        continue;
                    foreach (string file in Directory.GetFiles(data, "*.json"))
                    {
                        string text = File.ReadAllText(file);
                        if (!text.Contains("\"RewardDiamond\"") || !text.Contains("\"ProductID\""))
                            continue;
                        foreach (var row in (JsonNode.Parse(text) as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                            products[J.S(row, "ProductID")] = new Product
                            {
                                Price = J.I(row, "Price"), RewardDiamond = J.I(row, "RewardDiamond"),
                                FirstDiamond = J.I(row, "FirstDiamond"), BonusDiamond = J.I(row, "BonusDiamond"),
                            };
                    }
                }
            }
            return products;
        }
        #endregion

        public RedPack NewRedPack() { var pack = new RedPack { Id = ++lastPackId }; RedPacks[pack.Id] = pack; return pack; }
    }

    /// <summary>Reading the client's JSON the way its LitJson writes it (numbers, bools or their text).</summary>
    public static class J
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>The text of a scalar field (a string as is, a number or bool as written), or null.</summary>
        public static string S(JsonNode node, string key)
        {
            JsonNode v = null;
            if (node is JsonObject o) o.TryGetPropertyValue(key, out v);
            if (v is JsonValue jv)
                return jv.GetValueKind() == JsonValueKind.String ? jv.GetValue<string>() : jv.ToJsonString();
            return v?.ToJsonString(Options);
        }

        public static int I(JsonNode node, string key, int def = 0)
        {
            double d;
            return double.TryParse(S(node, key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : def;
        }

        public static bool B(JsonNode node, string key)
        {
            bool b;
            return bool.TryParse(S(node, key), out b) && b;
        }

        public static JsonNode Clone(JsonNode node) { return node?.DeepClone(); }
    }
}
