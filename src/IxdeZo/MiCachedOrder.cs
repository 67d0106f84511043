/*
 * Holds purchase orders and server requests so they can be sent again. CachedOrder keeps the
 * identifiers of one order, and its OrderType decides which fields Send includes and which server
 * event it uses. The iOS constructor also writes the order to PlayerPrefs as JSON under a key for
 * the current hero. CachedWaitingRequest stores an event name, payload and awaited event so Resend
 * can repeat the call unchanged. It also carries a shared static list of event names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IxdeZo{
	public class CachedOrder{
		public enum OrderType
		{
			MiOrder,
			IOSOrder,
			GooglePlayOrder
		}
		public OrderType CurOrderType = OrderType.MiOrder;

		public string UserId,CpOrderId,HeroUUId,ProductId,Receipt;

		/// <summary>
		/// Marks the order as a Mi order but does not persist it; only the iOS constructor calls
		/// CacheToLocalData.
		/// </summary>
		public CachedOrder(string userId, string orderId, string uuid){
			UserId = userId;
			CpOrderId = orderId;
			HeroUUId = uuid;
			CurOrderType = OrderType.MiOrder;
		}

		/// <summary>
		/// Sets the type to IOSOrder and persists immediately, so the order is stored as soon as it
		/// is built.
		/// </summary>
		public CachedOrder(string userId, string orderId, string uuid, string productId, string receipt){
			UserId = userId;
			CpOrderId = orderId;
			HeroUUId = uuid;
			ProductId = productId;
			Receipt = receipt;
			CurOrderType = OrderType.IOSOrder;
			CacheToLocalData ();
		}

		public void CacheToLocalData(){
			string content = JsonHelper.Serialize (this);
			// Keyed by the current hero's UUID rather than the HeroUUId field, so each hero has
			// one slot and a newer order replaces the older one.
			PlayerPrefs.SetString (User.Me.CurHero.HeroUUID+"_CachedOrder", content);
		}

		public void Send(){
			LitJson.JsonData sendData = new LitJson.JsonData();
			// Each case sends under one event name that is also the awaited event. Mi orders send
			// three identifiers, while iOS and Google Play orders add the product ID and receipt.
			switch (CurOrderType)
			{
			case OrderType.MiOrder:
				sendData["userID"] = UserId;
				sendData["cpOrderId"] = CpOrderId; 
				sendData["heroUUID"] = HeroUUId;
				MonoSingleton<ServerManager>.Instance.Send("queryOrder",sendData,"queryOrder");	
				break;
			case OrderType.IOSOrder:
				sendData["userID"] = UserId;
				sendData["cpOrderId"] = CpOrderId; 
				sendData["heroUUID"] = HeroUUId;
				sendData["productID"] = ProductId; 
				sendData["receipt_data"] = Receipt;
				MonoSingleton<ServerManager>.Instance.Send("queryIOSOrder",sendData,"queryIOSOrder");	
				break;
			case OrderType.GooglePlayOrder:
				sendData["userID"] = UserId;
				sendData["cpOrderId"] = CpOrderId; 
				sendData["heroUUID"] = HeroUUId;
				sendData["productID"] = ProductId; 
				sendData["receipt_data"] = Receipt;
				MonoSingleton<ServerManager>.Instance.Send("queryGooglePlayOrder",sendData,"queryGooglePlayOrder");
				break;
			default:
				break;
			}
		}
	}


	public class CachedWaitingRequest{
		public string EventName;
		public LitJson.JsonData Data;
		public string WaitEventName;

		public static List<string> NoCachedEventList = new List<string>{"reConnect","refresh","receiveMailReward","getOrderID","getMiOrderID","getIOSOrderID","getQuickSDKOrderID","getIxviVexOrderID","getIxroLorOrderID","getSolneNoOrderID","getFanSDKOrderID"};

		public CachedWaitingRequest(string eventName, LitJson.JsonData data, string waitEventName){
			EventName = eventName;
			Data = data;
			WaitEventName = waitEventName;
		}

		/// <summary>
		/// Sends the same stored payload object again under the original event names.
		/// </summary>
		public void Resend(){
			MonoSingleton<ServerManager>.Instance.Send(EventName, Data, WaitEventName);
		}
	}
}
