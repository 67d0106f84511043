/*
 * Tracks the red-dot state for new mail: the flag is copied from the mailbox first and
 * NewLogicEvent fires afterwards with "NewMail", so listeners read the updated hasNewMail.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 红点（新内容提示）：目前是新邮件。状态变化时用 key（"NewMail"）通知界面。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class NewLogicManager : Singleton<NewLogicManager>
    {
        public event Action<string> NewLogicEvent;

        public bool hasNewMail;

        /// <summary>
        /// 邮箱有新邮件时调用（推送或刷新）。
        /// </summary>
        public void UpdateMailLogicData()
        {
            hasNewMail = Singleton<MailBoxManager>.Instance.IsNewMailInBox;
            // Skips the call when nothing has subscribed.
            if (NewLogicEvent != null)
            {
                NewLogicEvent("NewMail");
            }
        }

        public void Refresh()
        {
            UpdateMailLogicData();
        }
    }
}
