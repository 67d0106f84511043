using LitJson;
using UnityEngine;

namespace IxdeZo
{
    /// <summary>
    /// 一个上传事件的缓存：只保留最新一份数据，每隔 interval 秒发送一次（没有新数据时不发）。
    /// </summary>
    public class CacheDataHandler : MonoBehaviour
    {
        private string eventName;

        private JsonData cachedData;

        public void Init(string eventName, float interval)
        {
            this.eventName = eventName;
            InvokeRepeating("SendCachedData", interval, interval);
        }

        public void CacheData(JsonData data)
        {
            cachedData = data;
        }

        private void SendCachedData()
        {
            if (cachedData == null)
            {
                return;
            }
            JsonData data = cachedData;
            cachedData = null;
            // ServerManager.Send would hand the event back to this handler, so it is sent directly.
            ServerManager.Instance.SendImmediately(eventName, data);
        }
    }
}
