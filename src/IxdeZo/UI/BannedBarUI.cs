/*
 * One row of the blocked-user list. On Awake it finds its head icon, name label and delete button
 * among its descendants, and wires the button's click. InitializeUI fills the row from a
 * banned-user record and keeps that record. A delete click then removes the record's hero UUID
 * from the chat room black list and broadcasts a "Data" event that makes the list popup rebuild
 * itself.
 */
using FensaVel.UI;
using FensaVel.UI.MMUIExtend;

using UnityEngine;
namespace IxdeZo.UI
{
    public class BannedBarUI : MonoBehaviour
    {

        #region components
        UISprite headicon;
		UILabel nameLabel;
        UILabel lvLabel;
        GameObject deleteButton;
       
        #endregion

        /// <summary>
        /// The record last passed to InitializeUI. The delete handler reads its HeroUUID, so
        /// InitializeUI must run before the button can be clicked.
        /// </summary>
        IxdeZo.Data.BannedUserInfo thisinfo;

        void Awake()
        {
            LoadContent();
        }

        public void LoadContent()
        {
            headicon = MMUIHelper.FindDeepChild(gameObject, "headIcon").gameObject.GetComponent<UISprite>();
            nameLabel = MMUIHelper.FindDeepChild(gameObject, "nameLabel").gameObject.GetComponent<UILabel>();
            deleteButton = MMUIHelper.FindDeepChild(gameObject, "deleteButton").gameObject;
            UIEventListener.Get(deleteButton).onClick = OnDeleteButtonClick;
        }

        public void InitializeUI(IxdeZo.Data.BannedUserInfo info)
        {
            thisinfo = info;
            nameLabel.text = info.HeroName;
            // A hero type other than the four listed leaves the icon with whatever sprite it
            // already had.
            switch (info.HeroType) {
                case "Archer":
                    headicon.spriteName = "ding_2_3";
                    break;
                case "Knight":
                    headicon.spriteName = "ding_2_1";
                    break;
                case "Mage":
                    headicon.spriteName = "ding_2_4";
                    break;
                case "Warrior":
                    headicon.spriteName = "ding_2_2";
                    break;
            }
        }

        void OnDeleteButtonClick(GameObject thisob)
        {
            IxdeZo.Data.ChatRoomDataManager.Instance.DeleteFromBlackList(thisinfo.HeroUUID);
            // BlackListPopupUI.EventHandler listens for the key "RefreshBlackListPopup" on the
            // "Data" channel. On that message it destroys and rebuilds every row, including this
            // one.
            IxdeZo.Data.MessageManager.Instance.CastEvent("Data", 0, 0, "RefreshBlackListPopup");
        }


    }
}
