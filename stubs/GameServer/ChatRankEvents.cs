// Stand-in for the game's server, which is not rebuilt: chat rooms and the guild room (lines go out as "roomChat",
// each room keeps its last 40 lines, the guild room 30), red packs, the leaderboards built from the heroes' uploads
// (power, stage and level from heroCommonData), the pet activity pools and the genius draw check ("drawingCall").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameEvents
    {
        void RegisterChatRank()
        {
            handlers["getPowerRank"] = (s, d) => Rank(s, d, "getPowerRank", "Power");
            handlers["getStageRank"] = (s, d) => Rank(s, d, "getStageRank", "CurMaxStage");
            handlers["getBonusRank"] = (s, d) => Rank(s, d, "getBonusRank", "BonusScore");
            handlers["getPvpDamageRank"] = (s, d) => Rank(s, d, "getPvpDamageRank", "PvpDamage");
            handlers["getActivityPowerRank"] = (s, d) => Rank(s, d, "getActivityPowerRank", "Power");
            handlers["getGuildTotalPowerRank"] = (s, d) =>
                s.Send("getGuildTotalPowerRank", new JsonObject { ["isSuccess"] = true, ["myRank"] = new JsonObject(), ["guildTotalPowerRank"] = new JsonArray() });
            handlers["petActivityData"] = (s, d) => s.Send("petActivityData", Store.PetActivity.DeepClone());
            handlers["drawingCall"] = (s, d) => s.Send("drawingCall", new JsonObject { ["isSuccess"] = true });

            handlers["getRoomDataList"] = (s, d) => s.Send("getRoomDataList", new JsonObject
            {
                ["isSuccess"] = true,
                ["roomDataList"] = new JsonArray(Store.Rooms.Select(r => (JsonNode)new JsonObject
                {
                    ["RoomId"] = r.Id, ["RoomName"] = r.Name, ["RoomStatus"] = Members(r) * 2 < r.Capacity ? 1 : Members(r) * 10 < r.Capacity * 9 ? 2 : 3,
                }).ToArray()),
            });
            handlers["enterRoom"] = EnterRoom;
            handlers["enterGuildRoom"] = (s, d) =>
            {
                s.InGuildRoom = true;
                s.Send("enterGuildRoom", new JsonObject { ["isSuccess"] = true });
                s.Send("roomChatCache", CacheReply(Store.GuildChat, true));
            };
            handlers["exitGuildRoom"] = (s, d) => { s.InGuildRoom = false; s.Send("exitGuildRoom", new JsonObject { ["isSuccess"] = true }); };
            handlers["getInitRoomChatCache"] = (s, d) => s.Send("roomChatCache", CacheReply(Room(s.RoomId)?.Cache ?? new List<JsonObject>(), false));
            handlers["getNormalRoomChatCache"] = (s, d) => s.Send("roomChatCache", CacheReply(Room(J.I(d, "RoomId"))?.Cache ?? new List<JsonObject>(), false));
            handlers["roomChat"] = (s, d) => Chat(s, d, false);
            handlers["guildRoomChat"] = (s, d) => Chat(s, d, true);

            handlers["sendRedPack"] = (s, d) => SendRedPack(s, d, "sendRedPack", false);
            handlers["sendGuildRedPack"] = (s, d) => SendRedPack(s, d, "sendGuildRedPack", true);
            handlers["openRedPack"] = OpenRedPack;
            handlers["getRedPackDiamond"] = GetRedPackDiamond;
            handlers["checkAllRedPack"] = CheckAllRedPack;
        }

        #region 排行
        JsonObject RankRow(HeroRecord h, int rank)
        {
            string id = h.HeroUUID;
            return new JsonObject
            {
                ["HeroUUID"] = id, ["Name"] = h.UserHeroName, ["HeroType"] = h.HeroType,
                ["CurLevel"] = (int)Store.Num(id, "heroCommonData", "CurLevel", 1),
                ["Power"] = (int)Store.Num(id, "heroCommonData", "CurrentPower"),
                ["CurMaxStage"] = (int)Store.Num(id, "heroCommonData", "CurMaxStage"),
                ["BonusScore"] = 0, ["PvpDamage"] = 0,   // the uploads carry no bonus score or arena damage
                ["PvpRank"] = rank, ["CurrentRank"] = rank,
            };
        }

        /// <summary>Every hero ordered by one field (then power, then age); the first 50 rows and the asker's rank (0 if unranked).</summary>
        void Rank(Session s, JsonNode d, string eventName, string field)
        {
            var rows = Store.Heroes.Values.OrderBy(h => h.Created).Select(h => RankRow(h, 0))
                .OrderByDescending(r => J.I(r, field)).ThenByDescending(r => J.I(r, "Power")).ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i]["PvpRank"] = i + 1;
                rows[i]["CurrentRank"] = i + 1;
            }
            string me = HeroOf(s, d)?.HeroUUID;
            var reply = new JsonObject { ["isSuccess"] = true, ["pvpRank"] = new JsonArray(rows.Take(50).ToArray()) };
            if (eventName != "getActivityPowerRank")
                reply["myRank"] = rows.FindIndex(r => J.S(r, "HeroUUID") == me) + 1;
            s.Send(eventName, reply);
        }
        #endregion

        #region 聊天
        ChatRoom Room(int id) { return Store.Rooms.FirstOrDefault(r => r.Id == id); }
        int Members(ChatRoom room) { return host.Sessions.Count(s => s.RoomId == room.Id); }

        /// <summary>A chat line as ChatRoomDataManager reads it (sendTime in Unix seconds as text).</summary>
        JsonObject Line(HeroRecord h, string content, bool guild)
        {
            return new JsonObject
            {
                ["senderName"] = h.UserHeroName, ["senderVipLevel"] = 0, ["content"] = content ?? "", ["heroUUID"] = h.HeroUUID,
                ["isRecord"] = false, ["sendTime"] = Store.UnixNow.ToString(), ["isGuildMessage"] = guild,
                ["senderHeroType"] = h.HeroType, ["chatLineType"] = "normal",
            };
        }

        /// <summary>"roomChatCache": the kept lines, marked as records.</summary>
        static JsonObject CacheReply(List<JsonObject> cache, bool guild)
        {
            var lines = cache.Select(l => { var c = (JsonObject)l.DeepClone(); c["isRecord"] = true; return (JsonNode)c; }).ToArray();
            return new JsonObject { ["isSuccess"] = true, ["isGuildMsg"] = guild, ["cacheList"] = new JsonArray(lines) };
        }

        /// <summary>Keeps the line and sends it as "roomChat" to the sender's room, or to everyone in the guild room.</summary>
        void Broadcast(Session from, JsonObject line, bool guild)
        {
            var cache = guild ? Store.GuildChat : Room(from.RoomId)?.Cache;
            if (cache != null)
            {
                cache.Add((JsonObject)line.DeepClone());
                if (cache.Count > (guild ? 30 : 40))
                    cache.RemoveAt(0);
            }
            var reply = new JsonObject { ["isSuccess"] = true, ["chatLineData"] = line };
            foreach (var s in host.Sessions.Where(s => s.HeroUUID != null && (guild ? s.InGuildRoom : s.RoomId == from.RoomId)))
                s.Send("roomChat", reply);
        }

        void Chat(Session s, JsonNode d, bool guild)
        {
            var hero = HeroOf(s, d);
            if (hero != null)
                Broadcast(s, Line(hero, J.S(d, "Content"), guild), guild);
        }

        void EnterRoom(Session s, JsonNode d)
        {
            var room = Room(J.I(d, "RoomId"));
            if (room == null)
                s.Send("enterRoom", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 0 });
            else if (room.Id != s.RoomId && Members(room) >= room.Capacity)
                s.Send("enterRoom", new JsonObject { ["isSuccess"] = false, ["errorCode"] = 1 });
            else
            {
                s.RoomId = room.Id;
                s.InGuildRoom = false;
                s.Send("enterRoom", new JsonObject { ["isSuccess"] = true, ["cacheList"] = CacheReply(room.Cache, false)["cacheList"].DeepClone() });
            }
        }
        #endregion

        #region 红包
        /// <summary>{Content, TotalNum, TotalDiamond, Type}: the pack is split now (evenly, or at random with at least 1 each
        /// for "lucky"), announced as a redpack line, and the reply's value is what the sender pays.</summary>
        void SendRedPack(Session s, JsonNode d, string eventName, bool guild)
        {
            var hero = HeroOf(s, d);
            int total = J.I(d, "TotalDiamond"), num = J.I(d, "TotalNum");
            string type = J.S(d, "Type") == "lucky" ? "lucky" : "normal";
            string error = hero == null ? "角色不存在" : num <= 0 || total < num ? "红包钻石数不能少于个数"
                : Store.Num(hero.HeroUUID, "heroCommonData", "Diamond", total) < total ? "钻石不足" : null;
            if (error != null)
            {
                s.Send(eventName, Fail(error));
                return;
            }
            var pack = Store.NewRedPack();
            pack.Sender = hero; pack.Content = J.S(d, "Content") ?? ""; pack.Type = type; pack.Total = total; pack.Num = num;
            pack.Guild = guild; pack.RoomId = s.RoomId;
            var shares = Enumerable.Repeat(type == "lucky" ? 1 : total / num, num).ToArray();
            for (int left = total - shares.Sum(), i = 0; left > 0; left--, i++)
                shares[type == "lucky" ? Random.Shared.Next(num) : i % num]++;
            shares.ToList().ForEach(pack.Shares.Enqueue);
            pack.Line = Line(hero, pack.Content, guild);
            pack.Line["chatLineType"] = "redpack";
            pack.Line["diamondTotal"] = total;
            pack.Line["attenderTotal"] = num;
            pack.Line["redpackType"] = type;
            pack.Line["redpackID"] = pack.Id;
            s.Send(eventName, new JsonObject { ["isSuccess"] = true, ["value"] = total });
            Broadcast(s, (JsonObject)pack.Line.DeepClone(), guild);
        }

        /// <summary>Opening takes the next share for the hero (once); the detail shows who got how much.</summary>
        void OpenRedPack(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            RedPack pack;
            if (hero == null || !Store.RedPacks.TryGetValue(J.I(d, "PackID"), out pack))
            {
                s.Send("openRedPack", Fail("红包不存在"));
                return;
            }
            var mine = pack.Takes.FirstOrDefault(t => t.HeroUUID == hero.HeroUUID);
            if (mine == null && pack.Shares.Count > 0)
                pack.Takes.Add(mine = new PackTake { HeroUUID = hero.HeroUUID, Name = hero.UserHeroName, Value = pack.Shares.Dequeue() });
            s.Send("openRedPack", new JsonObject
            {
                ["isSuccess"] = true,
                ["redPackDetail"] = new JsonObject
                {
                    ["senderName"] = pack.Sender.UserHeroName, ["content"] = pack.Content, ["myDiamond"] = mine?.Value ?? 0,
                    ["totalDiamond"] = pack.Total, ["curAttender"] = pack.Takes.Count, ["curDiamond"] = pack.Takes.Sum(t => t.Value),
                    ["totalAttender"] = pack.Num, ["packType"] = pack.Type, ["isDiamondGet"] = mine?.Claimed ?? false,
                    ["recordData"] = new JsonArray(pack.Takes.Select(t => (JsonNode)new JsonObject { ["name"] = t.Name, ["value"] = t.Value }).ToArray()),
                },
            });
        }

        void GetRedPackDiamond(Session s, JsonNode d)
        {
            var hero = HeroOf(s, d);
            RedPack pack;
            Store.RedPacks.TryGetValue(J.I(d, "packID"), out pack);
            var mine = pack?.Takes.FirstOrDefault(t => t.HeroUUID == hero?.HeroUUID);
            if (mine == null || mine.Claimed)
            {
                s.Send("getRedPackDiamond", Fail("没有可领取的钻石"));
                return;
            }
            mine.Claimed = true;
            s.Send("getRedPackDiamond", new JsonObject { ["isSuccess"] = true, ["value"] = mine.Value });
        }

        /// <summary>The packs with shares left in the hero's room, and in the guild room when the hero is in it.</summary>
        void CheckAllRedPack(Session s, JsonNode d)
        {
            var open = Store.RedPacks.Values.Where(p => p.Shares.Count > 0 && (p.Guild ? s.InGuildRoom : p.RoomId == s.RoomId));
            s.Send("checkAllRedPack", new JsonObject { ["isSuccess"] = true, ["resultList"] = new JsonArray(open.Select(p => p.Line.DeepClone()).ToArray()) });
        }
        #endregion
    }
}
