/*
 * Keeps the client-side chat state: the room list, the current room, the recent lines of the
 * normal and guild rooms, the lines for the room in view, emotion prefabs, red-pack details and a
 * local block list. Requests go out through ServerManager.Send, and replies come back into
 * OnServerMessage, which dispatches on the event name to parsers that fill the lists and then cast
 * "Data" events such as RefreshChatRoom. InitEventListener has to run first, because it subscribes
 * to server messages and account time events and loads the emotions. Each method first checks its
 * static xLua hotfix delegate, and when one is set it runs instead and the C# body is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using IxdeZo.UI;
using FensaVel;
using FensaVel.UI;

namespace IxdeZo.Data
{
	/// <summary>
	/// One shared instance through Singleton&lt;T&gt;. The methods here clear and refill the public
	/// lists in place and never assign new list objects, so a reference taken to one of them keeps
	/// seeing the updates.
	/// </summary>
	[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
	public class ChatRoomDataManager : Singleton<ChatRoomDataManager>
	{
		public List<GameObject> EmotionCacheList = new List<GameObject>();
		/// <summary>
		/// Recent normal-room lines, capped at 40 by AddANewChatLine. The list is emptied when a
		/// room is entered and refilled from the server's cache list.
		/// </summary>
		public List<ChatLineData> CurrentChatLineDataList = new List<ChatLineData>();
		/// <summary>
		/// Recent guild lines, capped at 30 by AddANewGuildChatLine. Entering a normal room or
		/// ResetChatRoomData leaves this list alone. Only a non-empty guild cache reply clears it.
		/// </summary>
		public List<ChatLineData> CurrentGuildChatLineDataList = new List<ChatLineData>();
		/// <summary>
		/// Rebuilt from scratch on each successful getRoomDataList reply.
		/// </summary>
		public List<ChatRoomData> CurrentChatRoomDataList = new List<ChatRoomData>();
		public ChatRoomData CurrentRoomData;
		/// <summary>
		/// Set to false by GetRoomListDataFromServer while the room list is being fetched. Entering
		/// a room, entering the guild room or resetting sets it back to true.
		/// </summary>
		public bool isInChatRoom = true;
		/// <summary>
		/// Chooses between guildRoomChat and roomChat in SendAChatMessage. It also decides whether
		/// incoming guild lines reach CachedChatMsgList.
		/// </summary>
		public bool isInGuildRoom;
		/// <summary>
		/// Promoted to CurrentRoomData only when an enter or exit reply succeeds. If it is null,
		/// CurrentRoomData keeps its old value.
		/// </summary>
		public ChatRoomData waitingRoomData;
		/// <summary>
		/// Lines for the room in view. Adding a line flagged iscached first removes every flagged
		/// entry, so the list holds at most one flagged line at a time. It is cleared on each room
		/// change.
		/// </summary>
		public List<ChatLineData> CachedChatMsgList = new List<ChatLineData>();
		public DateTime GuildChatLastTime;
		public float EmotionTopThreshold = -0.125f;
		public float EmotionBottomThreshold = -0.8f;
		/// <summary>
		/// Filled by the openRedPack reply. The later getRedPackDiamond reply credits this pack's
		/// MyDiamondCount, so that reply expects an opened pack to be stored here.
		/// </summary>
		public LuckyPackState waitingPack;
		public List<ChatLineData> RedPackResultList = new List<ChatLineData>();
		/// <summary>
		/// Incoming lines whose sender HeroUUID matches an entry here are dropped before they are
		/// stored anywhere.
		/// </summary>
		public List<BannedUserInfo> MyBlackList = new List<BannedUserInfo>();
		public string p2chatline = string.Empty;
		public string p1chatline = string.Empty;

		/// <summary>
		/// These static xLua delegates start out null. When one is assigned, its method forwards
		/// the call to it and skips its own body.
		/// </summary>
		static XLua.__Gen_Hotfix_Delegate2 _c__Hotfix0_ctor = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_LoadEmotions = null;
		static XLua.__Gen_Hotfix_Delegate16 __Hotfix0_GetEmotion = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_InitEventListener = null;
		static XLua.__Gen_Hotfix_Delegate5 __Hotfix0_OnServerMessage = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_GetRoomListDataFromServer = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_SendAChatMessage = null;
		static XLua.__Gen_Hotfix_Delegate4 __Hotfix0_EnterARoom = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_EnterGuildRoom = null;
		static XLua.__Gen_Hotfix_Delegate17 __Hotfix0_GetInitRoomChatCache = null;
		static XLua.__Gen_Hotfix_Delegate4 __Hotfix0_GetNormalRoomChatCache = null;
		static XLua.__Gen_Hotfix_Delegate18 __Hotfix0_SendRedPack = null;
		static XLua.__Gen_Hotfix_Delegate18 __Hotfix0_SendGuildRedPack = null;
		static XLua.__Gen_Hotfix_Delegate4 __Hotfix0_OpenRedPack = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_CheckRedPackRemain = null;
		static XLua.__Gen_Hotfix_Delegate19 __Hotfix0_GetRedPackDiamond = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_EnterRoomSuccess = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_ResetCurrentChatLineData = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_AddANewChatLine = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealRedPackDetail = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealRedPackCheck = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_AddANewGuildChatLine = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_EnterAInitRoom = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealRoomChatCacheJsonArray = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealGuildChatCacheJsonArray = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealChatLineJsonArray = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealRoomListJsonArray = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealRoomJsonArray = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DealInitRoomJsonArray = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_ResetChatRoomData = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_SaveGuildChatLastTime = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_LoadGuildChatLastTime = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_LoadBlackList = null;
		static XLua.__Gen_Hotfix_Delegate20 __Hotfix0_AddToBlackList = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_DeleteFromBlackList = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_SaveBlackListData = null;
		static XLua.__Gen_Hotfix_Delegate3 __Hotfix0_LoadBlackListFromServer = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_ResetBlackListData = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_ResetGuildChatLastTime = null;
		static XLua.__Gen_Hotfix_Delegate21 __Hotfix0_CountEmotion = null;
		static XLua.__Gen_Hotfix_Delegate2 __Hotfix0_InitNewHeroData = null;

		public ChatRoomDataManager()
		{
			if (_c__Hotfix0_ctor != null)
			{
				_c__Hotfix0_ctor.Invoke(this);
			}
		}

		public void LoadEmotions()
		{
			if (__Hotfix0_LoadEmotions != null)
			{
				__Hotfix0_LoadEmotions.Invoke(this);
				return;
			}
			// Loads one prefab per emotion entry from Resources under "Emotions/", plus a label
			// prefab, and appends them all to EmotionCacheList. A second call appends them again.
			List<EmotionBaseInfo> emotionInfoList = MonoSingleton<LocalData>.Instance.EmotionInfoList;
			foreach (EmotionBaseInfo info in emotionInfoList)
			{
				GameObject emotion = (GameObject)Resources.Load("Emotions/" + info.PrefebName);
				// The loaded object is renamed to its PrefebName, because GetEmotion looks entries
				// up by object name.
				emotion.name = info.PrefebName;
				EmotionCacheList.Add(emotion);
			}
			// The label prefab is stored under the name "labelPrefeb", so
			// GetEmotion("labelPrefeb") returns it.
			GameObject labelPrefeb = (GameObject)Resources.Load("Emotions/EmoLabelPrefeb");
			labelPrefeb.name = "labelPrefeb";
			EmotionCacheList.Add(labelPrefeb);
		}

		public GameObject GetEmotion(string findName)
		{
			if (__Hotfix0_GetEmotion != null)
			{
				return __Hotfix0_GetEmotion.Invoke(this, findName);
			}
			// List.Find returns the first entry with a matching name, or null when none matches.
			GameObject emotion = EmotionCacheList.Find(t => t.name == findName);
			return emotion;
		}

		public override void InitEventListener()
		{
			if (__Hotfix0_InitEventListener != null)
			{
				__Hotfix0_InitEventListener.Invoke(this);
				return;
			}
			// Subscribes with +=, so each call adds one more handler. A second call would make
			// every server message and time event handled twice, and it would also load the
			// emotions again.
			MonoSingleton<ServerManager>.Instance.OnServerMessageEvent += OnServerMessage;
			Singleton<AccountManager>.Instance.TimeRelateEvent += DealInitRoomJsonArray;
			LoadEmotions();
		}

		private void OnServerMessage(string eventName, JsonData data)
		{
			if (__Hotfix0_OnServerMessage != null)
			{
				__Hotfix0_OnServerMessage.Invoke(this, eventName, data);
				return;
			}
			// The event checks are separate ifs rather than else-ifs. A reply still takes one
			// branch, because its event name equals only one of the strings.
			if (eventName == "getRoomDataList" && (bool)data["isSuccess"])
			{
				DealRoomListJsonArray(data["roomDataList"]);
			}
			if (eventName == "roomChat" && (bool)data["isSuccess"])
			{
				DealChatLineJsonArray(data["chatLineData"]);
				Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
			}
			if (eventName == "enterRoom")
			{
				if ((bool)data["isSuccess"])
				{
					// EnterRoomSuccess clears the chat lines, so it has to run before the cache is
					// parsed. In the opposite order, the lines just loaded would be wiped.
					EnterRoomSuccess();
					DealRoomChatCacheJsonArray(data["cacheList"]);
					Singleton<MessageManager>.Instance.CastEvent("Data", "ExitGuildRoom");
				}
				else
				{
					// Only error codes 1 and 0 show a message. Any other code does nothing.
					int errorCode = int.Parse(data["errorCode"].ToString());
					if (errorCode == 1)
					{
						MessageHelper.ShowShortMessage("该房间当前人数较满，请选择其他聊天室进入喔~");
						return;
					}
					if (errorCode == 0)
					{
						MessageHelper.ShowShortMessage("网络遇上了一些小故障，请稍后再试");
						return;
					}
				}
			}
			if (eventName == "roomChatCache")
			{
				if (!(bool)data["isSuccess"])
				{
					return;
				}
				// isGuildMsg only picks which list is cleared before parsing. Each line is still
				// routed to the normal or guild list by its own isGuildMessage field.
				bool isGuildMsg = bool.Parse(data["isGuildMsg"].ToString());
				if (!isGuildMsg)
				{
					DealRoomChatCacheJsonArray(data["cacheList"]);
				}
				else
				{
					DealGuildChatCacheJsonArray(data["cacheList"]);
				}
			}
			if (eventName == "enterGuildRoom")
			{
				if (!(bool)data["isSuccess"])
				{
					return;
				}
				isInChatRoom = true;
				isInGuildRoom = true;
				// Rebuilds the view cache from the guild lines so that only the last flagged guild
				// line remains. For guild lines g1 (cached), g2 and g3 (cached), the cache ends as
				// [g3].
				CachedChatMsgList.Clear();
				foreach (ChatLineData guildLine in CurrentGuildChatLineDataList)
				{
					if (guildLine.iscached)
					{
						List<ChatLineData> removeList = new List<ChatLineData>();
						foreach (ChatLineData cachedLine in CachedChatMsgList)
						{
							if (cachedLine.iscached)
							{
								removeList.Add(cachedLine);
							}
						}
						foreach (ChatLineData removeLine in removeList)
						{
							CachedChatMsgList.Remove(removeLine);
						}
						CachedChatMsgList.Add(guildLine);
					}
				}
				// Clears the normal-room lines only. The guild history is kept, and it stays what
				// the guild room shows.
				ResetCurrentChatLineData();
				Singleton<MessageManager>.Instance.CastEvent("Data", "JoinGuildRoom");
				Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
			}
			if (eventName == "exitGuildRoom")
			{
				if ((bool)data["isSuccess"])
				{
					// Leaving the guild room is handled like entering a normal room. If
					// waitingRoomData was set, it becomes the current room.
					EnterRoomSuccess();
					Singleton<MessageManager>.Instance.CastEvent("Data", "ExitGuildRoom");
				}
				else
				{
					int errorCode = int.Parse(data["errorCode"].ToString());
					if (errorCode == 1)
					{
						MessageHelper.ShowShortMessage("刚才的房间当前人数较满，请选择其他聊天室进入喔~");
						return;
					}
					if (errorCode == 0)
					{
						MessageHelper.ShowShortMessage("网络遇上了一些小故障，请稍后再试");
						return;
					}
				}
			}
			if (eventName == "sendRedPack" || eventName == "sendGuildRedPack")
			{
				if (!(bool)data["isSuccess"])
				{
					return;
				}
				// Deducts the amount the server reports in "value", not the amount the request
				// asked for, and only after a successful reply.
				int value = int.Parse(data["value"].ToString());
				HeroInfo hero = User.Me.CurHero;
				hero.Diamond = hero.Diamond - value;
			}
			if (eventName == "openRedPack")
			{
				if (!(bool)data["isSuccess"])
				{
					return;
				}
				DealRedPackDetail(data["redPackDetail"]);
				Singleton<MMUIManager>.Instance.OpenWindow("RedPackOpenPopup");
			}
			if (eventName == "checkAllRedPack")
			{
				if (!(bool)data["isSuccess"])
				{
					return;
				}
				DealRedPackCheck(data["resultList"]);
				Singleton<MMUIManager>.Instance.OpenWindow("RedPackCheckPopup");
			}
			if (eventName == "getRedPackDiamond")
			{
				if (!(bool)data["isSuccess"])
				{
					return;
				}
				HeroInfo hero = User.Me.CurHero;
				// Credits waitingPack.MyDiamondCount, the value from the last openRedPack reply,
				// not the diamond argument that GetRedPackDiamond sent.
				hero.Diamond = hero.Diamond + waitingPack.MyDiamondCount;
				MessageHelper.ShowShortMessage("钻石已经存入您的行囊!");
			}
		}

		public void GetRoomListDataFromServer()
		{
			if (__Hotfix0_GetRoomListDataFromServer != null)
			{
				__Hotfix0_GetRoomListDataFromServer.Invoke(this);
				return;
			}
			// Marks the player as out of any room while the list is fetched. The reply rebuilds
			// CurrentChatRoomDataList.
			isInChatRoom = false;
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			MonoSingleton<ServerManager>.Instance.Send("getRoomDataList", request, "getRoomDataList");
		}

		public void SendAChatMessage(ChatLineData newchatline)
		{
			if (__Hotfix0_SendAChatMessage != null)
			{
				__Hotfix0_SendAChatMessage.Invoke(this, newchatline);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			request["Content"] = newchatline.Content;
			// Only the content and sender are sent. The server's roomChat event brings the line
			// back, and that reply is what adds it to the lists.
			if (isInGuildRoom)
			{
				MonoSingleton<ServerManager>.Instance.Send("guildRoomChat", request);
			}
			else
			{
				MonoSingleton<ServerManager>.Instance.Send("roomChat", request);
			}
		}

		public void EnterARoom(int ID)
		{
			if (__Hotfix0_EnterARoom != null)
			{
				__Hotfix0_EnterARoom.Invoke(this, ID);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			// The room id is sent as a string. EnterRoomSuccess switches CurrentRoomData only if
			// waitingRoomData was set before the reply arrives.
			request["RoomId"] = ID.ToString();
			MonoSingleton<ServerManager>.Instance.Send("enterRoom", request, "enterRoom");
		}

		public void EnterGuildRoom()
		{
			if (__Hotfix0_EnterGuildRoom != null)
			{
				__Hotfix0_EnterGuildRoom.Invoke(this);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			MonoSingleton<ServerManager>.Instance.Send("enterGuildRoom", request, "enterGuildRoom");
		}

		public void GetInitRoomChatCache(int ID, string name)
		{
			if (__Hotfix0_GetInitRoomChatCache != null)
			{
				__Hotfix0_GetInitRoomChatCache.Invoke(this, ID, name);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			MonoSingleton<ServerManager>.Instance.Send("getInitRoomChatCache", request);
		}

		public void GetNormalRoomChatCache(int ID)
		{
			if (__Hotfix0_GetNormalRoomChatCache != null)
			{
				__Hotfix0_GetNormalRoomChatCache.Invoke(this, ID);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			request["RoomId"] = ID.ToString();
			MonoSingleton<ServerManager>.Instance.Send("getNormalRoomChatCache", request);
		}

		public void SendRedPack(string content, int totalNum, int diamond, RedPackTypeEnum type)
		{
			if (__Hotfix0_SendRedPack != null)
			{
				__Hotfix0_SendRedPack.Invoke(this, content, totalNum, diamond, type);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			request["Content"] = content;
			// Counts are sent as strings and the type as its enum name. Diamonds are deducted in
			// OnServerMessage only when the reply succeeds.
			request["TotalNum"] = totalNum.ToString();
			request["TotalDiamond"] = diamond.ToString();
			request["Type"] = type.ToString();
			MonoSingleton<ServerManager>.Instance.Send("sendRedPack", request, "sendRedPack");
		}

		public void SendGuildRedPack(string content, int totalNum, int diamond, RedPackTypeEnum type)
		{
			if (__Hotfix0_SendGuildRedPack != null)
			{
				__Hotfix0_SendGuildRedPack.Invoke(this, content, totalNum, diamond, type);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			request["Content"] = content;
			request["TotalNum"] = totalNum.ToString();
			request["TotalDiamond"] = diamond.ToString();
			request["Type"] = type.ToString();
			// Same request shape as SendRedPack under the sendGuildRedPack event. Its reply takes
			// the same diamond-deduction branch.
			MonoSingleton<ServerManager>.Instance.Send("sendGuildRedPack", request, "sendGuildRedPack");
		}

		public void OpenRedPack(int ID)
		{
			if (__Hotfix0_OpenRedPack != null)
			{
				__Hotfix0_OpenRedPack.Invoke(this, ID);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			// The reply fills waitingPack through DealRedPackDetail and then opens
			// RedPackOpenPopup.
			request["PackID"] = ID.ToString();
			MonoSingleton<ServerManager>.Instance.Send("openRedPack", request, "openRedPack");
		}

		public void CheckRedPackRemain()
		{
			if (__Hotfix0_CheckRedPackRemain != null)
			{
				__Hotfix0_CheckRedPackRemain.Invoke(this);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			MonoSingleton<ServerManager>.Instance.Send("checkAllRedPack", request, "checkAllRedPack");
		}

		public void GetRedPackDiamond(int packID, int diamond)
		{
			if (__Hotfix0_GetRedPackDiamond != null)
			{
				__Hotfix0_GetRedPackDiamond.Invoke(this, packID, diamond);
				return;
			}
			JsonData request = new JsonData();
			request["HeroUUID"] = User.Me.CurHero.HeroUUID;
			// On success the reply handler credits the amount stored in waitingPack, not this
			// diamond argument.
			request["packID"] = packID.ToString();
			request["diamond"] = diamond.ToString();
			MonoSingleton<ServerManager>.Instance.Send("getRedPackDiamond", request, "getRedPackDiamond");
		}

		public void EnterRoomSuccess()
		{
			if (__Hotfix0_EnterRoomSuccess != null)
			{
				__Hotfix0_EnterRoomSuccess.Invoke(this);
				return;
			}
			if (waitingRoomData != null)
			{
				CurrentRoomData = waitingRoomData;
			}
			isInChatRoom = true;
			// Clears the view cache and the normal lines before any cache list is parsed, and sets
			// isInGuildRoom to false so that later sends go to roomChat.
			CachedChatMsgList.Clear();
			ResetCurrentChatLineData();
			isInGuildRoom = false;
			Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
		}

		public void ResetCurrentChatLineData()
		{
			if (__Hotfix0_ResetCurrentChatLineData != null)
			{
				__Hotfix0_ResetCurrentChatLineData.Invoke(this);
				return;
			}
			CurrentChatLineDataList.Clear();
		}

		public void AddANewChatLine(ChatLineData newChatLine)
		{
			if (__Hotfix0_AddANewChatLine != null)
			{
				__Hotfix0_AddANewChatLine.Invoke(this, newChatLine);
				return;
			}
			CurrentChatLineDataList.Add(newChatLine);
			// Keeps at most 40 lines by dropping the oldest. With 41 lines a0..a40, the shift
			// leaves a1..a40 plus a second a40 at the end. Remove then takes out the first a40,
			// which leaves 40 lines a1..a40.
			if (CurrentChatLineDataList.Count > 40)
			{
				for (int i = 0; i < CurrentChatLineDataList.Count - 1; i++)
				{
					CurrentChatLineDataList[i] = CurrentChatLineDataList[i + 1];
				}
				CurrentChatLineDataList.Remove(CurrentChatLineDataList[CurrentChatLineDataList.Count - 1]);
			}
		}

		private void DealRedPackDetail(JsonData data)
		{
			if (__Hotfix0_DealRedPackDetail != null)
			{
				__Hotfix0_DealRedPackDetail.Invoke(this, data);
				return;
			}
			// A fresh object each time, so log entries from an earlier pack never mix into the new
			// one.
			waitingPack = new LuckyPackState();
			waitingPack.SenderName = data["senderName"].ToString();
			waitingPack.Content = data["content"].ToString();
			waitingPack.MyDiamondCount = int.Parse(data["myDiamond"].ToString());
			waitingPack.RedPackTotal = int.Parse(data["totalDiamond"].ToString());
			waitingPack.curAttenderCount = int.Parse(data["curAttender"].ToString());
			waitingPack.curDiamondOut = int.Parse(data["curDiamond"].ToString());
			waitingPack.AttenderTotal = int.Parse(data["totalAttender"].ToString());
			// Enum.Parse throws ArgumentException if packType names no RedPackTypeEnum member.
			waitingPack.RedPackType = (RedPackTypeEnum)Enum.Parse(typeof(RedPackTypeEnum), data["packType"].ToString());
			waitingPack.isDiamondGet = bool.Parse(data["isDiamondGet"].ToString());
			JsonData recordData = data["recordData"];
			// Log entries are added in the order the server lists them.
			for (int i = 0; i < recordData.Count; i++)
			{
				string name = recordData[i]["name"].ToString();
				int value = int.Parse(recordData[i]["value"].ToString());
				LuckyPackLog log = new LuckyPackLog();
				log.Name = name;
				log.DiamondNum = value;
				waitingPack.LogList.Add(log);
			}
		}

		private void DealRedPackCheck(JsonData data)
		{
			if (__Hotfix0_DealRedPackCheck != null)
			{
				__Hotfix0_DealRedPackCheck.Invoke(this, data);
				return;
			}
			// Rebuilds the result list from the reply. Unlike DealChatLineJsonArray, this does no
			// block-list filtering and reads no isRecord flag, so every entry is kept.
			RedPackResultList.Clear();
			for (int i = 0; i < data.Count; i++)
			{
				JsonData item = data[i];
				string senderName = item["senderName"].ToString();
				int senderVipLevel = int.Parse(item["senderVipLevel"].ToString());
				string content = item["content"].ToString();
				string heroUUID = item["heroUUID"].ToString();
				string sendTimeStamp = item["sendTime"].ToString();
				DateTime sendTime = TimeHelper.TimeStampToDateTime(sendTimeStamp);
				bool isGuildMessage = bool.Parse(item["isGuildMessage"].ToString());
				HeroType senderHeroType = (HeroType)Enum.Parse(typeof(HeroType), item["senderHeroType"].ToString());
				ChatLineData chatLine = new ChatLineData(senderName, senderVipLevel, content, heroUUID, sendTime, isGuildMessage, senderHeroType);
				chatLine.chatLineType = (ChatLineTypeEnum)Enum.Parse(typeof(ChatLineTypeEnum), item["chatLineType"].ToString());
				if (chatLine.chatLineType == ChatLineTypeEnum.redpack)
				{
					chatLine.RedPackTotal = int.Parse(item["diamondTotal"].ToString());
					chatLine.AttenderTotal = int.Parse(item["attenderTotal"].ToString());
					chatLine.RedPackType = (RedPackTypeEnum)Enum.Parse(typeof(RedPackTypeEnum), item["redpackType"].ToString());
					chatLine.RedPackID = int.Parse(item["redpackID"].ToString());
				}
				RedPackResultList.Add(chatLine);
			}
		}

		public void AddANewGuildChatLine(ChatLineData newGuildChatLine)
		{
			if (__Hotfix0_AddANewGuildChatLine != null)
			{
				__Hotfix0_AddANewGuildChatLine.Invoke(this, newGuildChatLine);
				return;
			}
			CurrentGuildChatLineDataList.Add(newGuildChatLine);
			// Same shifting scheme as AddANewChatLine, with a cap of 30. The 31st line pushes out
			// the oldest.
			if (CurrentGuildChatLineDataList.Count > 30)
			{
				for (int i = 0; i < CurrentGuildChatLineDataList.Count - 1; i++)
				{
					CurrentGuildChatLineDataList[i] = CurrentGuildChatLineDataList[i + 1];
				}
				CurrentGuildChatLineDataList.Remove(CurrentGuildChatLineDataList[CurrentGuildChatLineDataList.Count - 1]);
			}
		}

		public void EnterAInitRoom()
		{
			if (__Hotfix0_EnterAInitRoom != null)
			{
				__Hotfix0_EnterAInitRoom.Invoke(this);
				return;
			}
			// Marks the player as in a room and refreshes the UI without contacting the server.
			isInChatRoom = true;
			Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
		}

		private void DealRoomChatCacheJsonArray(JsonData data)
		{
			if (__Hotfix0_DealRoomChatCacheJsonArray != null)
			{
				__Hotfix0_DealRoomChatCacheJsonArray.Invoke(this, data);
				return;
			}
			// An empty cache list leaves the current lines in place, and only a non-empty one
			// replaces them.
			if (data.Count > 0)
			{
				CurrentChatLineDataList.Clear();
			}
			for (int i = 0; i < data.Count; i++)
			{
				JsonData chatLine = data[i];
				DealChatLineJsonArray(chatLine);
			}
			Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
		}

		private void DealGuildChatCacheJsonArray(JsonData data)
		{
			if (__Hotfix0_DealGuildChatCacheJsonArray != null)
			{
				__Hotfix0_DealGuildChatCacheJsonArray.Invoke(this, data);
				return;
			}
			// Clears the guild list only when the cache has entries. The parsed lines are then
			// routed by their own guild flag, not by which cache this is.
			if (data.Count > 0)
			{
				CurrentGuildChatLineDataList.Clear();
			}
			for (int i = 0; i < data.Count; i++)
			{
				JsonData chatLine = data[i];
				DealChatLineJsonArray(chatLine);
			}
			Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
		}

		/// <summary>
		/// Parses one chat line and places it in the normal or guild list and, when it belongs to
		/// the room in view, in CachedChatMsgList. Lines from senders on MyBlackList are dropped.
		/// </summary>
		private void DealChatLineJsonArray(JsonData data)
		{
			if (__Hotfix0_DealChatLineJsonArray != null)
			{
				__Hotfix0_DealChatLineJsonArray.Invoke(this, data);
				return;
			}
			string senderName = data["senderName"].ToString();
			int senderVipLevel = int.Parse(data["senderVipLevel"].ToString());
			string content = data["content"].ToString();
			string heroUUID = data["heroUUID"].ToString();
			bool isRecord = bool.Parse(data["isRecord"].ToString());
			string sendTimeStamp = data["sendTime"].ToString();
			DateTime sendTime = TimeHelper.TimeStampToDateTime(sendTimeStamp);
			bool isGuildMessage = bool.Parse(data["isGuildMessage"].ToString());
			HeroType senderHeroType = (HeroType)Enum.Parse(typeof(HeroType), data["senderHeroType"].ToString());
			ChatLineData chatLine = new ChatLineData(senderName, senderVipLevel, content, heroUUID, sendTime, isGuildMessage, senderHeroType);
			chatLine.chatLineType = (ChatLineTypeEnum)Enum.Parse(typeof(ChatLineTypeEnum), data["chatLineType"].ToString());
			// The red-pack fields are read only for redpack lines. Other line types don't need
			// those keys.
			if (chatLine.chatLineType == ChatLineTypeEnum.redpack)
			{
				chatLine.RedPackTotal = int.Parse(data["diamondTotal"].ToString());
				chatLine.AttenderTotal = int.Parse(data["attenderTotal"].ToString());
				chatLine.RedPackType = (RedPackTypeEnum)Enum.Parse(typeof(RedPackTypeEnum), data["redpackType"].ToString());
				chatLine.RedPackID = int.Parse(data["redpackID"].ToString());
			}
			// A banned sender's line is dropped before it reaches any list.
			foreach (BannedUserInfo banned in MyBlackList)
			{
				if (banned.HeroUUID == heroUUID)
				{
					return;
				}
			}
			if (!isGuildMessage)
			{
				AddANewChatLine(chatLine);
			}
			if (isGuildMessage)
			{
				AddANewGuildChatLine(chatLine);
			}
			if (isRecord)
			{
				chatLine.iscached = true;
			}
			// Guild lines that arrive while outside the guild room stay in the guild history but
			// are kept out of the view cache.
			if (isGuildMessage && !isInGuildRoom)
			{
				return;
			}
			// A record line replaces every earlier flagged line in the view cache, so only the
			// newest record is kept. Ordinary lines are appended.
			if (isRecord)
			{
				chatLine.iscached = true;
				List<ChatLineData> removeList = new List<ChatLineData>();
				foreach (ChatLineData cachedLine in CachedChatMsgList)
				{
					if (cachedLine.iscached)
					{
						removeList.Add(cachedLine);
					}
				}
				foreach (ChatLineData removeLine in removeList)
				{
					CachedChatMsgList.Remove(removeLine);
				}
				CachedChatMsgList.Add(chatLine);
			}
			else
			{
				CachedChatMsgList.Add(chatLine);
			}
		}

		private void DealRoomListJsonArray(JsonData data)
		{
			if (__Hotfix0_DealRoomListJsonArray != null)
			{
				__Hotfix0_DealRoomListJsonArray.Invoke(this, data);
				return;
			}
			// Clearing first means a reply with an empty array leaves no rooms listed.
			CurrentChatRoomDataList.Clear();
			for (int i = 0; i < data.Count; i++)
			{
				DealRoomJsonArray(data[i]);
			}
			Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
		}

		private void DealRoomJsonArray(JsonData data)
		{
			if (__Hotfix0_DealRoomJsonArray != null)
			{
				__Hotfix0_DealRoomJsonArray.Invoke(this, data);
				return;
			}
			int roomId = int.Parse(data["RoomId"].ToString());
			string roomName = data["RoomName"].ToString();
			int roomStatusValue = int.Parse(data["RoomStatus"].ToString());
			// Status codes 1, 2 and 3 map to low, medium and high. Any other value keeps the
			// default low, so 3 gives high and 5 gives low.
			ChatRoomStatus roomStatus = ChatRoomStatus.low;
			switch (roomStatusValue)
			{
				case 1:
					roomStatus = ChatRoomStatus.low;
					break;
				case 2:
					roomStatus = ChatRoomStatus.medium;
					break;
				case 3:
					roomStatus = ChatRoomStatus.high;
					break;
			}
			ChatRoomData roomData = new ChatRoomData(roomId, roomName, roomStatus);
			CurrentChatRoomDataList.Add(roomData);
		}

		/// <summary>
		/// Runs on AccountManager's TimeRelateEvent. It sets the guild flag from the data, casts
		/// the matching join or exit event, makes the named room current and asks the server for
		/// its chat cache.
		/// </summary>
		private void DealInitRoomJsonArray(JsonData data)
		{
			if (__Hotfix0_DealInitRoomJsonArray != null)
			{
				__Hotfix0_DealInitRoomJsonArray.Invoke(this, data);
				return;
			}
			int roomId = int.Parse(data["RoomId"].ToString());
			string roomName = data["RoomName"].ToString();
			bool inGuildRoom = bool.Parse(data["isInGuildRoom"].ToString());
			if (!inGuildRoom)
			{
				Singleton<MessageManager>.Instance.CastEvent("Data", "ExitGuildRoom");
				isInGuildRoom = false;
			}
			else
			{
				Singleton<MessageManager>.Instance.CastEvent("Data", "JoinGuildRoom");
				isInGuildRoom = true;
			}
			// No status is read from this data, so the room is stored with status low.
			ChatRoomData roomData = new ChatRoomData(roomId, roomName, ChatRoomStatus.low);
			CurrentRoomData = roomData;
			GetInitRoomChatCache(roomId, roomName);
			Singleton<MessageManager>.Instance.CastEvent("Data", "RefreshChatRoom");
		}

		public void ResetChatRoomData()
		{
			if (__Hotfix0_ResetChatRoomData != null)
			{
				__Hotfix0_ResetChatRoomData.Invoke(this);
				return;
			}
			// Leaves the guild lines, the block list and isInGuildRoom untouched.
			CurrentChatLineDataList.Clear();
			CurrentChatRoomDataList.Clear();
			isInChatRoom = true;
			CachedChatMsgList.Clear();
		}

		public void SaveGuildChatLastTime()
		{
			if (__Hotfix0_SaveGuildChatLastTime != null)
			{
				__Hotfix0_SaveGuildChatLastTime.Invoke(this);
				return;
			}
			GuildChatLastTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
			// Written with DateTime.ToString and read back with DateTime.Parse, both in the
			// current culture's format.
			string lastTime = GuildChatLastTime.ToString();
			SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_GuildChatLastTime", lastTime);
		}

		public void LoadGuildChatLastTime()
		{
			if (__Hotfix0_LoadGuildChatLastTime != null)
			{
				__Hotfix0_LoadGuildChatLastTime.Invoke(this);
				return;
			}
			string lastTime = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<string>("_GuildChatLastTime");
			// With no saved value, the time falls back to the current server time.
			if (lastTime == null)
			{
				ResetGuildChatLastTime();
				return;
			}
			GuildChatLastTime = DateTime.Parse(lastTime);
		}

		public void LoadBlackList()
		{
			if (__Hotfix0_LoadBlackList != null)
			{
				__Hotfix0_LoadBlackList.Invoke(this);
				return;
			}
			// With no saved key, the current list is kept as it is rather than cleared.
			if (!SerializeSingleton<LocalSaveDataManager>.Instance.ContainsKey("_BlackListData"))
			{
				return;
			}
			BlackListSaveData saveData = SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<BlackListSaveData>("_BlackListData");
			MyBlackList.Clear();
			// Each saved entry is rebuilt as a new BannedUserInfo before it is added.
			foreach (BannedUserInfo saved in saveData.BlackList)
			{
				BannedUserInfo info = new BannedUserInfo();
				info.HeroName = saved.HeroName;
				info.HeroUUID = saved.HeroUUID;
				info.HeroType = saved.HeroType;
				MyBlackList.Add(info);
			}
		}

		public void AddToBlackList(string UUID, string name, HeroType heroType)
		{
			if (__Hotfix0_AddToBlackList != null)
			{
				__Hotfix0_AddToBlackList.Invoke(this, UUID, name, heroType);
				return;
			}
			// No duplicate check is made, so adding the same UUID twice gives two entries. A hero
			// type outside the four cases is stored as an empty string. Each add also saves the
			// list.
			BannedUserInfo info = new BannedUserInfo();
			info.HeroName = name;
			info.HeroUUID = UUID;
			string heroTypeName = string.Empty;
			switch (heroType)
			{
				case HeroType.Archer:
					heroTypeName = "Archer";
					break;
				case HeroType.Knight:
					heroTypeName = "Knight";
					break;
				case HeroType.Mage:
					heroTypeName = "Mage";
					break;
				case HeroType.Warrior:
					heroTypeName = "Warrior";
					break;
			}
			info.HeroType = heroTypeName;
			MyBlackList.Add(info);
			SaveBlackListData();
		}

		public void DeleteFromBlackList(string UUID)
		{
			if (__Hotfix0_DeleteFromBlackList != null)
			{
				__Hotfix0_DeleteFromBlackList.Invoke(this, UUID);
				return;
			}
			BannedUserInfo target = new BannedUserInfo();
			bool found = false;
			// The loop keeps the last entry that matches. Only that one entry is removed, so any
			// duplicates of the UUID stay. The list is saved even when nothing matched.
			foreach (BannedUserInfo info in MyBlackList)
			{
				if (info.HeroUUID == UUID)
				{
					target = info;
					found = true;
				}
			}
			if (found)
			{
				MyBlackList.Remove(target);
			}
			SaveBlackListData();
		}

		public void SaveBlackListData()
		{
			if (__Hotfix0_SaveBlackListData != null)
			{
				__Hotfix0_SaveBlackListData.Invoke(this);
				return;
			}
			// Builds a separate save object holding new copies of each entry, then saves it
			// locally.
			BlackListSaveData saveData = new BlackListSaveData();
			saveData.BlackList.Clear();
			foreach (BannedUserInfo info in MyBlackList)
			{
				BannedUserInfo copy = new BannedUserInfo();
				copy.HeroName = info.HeroName;
				copy.HeroUUID = info.HeroUUID;
				copy.HeroType = info.HeroType;
				saveData.BlackList.Add(copy);
			}
			SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_BlackListData", saveData);
			// The list is saved locally and sent to the server, an empty one too.
			Singleton<ServerDataManager>.Instance.SaveBlackListData(saveData);
		}

		public void LoadBlackListFromServer(JsonData data)
		{
			if (__Hotfix0_LoadBlackListFromServer != null)
			{
				__Hotfix0_LoadBlackListFromServer.Invoke(this, data);
				return;
			}
			// Without a blackListData key the current list stays unchanged. With one, the list is
			// replaced and saved again, which also sends it back to the server.
			if (((IDictionary)data).Contains("blackListData"))
			{
				string json = data["blackListData"].ToString();
				// The field holds a JSON string that is deserialized into the same save shape used
				// locally.
				BlackListSaveData saveData = JsonHelper.Deserialize<BlackListSaveData>(json);
				MyBlackList.Clear();
				foreach (BannedUserInfo saved in saveData.BlackList)
				{
					BannedUserInfo info = new BannedUserInfo();
					info.HeroName = saved.HeroName;
					info.HeroUUID = saved.HeroUUID;
					info.HeroType = saved.HeroType;
					MyBlackList.Add(info);
				}
				SaveBlackListData();
			}
		}

		private void ResetBlackListData()
		{
			if (__Hotfix0_ResetBlackListData != null)
			{
				__Hotfix0_ResetBlackListData.Invoke(this);
				return;
			}
			// Clears the list in memory only. Nothing is saved here.
			MyBlackList.Clear();
		}

		private void ResetGuildChatLastTime()
		{
			if (__Hotfix0_ResetGuildChatLastTime != null)
			{
				__Hotfix0_ResetGuildChatLastTime.Invoke(this);
				return;
			}
			GuildChatLastTime = MonoSingleton<ServerManager>.Instance.CurrentServerTime;
		}

		public int CountEmotion(string str)
		{
			if (__Hotfix0_CountEmotion != null)
			{
				return __Hotfix0_CountEmotion.Invoke(this, str);
			}
			List<EmotionBaseInfo> emotionInfoList = MonoSingleton<LocalData>.Instance.EmotionInfoList;
			int count = 0;
			foreach (EmotionBaseInfo info in emotionInfoList)
			{
				// Counts non-overlapping matches of each emotion text by cutting the string after
				// every hit, and sums the counts over all emotions. With EmoText "xx", "xxAxx"
				// counts 2 and "xxx" counts 1.
				for (string rest = str; rest.IndexOf(info.EmoText) != -1; rest = rest.Substring(rest.IndexOf(info.EmoText) + info.EmoText.Length))
				{
					count++;
				}
			}
			return count;
		}

		public void InitNewHeroData()
		{
			if (__Hotfix0_InitNewHeroData != null)
			{
				__Hotfix0_InitNewHeroData.Invoke(this);
				return;
			}
			// For a new hero, the guild chat time is set to now and the block list is emptied in
			// memory, without saving either.
			ResetGuildChatLastTime();
			ResetBlackListData();
		}
	}
}
