/*
 * Reacts to game data events and to input by opening or closing UI windows. Init registers
 * EventHandler for the "Data" message type, the same type OfflineBonusManager casts. From then on,
 * new equipment, new fashion and total-power changes may raise prompts, and each is skipped while
 * certain windows are open. Every frame, Update closes a popup whose mask the player tapped and
 * handles the Escape key. On Escape it hands exit to the active Android SDK or asks before
 * quitting. The private attribute-diff helpers compare two attribute dictionaries and report
 * changes of at least 1.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using XLua;
using IxdeZo;
using IxdeZo.DataInterface;
using FensaVel;
		using FensaVel.UI;

namespace IxdeZo.Data
{
	[LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
	public class PopupManager : MonoSingleton<PopupManager>
	{
		bool isListening;
		#region Get / Set
		public bool IsListening {
			get { return isListening; }
			set { isListening = value; }
		}

		private Camera uiCamera;

		/// <summary>
		/// UI相机
		/// </summary>
		private Camera UICamera
		{
			get
			{
				// Unity's overloaded null check also re-runs the lookup by name if the cached
				// camera has been destroyed.
				if (uiCamera == null)
				{
					uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
				}

				return uiCamera;
			}
		}
		#endregion

		SLAttri[] SLAttriOrder = { SLAttri.HP, SLAttri.Hit, SLAttri.Dodge, SLAttri.AttackSpeed, SLAttri.Critical, SLAttri.Tenacity,
			SLAttri.PhyAttack, SLAttri.Armour, SLAttri.Arp, SLAttri.MagAttack, SLAttri.MagicRes, SLAttri.Mgp};

		#region 私有方法
		/// <summary>
		/// 注册MessageHandler
		/// </summary>
		/// <param name="type">类型</param>
		public void Register(string type)
		{
			// Any message of this type reaches EventHandler with its event key and payload
			// hashtable.
			MessageManager.Instance.AddListener(EventHandler, type);
		}

		public void Obsolete()
		{
		}

		/// <summary>
		/// MessageHandler
		/// </summary>
		/// <param name="key">事件名</param>
		public void EventHandler(string key, Hashtable hash)
		{
			// Each case reads its payload from hash["newValue"]; other keys are ignored.
			switch (key)
			{
			//获得装备
			case "GetEquip":
				var equip = hash["newValue"] as EquipInfo;
				// Only items flagged as new lead to a prompt.
				if (!equip.IsNew)
					return;
				//先判断是否有离线奖励在弹出, 如果离线奖励存在应该被优先弹出, 而装备获得结算也将被丢弃
				if (MMUIManager.Instance.IsWindowOpen ("OfflineBonusPopup")) {
					return;
				}

				var state = StageStateManager.Instance.CurStageState;
				// The prompt appears only over the melt or store window; confirming it opens the
				// change-equipment popup for that item's slot. Otherwise nothing is shown.
				if (MMUIManager.Instance.IsWindowOpen("MeltWindow") || MMUIManager.Instance.IsWindowOpen("StoreWindow")){
					System.Action action_yes = ()=>{
						MMUIManager.Instance.OpenWindow("ChangeEquipPopup", MMUIHelper.Hash("EquipPosition", equip.EquipPosition.ToString()));
					};
					MMUIManager.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash("content", Localization.Get("getBetterEquip"), "action_yes", action_yes));
				}
				break;
			case "GetFashion":
				var fashion = hash["newValue"] as FashionInfo;
				if (!fashion.IsNew)
					return;
				if (MMUIManager.Instance.IsWindowOpen("OfflineBonusPopup")) {
					return;
				}
				//基础结束，颜色判定时，不弹出新获得时装界面
				var state2 = StageStateManager.Instance.CurStageState;
				if (state2 == StageState.ChallengeBoss || state2 == StageState.ChallengeDungeonBoss) {
					return;
				}
				// Same pattern as equipment, but only over the store window, and the change popup
				// is keyed by fashion position.
				if (MMUIManager.Instance.IsWindowOpen("StoreWindow")){
					System.Action action_yes_fashion = ()=>{
						MMUIManager.Instance.OpenWindow("ChangeFashionPopup", MMUIHelper.Hash("FashionPosition", fashion.FaPosition));
					};
					MMUIManager.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash("content", "获得了崭新的时装，赶紧去穿上吧！", "action_yes", action_yes_fashion));
				}
				break;
			case "TotalPowerChange":
				var MessageList = hash["newValue"] as List<string>;
				// The power-change list shows only if it is non-null and non-empty and no loading
				// popup is open.
				if (MessageList != null && MMUIManager.Instance.IsWindowOpen ("LoadingPopup") == false) {
					if (MessageList.Count > 0) {
						MMUIManager.Instance.OpenWindow ("ShortPopUpWindow", MMUIHelper.Hash ("MessageList", MessageList, "PowerChange", true));
					}
				}
				break;
			}
		}

		#endregion

		#region MonoBehaviour
		public void Init()
		{
			Register("Data");
		}

		private void OnDestroy()
		{
		}

		// Update is called once per frame
		void Update()
		{

			// A tap is ray-cast from the UI camera into 3D physics, and only a collider named
			// "mask" counts. Its parent window closes only if it is a popup, allows closing by
			// tapping outside, and reports IsReadyForGuider.
			if (Input.GetMouseButtonDown(0))
			{

				RaycastHit hit;

				Ray ray = UICamera.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{

					if (hit.collider.gameObject.name == "mask")
					{

						MMUIBaseWindow window = hit.collider.gameObject.GetComponentInParent<MMUIBaseWindow>();

						if (window != null)
						{
						 	if (window.WindowInfo.WindowType == UIWindowType.PopUp && window.WindowInfo.EnableSpaceClose == true && window.IsReadyForGuider){
								MMUIManager.Instance.CloseWindow(window.WindowInfo.WindowKeyName);
					
							}
						}

					}
				}
			}

			// On Android the back button arrives as Escape. QuickSDK channels with their own exit
			// dialog, IxroLor and Dorsavia each use their own exit call; every other case shows a
			// confirmation. Confirming logs off if the game has started, notifies IxviVexBrige,
			// then quits.
			if (Input.GetKeyDown(KeyCode.Escape)) {
				//快速退出
				if(MonoSingleton<MMSDKBrige>.Instance.AndroidSdkType == MMSDKBrige.AndroidSDKType.QuickSDK && quicksdk.QuickSDK.getInstance().isChannelHasExitDialog()){
					quicksdk.QuickSDK.getInstance().exit ();
				}
				else if(MonoSingleton<MMSDKBrige>.Instance.AndroidSdkType == MMSDKBrige.AndroidSDKType.IxroLor){
					IxroLorSDKBrige.ExitGame();
				}
				else if (MonoSingleton<MMSDKBrige>.Instance.AndroidSdkType == MMSDKBrige.AndroidSDKType.Dorsavia) {
					DorsaviaSDK.ExitApp ();
				}
				else{
					System.Action action_yes = ()=> {
						if (GameManager.IsGameStart) {
							ChuJianDataLog.LogLoginOff (2, 0);
						}
						IxviVexBrige.OnEndPlay ();
						Application.Quit();
					};
					MMUIManager.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash("content", Localization.Get("sureQuitGame"), "action_yes", action_yes));
				}
			}
		}


		#endregion


		/// <summary>
		/// Attributes missing from cur are listed with their old value, negated; present ones that
		/// dropped by at least 1 are listed as a negative difference, e.g. 50 to 40 gives -10.
		/// </summary>
		private Dictionary<SLAttri, float> GetLoweredAttriList(Dictionary<SLAttri, float> last, Dictionary<SLAttri, float> cur) {
			Dictionary<SLAttri, float> LoweredAttriItem = new Dictionary<SLAttri, float>();
			foreach (KeyValuePair<SLAttri, float> item in last) {
				var attri = item.Key;
				var value = item.Value;
				// An attribute missing from cur counts as a total loss, for example HP 50 with no
				// entry gives -50.
				if (!cur.ContainsKey (attri)) {
					LoweredAttriItem.Add (attri, -value);
				}
				//排除差异小于1的属性
				if (cur.ContainsKey(attri) && cur[attri] < value && value - cur[attri] >= 1) {
					LoweredAttriItem.Add (attri, cur [attri] - value);
				}
			}
			return LoweredAttriItem;
		}

		/// <summary>
		/// Attributes new in cur are listed at full value. Existing ones must rise by at least 1:
		/// for example, 40 to 50.5 gives 10.5, while 40 to 40.5 is omitted.
		/// </summary>
		private Dictionary<SLAttri, float> GetRisedAttriList(Dictionary<SLAttri, float> last, Dictionary<SLAttri, float> cur) {
			Dictionary<SLAttri, float> RisedAttriItem = new Dictionary<SLAttri, float>();
			foreach (KeyValuePair<SLAttri, float> item in cur) {
				var attri = item.Key;
				var value = item.Value;
				if (!last.ContainsKey (attri)) {
					RisedAttriItem.Add (attri, value);
				}
				//排除差异小于1的属性
				if (last.ContainsKey(attri) && value - last[attri] >= 1) {
					RisedAttriItem.Add (attri, value - last [attri]);
				}
			}
			return RisedAttriItem;
		}

		/// <summary>
		/// Merges drops (negative) and rises (positive). A key can only qualify as lowered or as
		/// risen, never both, so Add never meets a duplicate.
		/// </summary>
		private Dictionary<SLAttri, float> GetChangedAttriList(Dictionary<SLAttri, float> last, Dictionary<SLAttri, float> cur) {
			Dictionary<SLAttri, float> ChangedAttriItem = GetLoweredAttriList (last, cur);
			Dictionary<SLAttri, float> RisedAttriItem = GetRisedAttriList(last, cur);
			foreach (var item in RisedAttriItem) {
				ChangedAttriItem.Add (item.Key, item.Value);
			}
			return ChangedAttriItem;
		}
	}
}
