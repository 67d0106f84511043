/*
 * Routes events by channel name. AddListener files a handler under a channel. Each CastEvent
 * overload builds a Hashtable and passes the event to every handler of that channel in the order
 * they were registered.
 */
using System.Collections;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 消息中心：按频道（"Data"、"TotalPower"、"Stage" ...）登记监听，广播事件给该频道的所有监听。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class MessageManager : Singleton<MessageManager>
    {
        /// <summary>
        /// Channel name to its handlers; a channel's list is created on its first registration.
        /// </summary>
        private Dictionary<string, List<MessageDelegate>> listeners = new Dictionary<string, List<MessageDelegate>>();

        public void AddListener(MessageDelegate handler, string type)
        {
            List<MessageDelegate> list;
            if (!listeners.TryGetValue(type, out list))
            {
                list = new List<MessageDelegate>();
                listeners.Add(type, list);
            }
            // The same handler added twice is called twice.
            list.Add(handler);
        }

        public void CastEvent(string type, string key)
        {
            // Listeners always get a Hashtable, which is empty here.
            CastEvent(type, key, new Hashtable());
        }

        /// <summary>
        /// 监听者收到 {"oldValue": oldValue, "newValue": newValue}。
        /// </summary>
        public void CastEvent(string type, object oldValue, object newValue, string key)
        {
            Hashtable hash = new Hashtable();
            hash["oldValue"] = oldValue;
            hash["newValue"] = newValue;
            CastEvent(type, key, hash);
        }

        public void CastEvent(string type, string key, Hashtable hash)
        {
            List<MessageDelegate> list;
            if (!listeners.TryGetValue(type, out list))
            {
                // A channel with no listeners drops the event silently.
                return;
            }
            // A listener may register more listeners while the event is delivered, so a copy is walked.
            foreach (MessageDelegate handler in list.ToArray())
            {
                handler(key, hash);
            }
        }
    }
}
