/*
 * Opens the Lua asset bundle from the resources root path on the first read and keeps it for later
 * reads.
 */
using System.IO;
using UnityEngine;

namespace IxdeZo.AB
{
    /// <summary>
    /// 资源包管理：AssetBundleData 是 Lua 脚本包（Resources/LuaBundle），第一次使用时打开。
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        private AssetBundle assetBundleData;

        public AssetBundle AssetBundleData
        {
            get
            {
                // A failed load leaves the field null, so the next read tries the file again.
                if (assetBundleData == null)
                {
                    assetBundleData = AssetBundle.LoadFromFile(Path.Combine(Resources.RootPath, "LuaBundle"));
                }
                return assetBundleData;
            }
        }
    }
}
