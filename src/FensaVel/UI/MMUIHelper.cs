using System.Collections;
using System.Text;
using UnityEngine;

namespace FensaVel.UI
{
    /// <summary>
    /// UI 工具：按名字深度查找子节点、清空子节点、组装参数表和字符串。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static class MMUIHelper
    {
        /// <summary>
        /// Depth-first search of every descendant (not the object itself) for the first one named
        /// childName; null when there is none.
        /// </summary>
        public static Transform FindDeepChild(GameObject parent, string childName)
        {
            foreach (Transform child in parent.transform)
            {
                if (child.gameObject.name == childName)
                {
                    return child;
                }
                var found = FindDeepChild(child.gameObject, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static T FindDeepChild<T>(GameObject parent, string childName)
        {
            var child = FindDeepChild(parent, childName);
            return child == null ? default(T) : child.GetComponent<T>();
        }

        public static void DestroyAllChildren(Transform parent)
        {
            foreach (Transform child in parent)
            {
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Builds a Hashtable from alternating keys and values: Hash("content", text, "action_yes", act).
        /// </summary>
        public static Hashtable Hash(params object[] args)
        {
            var hash = new Hashtable();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                hash[args[i]] = args[i + 1];
            }
            return hash;
        }

        public static string BuildString(params object[] parts)
        {
            var sb = new StringBuilder();
            foreach (var part in parts)
            {
                sb.Append(part);
            }
            return sb.ToString();
        }
    }
}
