using UnityEngine;

namespace FensaVel.UI.MMUIExtend
{
    /// <summary>
    /// 全屏黑色遮罩的淡入淡出过场：Create() 在 UIRoot 最上层创建遮罩，播完后自行销毁。
    /// </summary>
    public class AlphaMaskTransition : MonoBehaviour
    {
        /// <summary>The mask's opacity, 0 (clear) to 1 (black).</summary>
        public float Alpha;

        private float fadeTime;
        private float elapsed;

        public static AlphaMaskTransition Create()
        {
            var go = new GameObject("AlphaMaskTransition");
            go.transform.SetParent(MMUIManager.Instance.UIRoot, false);
            go.transform.SetAsLastSibling();
            return go.AddComponent<AlphaMaskTransition>();
        }

        /// <summary>
        /// Darkens the screen over seconds, then clears it over the same time and destroys the mask.
        /// </summary>
        public void SimpleFadeInOut(float seconds)
        {
            fadeTime = seconds;
            elapsed = 0f;
            Alpha = 0f;
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            Alpha = elapsed < fadeTime ? elapsed / fadeTime : Mathf.Clamp01(2f - elapsed / fadeTime);
            if (elapsed >= 2f * fadeTime)
            {
                Destroy(gameObject);
            }
        }
    }
}
