/*
 * This window shows the player's black list. LoadContent finds the close button, scroll view and
 * count label. OnInitialize subscribes to "Data" messages and wires the close button, so it relies
 * on LoadContent having set closebtn first. The rows are rebuilt from
 * ChatRoomDataManager.MyBlackList on each open and on each "RefreshBlackListPopup" message. Each
 * row is a BannedBarPrefeb instance whose delete button edits the list and sends that message
 * back, so deletion and redraw both travel through the message channel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FensaVel.UI;
using FensaVel.UI.MMUIExtend;
using System;
namespace IxdeZo.UI
{
    public class BlackListPopupUI : MMUIBaseWindow
    {
        #region components
        [SerializeField]
        public GameObject BannedBarPrefeb;
        GameObject closebtn;
        public UIScrollView Scroll;
		UILabel countLabel;
        #endregion

        /// <summary>
        /// Holds the rows made by the last RefreshUI. It is cleared together with the destroyed
        /// children, so it never keeps destroyed rows.
        /// </summary>
        List<GameObject> bannedBarList = new List<GameObject>();

        #region callbacks
        public override void OnInitialize()
        {
            base.OnInitialize();
            Register("Data");
            UIEventListener.Get(closebtn).onClick = OnCloseBtnClick;


        }

        public override void OnWindowOpen(Hashtable hash, MMUIWindowInfo windowInfoData)
        {
            base.OnWindowOpen(hash, windowInfoData);
            // The list is rebuilt on open only while the scroll view is active.
            if (Scroll.gameObject.activeSelf)
            {
                RefreshUI();
            }
        }

        public override void LoadContent()
        {
            closebtn = MMUIHelper.FindDeepChild(gameObject, "btn_close").gameObject;
            Scroll = MMUIHelper.FindDeepChild(gameObject, "banedScroll").gameObject.GetComponent<UIScrollView>();
            countLabel= MMUIHelper.FindDeepChild(gameObject, "countLabel").gameObject.GetComponent<UILabel>();
        }

        #endregion
        #region UI events

		public void Register(string type)
		{

			IxdeZo.Data.MessageManager.Instance.AddListener(EventHandler, type);
		}
		public void EventHandler(string key, Hashtable hash)
		{
			// Messages that arrive while the window is hidden are dropped. OnWindowOpen rebuilds
			// the list, so the next open still shows current data.
			if (gameObject.activeSelf)
			{
				if (key == "RefreshBlackListPopup")
				{
					RefreshUI();
				}
            }
		}

		public void RefreshUI()
		{
			// Old rows are destroyed before new ones are made, so a refresh after a deletion never
			// shows stale or duplicate rows.
			MMUIHelper.DestroyAllChildren(Scroll.transform.FindChild("itemParent"));
			
			bannedBarList.Clear();
			for (int i = 0; i < IxdeZo.Data.ChatRoomDataManager.Instance.MyBlackList.Count; i++) {
				GameObject bannedBar = UnityEngine.Object.Instantiate(BannedBarPrefeb);
				bannedBar.transform.parent = Scroll.transform.FindChild("itemParent");
				bannedBar.transform.localScale= new Vector3(1, 1, 1);
				// Rows stack downward 130 units apart: row 0 sits at y 0, and row 2 sits at y
				// -260.
				bannedBar.transform.localPosition = new Vector3(0, - 130 * i,0);
				bannedBar.GetComponent<BannedBarUI>().InitializeUI(IxdeZo.Data.ChatRoomDataManager.Instance.MyBlackList[i]);
				bannedBarList.Add(bannedBar);
			}
			// Shows the count against a fixed 100, e.g. "3/100". The figure is only displayed here
			// and is not checked.
			countLabel.text = IxdeZo.Data.ChatRoomDataManager.Instance.MyBlackList.Count.ToString()+"/100";
		}

        void OnCloseBtnClick(GameObject btn)
        {
            MMUIManager.Instance.CloseWindow("BlackListPopup");
        }
        #endregion
        #region internal logic

        #endregion
    }
}
