using IxdeZo;
using UnityEngine;

namespace FensaVel.UI
{
    /// <summary>
    /// 网络等待提示（WaitingObj）：等待超过 ShowDelay 秒才显示转圈图标；每等满 TimeOut 秒算一次超时，
    /// 重连中则记一次重连失败（三次后提示并退出），否则开始重连。
    /// </summary>
    public class WaitingController : MonoBehaviour
    {
        public GameObject WaitingIcon;
        public float ShowDelay = 0.5f;
        public float TimeOut = 10f;

        private float waitTime;
        private float nextTimeOut;

        /// <summary>Starts a new wait: the timer restarts and the icon hides until ShowDelay.</summary>
        public void Reset()
        {
            waitTime = 0f;
            nextTimeOut = TimeOut;
            WaitingIcon.SetActive(false);
        }

        /// <summary>Goes on with the wait already counted, as a reconnect does.</summary>
        public void ContinueWaiting()
        {
            WaitingIcon.SetActive(waitTime >= ShowDelay);
        }

        private void Update()
        {
            waitTime += Time.deltaTime;
            if (waitTime >= ShowDelay)
            {
                WaitingIcon.SetActive(true);
            }
            if (waitTime >= nextTimeOut)
            {
                nextTimeOut += TimeOut;
                if (ServerManager.Instance.IsReconnecting)
                {
                    ServerManager.Instance.OnReconnectFail();
                }
                else
                {
                    ServerManager.Instance.Reconnect();
                }
            }
        }
    }
}
