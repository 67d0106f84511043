/*
 * Drives the pet systems end to end against an in-process Game and its server. Each test starts a
 * game, creates or selects a hero, and calls a manager singleton: the pet activity, drawing,
 * drops, pets and skills, the pet and guild shops, or monsters. It then checks both the local
 * state and what the client uploaded for the hero. The static helpers read the current hero
 * through User.Me, so they only work once a hero exists. Asynchronous answers are awaited by
 * polling with game.Until. Restart tests quit and build a second Game on the same server and data
 * folder, so saved state is loaded back.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using FensaVel.UI;
using IxdeZo.Data;
using Xunit;

namespace IxdeZo.Tests
{
    /// <summary>Pet jobs (issue 9): activity, drawing, eggs and gifts, drops, pets, skills, shops, monster pet skills.</summary>
    public class PetTests
    {
        /// <summary>
        /// Evaluated on every access, so after a restart it returns whatever hero is current at
        /// that moment, not one captured earlier.
        /// </summary>
        private static HeroInfo Hero { get { return User.Me.CurHero; } }

        /// <summary>
        /// The last payload the server recorded for the current hero under this event name; callers
        /// treat null as nothing uploaded yet.
        /// </summary>
        private static JsonNode Upload(Game game, string eventName) { return game.Server.GetUpload(Hero.HeroUUID, eventName); }

        /// <summary>
        /// The upload's field holds a JSON array as text, which is parsed and counted; for example
        /// "[{...}]" gives 1. It returns -1 when nothing was uploaded, so a wait for a count of 1
        /// cannot pass before the first upload arrives.
        /// </summary>
        private static int Count(Game game, string eventName, string key)
        {
            var up = Upload(game, eventName);
            return up == null ? -1 : JsonNode.Parse((string)up[key]).AsArray().Count;
        }

        /// <summary>
        /// How many of the item id the player holds, as ItemManager reports it.
        /// </summary>
        private static int Items(int id) { return ItemManager.Instance.GetItemNumById(id); }

        /// <summary>Asks for the activity's pools, as its window does, and waits for the server's.</summary>
        private static void Pools(Game game)
        {
            PetActivityManager.Instance.AskForActivityData();
            // The pools arrive asynchronously; a non-empty reward list is taken as the sign that
            // the server's answer was applied.
            game.Until(() => PetActivityManager.Instance.PetRewardList.Count > 0);
        }

        private static string[] Drawn(JsonNode record)
        {
            // Result is JSON stored as a string inside the record, so it is parsed a second time.
            // Each drawn entry becomes "Type:ID:Value"; a 50-gold draw gives "Gold:0:50", the form
            // the pool arrays below use.
            return JsonNode.Parse((string)record["Result"]).AsArray().Select(r => r["Type"] + ":" + r["ID"] + ":" + r["Value"]).ToArray();
        }

        /// <summary>
        /// Wraps the row texts in brackets joined by commas and parses them as one array; two rows
        /// give a two-element JsonArray.
        /// </summary>
        private static JsonArray Rows(params string[] rows) { return (JsonArray)JsonNode.Parse("[" + string.Join(",", rows) + "]"); }

        [Fact]
        public void PetActivityGetsPoolsDrawsFillChestsAndRecords()
        {
            using (var game = new Game())
            {
                // Set on the server store before Start so the client receives these tables. Chest
                // 1 needs a score of 1 and chest 9 needs 11. The normal pool weighs gold 3 to item
                // 30's 1, and the super pool has only the pet-fragment row.
                game.Server.Store.PetActivity = new JsonObject
                {
                    ["chestReward"] = Rows("{\"ID\":1,\"ActivityName\":\"a\",\"TargetValue\":1,\"RewardType\":\"Gold\",\"RewardID\":0,\"RewardNum\":77}",
                                           "{\"ID\":9,\"ActivityName\":\"b\",\"TargetValue\":11,\"RewardType\":\"Diamond\",\"RewardID\":0,\"RewardNum\":5}"),
                    ["rankReward"] = Rows("{\"ID\":1,\"Rank\":\"1-3\",\"RewardType\":\"Diamond\",\"RewardId\":0,\"RewardNum\":300}"),
                    ["rewardList"] = Rows("{\"Id\":1,\"RewardType\":\"Gold\",\"RewardId\":0,\"Rewardnum\":50,\"Weight\":3}", "{\"Id\":2,\"RewardType\":\"Item\",\"RewardId\":30,\"Rewardnum\":2,\"Weight\":1}"),
                    ["superList"] = Rows("{\"Id\":1,\"RewardType\":\"PetFrag\",\"RewardId\":2,\"Rewardnum\":5,\"Weight\":1}"),
                };
                game.Start("act");
                game.CreateHero(HeroType.Warrior, "act");
                var pam = PetActivityManager.Instance;
                // The activity dictionary must hold the pet activity button as a PetActivityInfo
                // for the manager's calls below to apply to it.
                Assert.IsType<PetActivityInfo>(EDActivityManager.Instance.AllActivityDic["btn_petActivity"]);

                pam.AskForActivityData();
                // Exactly two normal rewards means the two rewardList rows above have been loaded.
                game.Until(() => pam.PetRewardList.Count == 2);
                Assert.Equal(77, (int)pam.AllPetChestInfo[1].RewardList[0].RewardNum);
                Assert.Equal(11, (int)pam.AllPetChestInfo[9].TargetValue);
                Assert.Equal(300, (int)pam.RankRewardList.Single().theReward.RewardNum);
                Assert.Equal(CommonRewardType.PetFrag, pam.SuperRewardList.Single().PetReward.RewardType);

                // 1150 diamonds pays for one single draw (100) and one ten draw (1000), leaving 50
                // over.
                Hero.Diamond = 1150;
                pam.PurchaseOnce();
                Assert.Equal(1150 - 100, (int)Hero.Diamond);
                // A single draw adds one point of score, which meets chest 1's target of 1.
                Assert.Equal(1, (int)pam.AllScore);
                Assert.True(pam.AllPetChestInfo[1].IsCompleted);
                Assert.True(MMUIManager.Instance.IsWindowOpen("PetDrawingPopUp"));
                // The draw record reaches the server asynchronously, so the test waits for it
                // before reading.
                game.Until(() => Upload(game, "recordPetActivity") != null);
                var once = Upload(game, "recordPetActivity");
                Assert.Equal("PetActivityOnce", (string)once["DrawingKey"]);
                // The record holds the before and after values: score 0 to 1 and diamonds 1150 to
                // 1050.
                Assert.Equal(new[] { 0, 1, 1150, 1050 }, new[] { "BeforeScore", "AfterScore", "BeforeDiamond", "AfterDiamond" }.Select(k => (int)once[k]));
                var pool = new[] { "Gold:0:50", "Item:30:2" };
                Assert.Contains(Drawn(once).Single(), pool);

                // The ten draw costs 1000 (1050 to 50) and adds 10 score, so 1 + 10 = 11 meets
                // chest 9's target of 11.
                pam.PurchaseTence();
                Assert.Equal(1050 - 1000, (int)Hero.Diamond);
                Assert.Equal(11, (int)pam.AllScore);
                Assert.True(pam.AllPetChestInfo[9].IsCompleted);
                game.Until(() => (string)Upload(game, "recordPetActivity")["DrawingKey"] == "PetActivityTence");
                var ten = Drawn(Upload(game, "recordPetActivity"));
                // The first nine results come from the normal pool. The tenth comes from the super
                // pool, whose only row makes its text fixed as "PetFrag:2:5".
                Assert.All(ten.Take(9), r => Assert.Contains(r, pool));
                Assert.Equal("PetFrag:2:5", ten[9]);

                // After claiming, Save writes the chest list, and reading it back under
                // "PetActivityChestData" shows the received flag was persisted.
                pam.AllPetChestInfo[1].GetReward();
                pam.Save();
                var saved = LocalSaveDataManager.Instance.LoadHeroDataList<EDActivitySaveData>("PetActivityChestData");
                Assert.True(saved.Single(s => s.ID == 1).IsReceived);
            }
        }

        [Fact]
        public void PetActivityRefusesShortDiamondsAndGivesTheDailyFreeDraw()
        {
            using (var game = new Game())
            {
                game.Start("act2");
                game.CreateHero(HeroType.Warrior, "act2");
                var pam = PetActivityManager.Instance;
                // 99 is one short of the single-draw price of 100, so neither purchase may change
                // diamonds or score.
                Hero.Diamond = 99;
                pam.PurchaseOnce();
                pam.PurchaseTence();
                Assert.Equal(99, (int)Hero.Diamond);
                Assert.Equal(0, (int)pam.AllScore);

                // Moves the server clock a day ahead; after the isAlive push the test waits for
                // the daily free draw to turn on.
                game.Server.Store.Clock = () => DateTimeOffset.Now.AddDays(1);
                game.Server.Push("isAlive", new JsonObject { ["isSuccess"] = true }, Hero.HeroUUID);
                game.Until(() => pam.IsDrawingFree);
                // The pools are requested again before drawing, as the activity window does.
                Pools(game);
                // The free draw charges nothing and clears the flag. The record carries IsFree,
                // and the local save under "PetActivityData" also shows the flag cleared.
                pam.PurchaseOnce();
                Assert.False(pam.IsDrawingFree);
                Assert.Equal(99, (int)Hero.Diamond);
                game.Until(() => Upload(game, "recordPetActivity") != null);
                Assert.True((bool)Upload(game, "recordPetActivity")["IsFree"]);
                Assert.False(LocalSaveDataManager.Instance.LoadHeroData<PetActivitySaveData>("PetActivityData").IsDrawingFree);
            }
        }

        [Fact]
        public void PetActivityChestsResetOnlyOnANewerVersionAlsoAfterARestart()
        {
            using (var game = new Game())
            {
                // The activity key given at login and the later push both carry version 1, so the
                // manager settles on version 1.
                game.Server.Store.LoginExtras["activityKey"] = ActivityKey(1);
                game.Start("ver");
                game.CreateHero(HeroType.Warrior, "ver");
                game.Server.Push("needRefreshCommonData", new JsonObject { ["activityKey"] = ActivityKey(1) }, Hero.HeroUUID);
                game.Until(() => PetActivityManager.Instance.PetActivityVersion == 1);
                // 100 diamonds is exactly one single draw, which completes chest 1; the chest is
                // then claimed and saved.
                Hero.Diamond = 100;
                Pools(game);
                PetActivityManager.Instance.PurchaseOnce();
                PetActivityManager.Instance.AllPetChestInfo[1].GetReward();
                PetActivityManager.Instance.Save();

                game.Quit();
                // Same server and data folder, so the version and the chest's received flag come
                // back from the saved data.
                using (var again = new Game(game.Server, game.DataFolder))
                {
                    again.Start("ver");
                    again.SelectHero();
                    var pam = PetActivityManager.Instance;
                    Assert.Equal(1, pam.PetActivityVersion);
                    Assert.True(pam.AllPetChestInfo[1].IsReceived);
                    // Only the push with version 2 clears the received flag; the restart at the
                    // same version kept it.
                    again.Server.Push("needRefreshCommonData", new JsonObject { ["activityKey"] = ActivityKey(2) }, Hero.HeroUUID);
                    again.Until(() => pam.PetActivityVersion == 2);
                    Assert.False(pam.AllPetChestInfo[1].IsReceived);
                }
            }
        }

        /// <summary>
        /// Builds the payload the server sends: activityKey is a JSON array held as a string, with
        /// one row for the pet activity button. Its begin and end dates lie far on either side of
        /// now, and the given ActivityVersion is set. activityReward is left empty.
        /// </summary>
        private static JsonObject ActivityKey(int version)
        {
            string key = "[{\"ButtonName\":\"btn_petActivity\",\"ActivityName\":\"宠物活动\",\"BeginDate\":\"2000-01-01 00:00:00\"," +
                         "\"EndDate\":\"2100-01-01 00:00:00\",\"DiscountValue\":1,\"ActivityVersion\":" + version + "}]";
            return new JsonObject { ["activityKey"] = key, ["activityReward"] = new JsonArray() };
        }

        [Fact]
        public void PetDrawingPoolDrawsGrantRewardsAndPetCoinsAndRecord()
        {
            using (var game = new Game())
            {
                game.Start("draw");
                game.CreateHero(HeroType.Warrior, "draw");
                var pdm = PetDrawingManager.Instance;
                // A new hero sees six pool items, each with a reward, and the first single draw
                // free.
                Assert.Equal(6, pdm.AllItemData.Count);
                Assert.All(pdm.AllItemData.Values, i => Assert.NotNull(i.Reward));
                Assert.True(pdm.IsDrawingOnceFree);

                var item = pdm.PurchaseOnce();
                Assert.Contains(item, pdm.AllItemData.Values);
                // Item 22 goes up by one per draw. If the drawn reward is itself item 22, its
                // amount is subtracted before comparing with 1.
                Assert.Equal(1, Items(22) - (item.Reward.RewardType == CommonRewardType.Item && item.Reward.RewardID == 22 ? (int)item.Reward.RewardNum : 0));
                Assert.False(pdm.IsDrawingOnceFree);
                game.Until(() => Upload(game, "recordDrawing") != null);
                Assert.Equal("PetOnce", (string)Upload(game, "recordDrawing")["DrawingKey"]);

                int coins = Items(22);
                var ten = pdm.PurchaseTence();
                Assert.Equal(10, ten.Count);
                // Ten draws add 10 of item 22, plus whatever item-22 rewards were drawn.
                Assert.Equal(coins + 10 + ten.Where(t => t.Reward.RewardType == CommonRewardType.Item && t.Reward.RewardID == 22).Sum(t => (int)t.Reward.RewardNum), Items(22));
                game.Until(() => (string)Upload(game, "recordDrawing")["DrawingKey"] == "PetTence");
                // The ten-draw record holds all ten results.
                Assert.Equal(10, JsonNode.Parse((string)Upload(game, "recordDrawing")["Result"]).AsArray().Count);

                // ResetAllItem rewrites the local save under "_PetDrawingData" with the same
                // reward amounts as the live items. The uploaded PetDrawingData, parsed and
                // written back out, must equal JsonHelper's serialization of that list.
                pdm.ResetAllItem();
                var local = LocalSaveDataManager.Instance.LoadHeroDataList<PetDrawingSaveData>("_PetDrawingData");
                Assert.Equal(pdm.AllItemData.Values.Select(i => (int)i.Reward.RewardNum), local.Select(s => s.Reward.RewardNum));
                game.Until(() => JsonNode.Parse((string)Upload(game, "petDrawing")["PetDrawingData"]).ToJsonString() == JsonHelper.Serialize(local));
            }
        }

        [Fact]
        public void PetEggsAndGiftsOpenOldestFirstAndAreKeptAcrossARestart()
        {
            using (var game = new Game())
            {
                game.Start("egg");
                game.CreateHero(HeroType.Warrior, "egg");
                var pdm = PetDrawingManager.Instance;
                // A new hero starts with one egg holding a single B-quality pet reward.
                var first = pdm.CurrentPetEggList.Single().RewardList.Single();
                Assert.Equal(PetQualityType.B, first.Pet.ThisQuality);
                pdm.AddPetEgg(2);
                pdm.AddPetGift(1);
                pdm.AddPetGift(1);
                // The two gifts are given indexes 0 and 1 in the order they were added.
                Assert.Equal(new[] { 0, 1 }, pdm.CurrentPetGiftList.Select(g => g.Index));

                // UsePetEgg opens the first egg, the one the hero started with, and grants its pet
                // at star 1.
                Assert.Same(first, pdm.UsePetEgg().Single());
                Assert.Equal(1, (int)PetManager.Instance.AllPetList[first.RewardID].CurrentStar);
                var gift = pdm.CurrentPetGiftList[0];
                // UsePetGift returns the first gift's own reward list object, not a copy of it.
                Assert.Same(gift.RewardList, pdm.UsePetGift());
                // One egg and one gift remain; the test waits until both uploads show that, then
                // records their text to compare after the restart.
                game.Until(() => Count(game, "petEgg", "PetEggData") == 1 && Count(game, "petGift", "PetGiftData") == 1);
                string egg = pdm.CurrentPetEggList[0].RewardList[0].ToString(), left = pdm.CurrentPetGiftList[0].RewardList[0].ToString();

                game.Quit();
                using (var again = new Game(game.Server, game.DataFolder))
                {
                    again.Start("egg");
                    again.SelectHero();
                    Assert.Equal(egg, PetDrawingManager.Instance.CurrentPetEggList.Single().RewardList[0].ToString());
                    Assert.Equal(left, PetDrawingManager.Instance.CurrentPetGiftList.Single().RewardList[0].ToString());
                }
            }
        }

        [Fact]
        public void PetDropPicksAGroupByWeightThenARewardInItAndAnUnknownEventGivesNone()
        {
            using (var game = new Game())
            {
                game.Start("drop");
                game.CreateHero(HeroType.Warrior, "drop");
                // GetRandomDrop is random, so 300 draws for event 2 are checked against wide
                // ranges instead of exact counts. Every drop must come from group 2 or 3.
                var drops = Enumerable.Range(0, 300).Select(_ => PetDropManager.Instance.GetRandomDrop(2)).ToList();
                Assert.All(drops, d => Assert.Contains(d.GroupId, new[] { 2, 3 }));
                Assert.InRange(drops.Count(d => d.GroupId == 3), 1, 120);
                Assert.InRange(drops.Count(d => d.GroupId == 2 && d.TheReward.RewardID == 1), 60, 230);
                // An event id with no drop table gives null rather than a drop.
                Assert.Null(PetDropManager.Instance.GetRandomDrop(99));
            }
        }

        [Fact]
        public void PetStarsLevelsRebornsAndRoundTrips()
        {
            using (var game = new Game())
            {
                game.Start("pet");
                game.CreateHero(HeroType.Warrior, "pet");
                // Pet 2 has a single skill with id 2, flies, and has four assist slots.
                var pet = PetManager.Instance.AllPetList[2];
                Assert.Equal(2, (int)pet.PetSkillList.Single().PetSkillId);
                Assert.Equal(PetMoveType.Fly, pet.PetMoveType);
                Assert.Equal(4, pet.AssistAttriInfoSlot.Count);

                Assert.False(pet.IsPetStarAvailable);
                // 60 fragments allow two star-ups. The first uses 20, leaving 40, and the second
                // uses the other 40, leaving 0; star 2 fills assist slot 1.
                RewardHelper.GetReward(new CommonRewardData(CommonRewardType.PetFrag, 2, 60), RewardSourceType.Pet);
                Assert.True(pet.IsPetStarAvailable);
                pet.StarUp();
                Assert.Equal(new[] { 1, 1, 40 }, new[] { (int)pet.CurrentStar, (int)pet.CurrentLevel, PetManager.Instance.GetPetFragNum(2) });
                pet.StarUp();
                Assert.Equal(2, (int)pet.CurrentStar);
                Assert.Equal(0, PetManager.Instance.GetPetFragNum(2));
                Assert.NotNull(pet.AssistAttriInfoSlot[1]);
                game.Until(() => Upload(game, "petData") != null && ((string)Upload(game, "petData")["PetData"]).Contains("\"CurrentStar\":2"));

                while (Hero.CurLevel < 3) Hero.AddExp(100);
                int heroLevel = Hero.CurLevel;
                Assert.False(pet.IsPetLevelAvailable);
                // Five of item 33 are what makes levelling the pet available.
                ItemManager.Instance.AddItemByID(33, 5);
                Assert.True(pet.IsPetLevelAvailable);
                pet.AddExp(4000);
                Assert.Equal(heroLevel, (int)pet.CurrentLevel);
                Assert.Equal(PetManager.Instance.GetLevelUpNum(heroLevel), (int)pet.CurExp);
                // Init + level × (delta + (star 2 − 1) × star delta): 20 + L × (2 + 10), 200 + L × (20 + 100).
                Assert.Equal(20 + heroLevel * 12f, (float)pet.FinalAttack);
                Assert.Equal(200 + heroLevel * 120f, (float)pet.FinalHp);
                // Fight power is 200 plus slot 1's attribute power plus EquipManager's points for
                // the pet's attributes.
                Assert.Equal(200 + pet.AssistAttriInfoSlot[1].PetAttriPower + EquipManager.Instance.GetPoint(pet.GetAttribute()), (int)pet.FightPower);

                // A fresh PetInfo that resolves the live pet's save data must give the same assist
                // slots and fight power.
                var copy = new PetInfo(LocalData.Instance.PetDataList[1]);
                copy.ResolveData(pet.GetSaveData());
                Assert.Equal(pet.GetSaveData().PetAssistSaveArray, copy.GetSaveData().PetAssistSaveArray);
                Assert.Equal((int)pet.FightPower, (int)copy.FightPower);

                // Rebirth returns the pet to level 1 with 0 exp. It pays exp / 2 / 200 of item 32
                // in integer division, so 1000 exp gives 2, plus 2 of item 24. It also resets the
                // slot's refine count of 5 to 0.
                pet.AssistAttriInfoSlot[1].RefineTimes = 5;
                int exp = pet.CurExp;
                pet.RebornPetByItem();
                Assert.Equal(new[] { 1, 0, exp / 2 / 200, 2 }, new[] { (int)pet.CurrentLevel, (int)pet.CurExp, Items(32), Items(24) });
                Assert.Equal(0, pet.AssistAttriInfoSlot[1].RefineTimes);
            }
        }

        [Fact]
        public void PetSkillValueAndDescriptionGrowByStarUpWithItemTwentyFive()
        {
            using (var game = new Game())
            {
                game.Start("skill");
                game.CreateHero(HeroType.Warrior, "skill");
                var pet = PetManager.Instance.AllPetList[2];
                var skill = pet.PetSkillList[0];
                // A value of 0.1 shows as 10% in the description.
                Assert.Equal(0.1f, (float)skill.FinalValue, 4);
                Assert.Equal("装备掉落率提高10%", skill.ShowDescribe);
                Assert.False(skill.IsSkillStarUPAble);
                // Two of item 25 make the skill's star-up possible, while the pet's skill flag
                // stays off.
                ItemManager.Instance.AddItemByID(25, 2);
                Assert.True(skill.IsSkillStarUPAble);
                Assert.False(pet.IsPetSkillAvailable);
                skill.SkillStarUP();
                // After the star-up the description's figure rises to 12%. The shared
                // AllPetSkillInfo entry for skill 2 still reads star 0, and the next star unlocks
                // at 4.
                Assert.Equal("装备掉落率提高12%", skill.ShowDescribe);
                Assert.Equal(0, (int)PetManager.Instance.AllPetSkillInfo.Single(s => s.PetSkillId == 2).CurrentStar);
                Assert.Equal(4, (int)skill.UnLockNextStarNum);
            }
        }

        [Fact]
        public void PetShopSellsForPetCoinsAndTheGuildShopSellsOutAtItsLimit()
        {
            using (var game = new Game())
            {
                game.Start("shop");
                game.CreateHero(HeroType.Warrior, "shop");
                var shop = PetStoreManager.Instance;
                // With none of item 22 the purchase buys nothing.
                shop.SellItem(shop.PetStoreItemList[1]);
                Assert.Equal(0, Items(30));

                ItemManager.Instance.AddItemByID(22, 470);
                // Item 1 costs 10 of item 22 for 5 of item 30, so 470 becomes 460. Items 2 to 5
                // together cost 450, which leaves the 10 checked at the end.
                shop.SellItem(shop.PetStoreItemList[1]);
                Assert.Equal(new[] { 460, 5 }, new[] { Items(22), Items(30) });
                shop.SellItem(shop.PetStoreItemList[2]);
                Assert.Equal(10, PetManager.Instance.GetPetFragNum(2));
                shop.SellItem(shop.PetStoreItemList[3]);
                // Item 2 gives 10 fragments of pet 2, item 3 unlocks pet 3 at star 1, item 4 adds
                // fashion 1, and item 5 adds a purple equipment.
                Assert.Equal(1, (int)PetManager.Instance.AllPetList[3].CurrentStar);
                shop.SellItem(shop.PetStoreItemList[4]);
                Assert.Contains(Hero.BagFashionList, f => f.Id == 1);
                int bag = Hero.BagEquipList.Count;
                shop.SellItem(shop.PetStoreItemList[5]);
                Assert.Equal(bag + 1, Hero.BagEquipList.Count);
                Assert.Equal(EquipColor.Purple, Hero.BagEquipList.Last().EquipColor);
                Assert.Equal(10, Items(22));

                // Guild item 1 sells out on its second purchase, and the two purchases leave 4 of
                // item 25; guild item 2 adds one more equipment.
                var guild = GuildStoreManager.Instance.GuildStoreItemList[1];
                guild.SoldThisItem();
                Assert.False(guild.IsSoldOut);
                guild.SoldThisItem();
                Assert.True(guild.IsSoldOut);
                Assert.Equal(4, Items(25));
                GuildStoreManager.Instance.GuildStoreItemList[2].SoldThisItem();
                Assert.Equal(bag + 2, Hero.BagEquipList.Count);
                GuildStoreManager.Instance.Save();
                // The saved guild data must show item 1 bought twice.
                game.Until(() => ((string)Upload(game, "guildStoreData")["GuildStoreData"]).Contains("{\"ID\":1,\"CurrentPurchaseTimes\":2}"));
            }
        }

        [Fact]
        public void MonsterPetSkillsAreBuiltFromTheAssistTable()
        {
            using (var game = new Game())
            {
                game.Start("monster");
                // Only Start is called, with no hero. Monster 1's assist attributes 1 and 2 come
                // from the assist table with final values 50 and 5, as their own objects distinct
                // from PetManager's table entry.
                var monster = MonsterManager.Instance.MonsterList.First(m => m.ID == 1);
                var attris = monster.MySkillList.OfType<PetAssistAttriInfo>().ToList();
                Assert.Equal(new[] { 1, 2 }, attris.Select(a => a.AttriID));
                Assert.Equal(new[] { 50f, 5f }, attris.Select(a => a.FinalValue));
                Assert.NotSame(attris[0], PetManager.Instance.AllAssistAttriInfo[0]);
            }
        }
    }
}
