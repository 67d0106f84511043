/*
 * This settings window has a main page of buttons (mail, fight settings, black list,
 * announcements, local log, logout) and a volume page, switched by OpenVolumePage. Each open shows
 * the main page and refreshes the current hero's icon and ID, the logout button's visibility, the
 * tips label and the new-mail badge. While alive, it follows NewLogicManager.NewLogicEvent to
 * update the badge on "NewMail", and it unsubscribes in OnDestroy. Logout goes through a yes/no
 * message popup. The local-log button posts the current hero's locally saved entries to the main
 * server and reports the outcome in a short message.
 */
using BestHTTP;
using IxdeZo.Data;
using FensaVel;
using FensaVel.Helper;
using FensaVel.UI;
using FensaVel.UI.MMUIExtend;

using System;
using System.Collections;
using System.Text;

using UnityEngine;

namespace IxdeZo.UI
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class SettingPopupUI : MMUIBaseWindow
    {

        #region components
        UILabel label_title;
        GameObject btn_close;
        GameObject btn_setting;
        GameObject btn_quit;
        GameObject btn_mail;
        GameObject mail_new;
        GameObject btn_fightSetting;
        GameObject btn_localLog;
        GameObject btn_announce;
        GameObject btn_blackList;
        UILabel mail_num;
        UILabel label_mengMi;
        GameObject MainPage;
        GameObject VolumePage;
        UISprite heroIcon;
        UILabel UserId;
        #endregion

        #region callbacks
        public override void LoadContent()
        {
            label_title = MMUIHelper.FindDeepChild<UILabel>(gameObject, "label_title");
            btn_close = MMUIHelper.FindDeepChild(gameObject,"btn_close").gameObject;

            MainPage = MMUIHelper.FindDeepChild(gameObject,"MainPage").gameObject;
            VolumePage = MMUIHelper.FindDeepChild(gameObject,"VolumePage").gameObject;

            btn_quit = MMUIHelper.FindDeepChild(gameObject,"btn_quit").gameObject;
            btn_setting = MMUIHelper.FindDeepChild(gameObject, "btn_setting").gameObject;
            btn_mail = MMUIHelper.FindDeepChild(gameObject, "btn_mail").gameObject;
            btn_localLog= MMUIHelper.FindDeepChild(gameObject, "btn_localLog").gameObject;
            btn_blackList = MMUIHelper.FindDeepChild(gameObject, "btn_blackList").gameObject;
            // The head icon and ID label are children of the logout button, so hiding that button
            // in RefreshUI hides them too.
            heroIcon = MMUIHelper.FindDeepChild<UISprite>(btn_quit, "icon_head");
            UserId = MMUIHelper.FindDeepChild<UILabel>(btn_quit, "label_id");

            // The count label lies inside the badge, so the badge's visibility also covers it.
            mail_new = MMUIHelper.FindDeepChild(btn_mail,"haveNew").gameObject;
            mail_num = MMUIHelper.FindDeepChild<UILabel>(mail_new, "label_isNew");

            btn_fightSetting = MMUIHelper.FindDeepChild(gameObject, "btn_fightSetting").gameObject;
            btn_announce = MMUIHelper.FindDeepChild(gameObject, "btn_announce").gameObject;
            label_mengMi = MMUIHelper.FindDeepChild<UILabel>(gameObject, "label_mengMi");
        }

        public void HandlerNewLogic(string key)
        {
            if (key == "NewMail")
            {
                // Events that arrive while the window is inactive or disabled are dropped.
                // OnWindowOpen calls RefreshNewLogic, so the badge is current on the next open.
                if (isActiveAndEnabled)
                {
                    RefreshNewLogic();
                }
            }
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(btn_close).onClick = ClosePage;
            UIEventListener.Get(btn_quit).onClick = QuitGame;
            UIEventListener.Get(btn_setting).onClick = OpenVolumePage;
            UIEventListener.Get(btn_mail).onClick = OpenMail;
            UIEventListener.Get(btn_fightSetting).onClick = FightSetting;
            UIEventListener.Get(btn_localLog).onClick = SendLocalLog;
            UIEventListener.Get(btn_blackList).onClick = OpenBlackListPopup;
            UIEventListener.Get(btn_announce).onClick = (go) =>{MMUIManager.Instance.OpenWindow("AnnouncementPopup", MMUIHelper.Hash(new object[] { "isShow", true }));  };

            // Subscribed once here and removed in OnDestroy. Without the removal, the manager's
            // event would keep a delegate pointing into a destroyed window.
            Singleton<NewLogicManager>.Instance.NewLogicEvent += HandlerNewLogic;
        }

        public override void OnDestroy()
        {
            Singleton<NewLogicManager>.Instance.NewLogicEvent -= HandlerNewLogic;
        }

        public override void OnWindowOpen(Hashtable hash, MMUIWindowInfo windowInfoData)
        {
            base.OnWindowOpen(hash, windowInfoData);

            // btn_quit's name is not "btn_setting", so passing it selects the main page and every
            // open starts on the main menu.
            OpenVolumePage(btn_quit);
            RefreshUI();

            RefreshNewLogic();
        }
        #endregion
        #region UI events

        public void RefreshUI()
        {
            // The logout button is shown only when UniData.IsLogoutOpen is set.
            btn_quit.SetActive(UniData.Instance.IsLogoutOpen);
            heroIcon.spriteName = HeroUIUtil.GetHeroHeadIconName(User.Me.CurHero);
            UserId.text = "ID:" + User.Me.CurHero.HeroUUID.ToString();
            label_mengMi.text = UniData.Instance.MengmiTips;

        }

        public void RefreshNewLogic()
        {
            // The badge label always reads "new" rather than a count.
            mail_new.gameObject.SetActive(NewLogicManager.Instance.hasNewMail);
            if (NewLogicManager.Instance.hasNewMail)
            {
                mail_num.text = "new";
            }
        }

        public void ClosePage(GameObject btn)
        {
            MMUIManager.Instance.CloseWindow("SettingPopup");
        }

        /// <summary>
        ///  btn 是上一层的按钮情况决定打开哪个界面
        /// </summary>
        /// <param name="btn"></param>
        public void OpenVolumePage(GameObject btn)
        {
            // Only the clicked object's name decides the page: "btn_setting" shows the volume
            // page, and any other object shows the main page.
            if (btn.name == "btn_setting")
            {
                MainPage.SetActive(false);
                VolumePage.SetActive(true);
                // The volume page refreshes its own controls each time it is shown.
                VolumePage.GetComponent<VolumeSettingPageUI>().RefreshUI();
                label_title.text = Localization.Get("setting");
            }
            else
            {
                MainPage.SetActive(true);
                VolumePage.SetActive(false);
                label_title.text = Localization.Get("mainMenu");
            }
        }

        public void OpenMail(GameObject btn)
        {
            MMUIManager.Instance.OpenWindow("MailBoxPopup");
        }

        public void QuitGame(GameObject btn)
        {
            // Both answers close this window; only "yes" also logs the character out through
            // MMSDKBrige.
            Action ok = new Action(() =>
            {
                MMUIManager.Instance.CloseWindow("SettingPopup");
                MMSDKBrige.Instance.LogoutCharacter(true);
            });
            Action no = new Action(() =>
            {
                MMUIManager.Instance.CloseWindow("SettingPopup");
            });

            MMUIManager.Instance.OpenWindow("NormalMessagePopup", MMUIHelper.Hash(new object[] {
                "content",Localization.Get("sureQuit"),
                "action_yes",ok,
                "action_no",no
           }));
        }


        /// <summary>
        /// 战斗设置
        /// </summary>
        /// <param name="button"></param>
        private void FightSetting(GameObject button)
        {
            MMUIManager.Instance.OpenWindow("FightSettingPopup");
        }


        /// <summary>
        /// 打开黑名单界面
        /// </summary>
        /// <param name="button"></param>
        private void OpenBlackListPopup(GameObject button)
        {
            MMUIManager.Instance.OpenWindow("BlackListPopup");
        }
        /// <summary>
        /// 发送本地数据
        /// </summary>
        /// <param name="button"></param>
        private void SendLocalLog(GameObject button)
        {
            var post = new HTTPRequest(new Uri(ServerManager.MainServerUri + "log/send-local-log"), HTTPMethods.Post);

            // The connect and whole-request timeouts are both 8 seconds.
            post.Timeout = new TimeSpan(0, 0, 8);
            post.ConnectTimeout = new TimeSpan(0, 0, 8);

            post.AddField("sdkUserName", MMSDKBrige.SDKUserName);
            post.AddField("userUUID", User.Me.CurHero.HeroUUID);
            post.AddField("userHeroName", User.Me.CurHero.UserHeroName);
            post.AddField("localData", GetLocalData());
            post.Send();
            // The waiting indicator stays up until the callback hides it.
            CommonWaiting.Instance.SetActive(true);
            // The callback hides the waiting indicator in both outcomes. A missing response, an
            // unsuccessful one or any status other than 200 shows the failure message.
            post.Callback = delegate (HTTPRequest originalRequest, HTTPResponse response)
            {
                CommonWaiting.Instance.SetActive(false);
                if (response == null || !response.IsSuccess || response.StatusCode != 200)
                {
                    MessageHelper.ShowShortMessage("提交日志失败");
                    return;
                }
                else
                {
                    MessageHelper.ShowShortMessage("提交日志成功，技术人员会尽快为您处理");
                }
            };

        }
        /// <summary>
        /// Joins the current hero's saved entries into one string. Each DataKeyList key that starts
        /// with the hero's UUID becomes the key, "%", the decrypted value, then "$". Keys "U1_a"
        /// and "U1_b" with values va and vb give "U1_a%va$U1_b%vb$". If no key matches, the result
        /// is empty.
        /// </summary>
        private string GetLocalData()
        {

            StringBuilder dataBuilder = new StringBuilder();
            foreach (var key in SerializeSingleton<LocalSaveDataManager>.Instance.DataKeyList)
            {
                if (key.StartsWith(User.Me.CurHero.HeroUUID))
                {
                    var localdata = PlayerPrefs.GetString(key);
                    dataBuilder.Append(key);
                    dataBuilder.Append("%");
                    // Values are read from PlayerPrefs and decrypted by DBHelper before they go
                    // into the upload.
                    dataBuilder.Append(MonoSingleton<DBHelper>.Instance.DecryptString(localdata));
                    dataBuilder.Append("$");
                }
            }
            return dataBuilder.ToString();
        }
        #endregion
    }
}
