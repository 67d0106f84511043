/*
 * Keeps one hidden waiting overlay, created lazily under the UI root the first time Instance is
 * read.
 */
using UnityEngine;

namespace FensaVel.UI.MMUIExtend
{
    /// <summary>
    /// 通用等待遮罩（HTTP 请求等）：Instance 第一次使用时在 UIRoot 下创建，调用方用 SetActive 显示或隐藏。
    /// 它没有超时，与网络等待提示 WaitingObj 不同。
    /// </summary>
    public static class CommonWaiting
    {
        private static GameObject instance;

        public static GameObject Instance
        {
            get
            {
                // Unity's == also treats a destroyed object as null, so a destroyed overlay is
                // rebuilt on the next read.
                if (instance == null)
                {
                    instance = new GameObject("CommonWaiting");
                    instance.transform.SetParent(MMUIManager.Instance.UIRoot, false);
                    instance.transform.localPosition = new Vector3(0f, 0f, -2000f);
                    // Starts hidden; callers show it with SetActive.
                    instance.SetActive(false);
                }
                return instance;
            }
        }
    }
}
