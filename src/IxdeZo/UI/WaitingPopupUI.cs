/*
 * Shows the queue count read from the static CurWaitingData, which must be set before the window
 * opens or an update arrives, because RefreshUI dereferences it. LoadContent finds the widgets.
 * OnInitialize hooks the hide button and subscribes to "WaitingEvent", and OnWindowOpen draws the
 * count. An "UpdateStatus" event redraws only while the window is active; any other key closes the
 * window.
 */
using System.Collections;
using FensaVel.UI;
using IxdeZo.Data;
using UnityEngine;

namespace IxdeZo.UI
{
    /// <summary>
    /// 排队界面（"WaitingPopup"）：显示前方排队人数。玩家可以隐藏它，排队状态仍在后台更新；
    /// 排到时（"WaitingEvent" 的 SelectHero / CreateHero）自动关闭。
    /// </summary>
    public class WaitingPopupUI : MMUIBaseWindow
    {
        /// <summary>The "waitingData" of a getWaitingStatus reply.</summary>
        public class WaitingData
        {
            public bool NeedWaiting;
            public bool IsCreateHero;
            /// <summary>前方排队人数</summary>
            public int WaitingNum;
        }

        /// <summary>
        /// Static, so the last status outlives the window instance and can be set while the popup
        /// is closed or hidden.
        /// </summary>
        public static WaitingData CurWaitingData;

        /// <summary>Set when the player hides the popup; status updates then stay in the background.</summary>
        public static bool IsHiding;

        UILabel label_num;
        GameObject btn_hide;

        public override void LoadContent()
        {
            label_num = MMUIHelper.FindDeepChild<UILabel>(gameObject, "label_num");
            btn_hide = MMUIHelper.FindDeepChild(gameObject, "btn_hide").gameObject;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(btn_hide).onClick = (go) =>
            {
                IsHiding = true;
                MMUIManager.Instance.CloseWindow("WaitingPopup");
            };
            MessageManager.Instance.AddListener(WaitingEventHandler, "WaitingEvent");
        }

        public override void OnWindowOpen(Hashtable hash, MMUIWindowInfo windowInfoData)
        {
            base.OnWindowOpen(hash, windowInfoData);
            RefreshUI();
        }

        void WaitingEventHandler(string key, Hashtable hash)
        {
            if (key == "UpdateStatus")
            {
                // Updates that arrive while the window is inactive are skipped. OnWindowOpen
                // redraws from CurWaitingData on the next open, so the latest count still shows.
                if (gameObject.activeSelf)
                {
                    RefreshUI();
                }
            }
            else
            {
                // SelectHero or CreateHero: the wait is over.
                MMUIManager.Instance.CloseWindow("WaitingPopup");
            }
        }

        void RefreshUI()
        {
            // Example: a WaitingNum of 12 shows 前方排队人数：12.
            label_num.text = "前方排队人数：" + CurWaitingData.WaitingNum;
        }
    }
}
