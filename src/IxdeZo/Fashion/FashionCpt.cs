using System.Collections.Generic;
using IxdeZo.Data;
using UnityEngine;

namespace IxdeZo.Fashion
{
    /// <summary>
    /// 角色模型上的时装组件：按部位穿上给定的时装（选角界面展示用）。
    /// </summary>
    public class FashionCpt : MonoBehaviour
    {
        /// <summary>当前穿在各部位上的时装。</summary>
        public Dictionary<FashionPos, FashionInfo> BodyFashion = new Dictionary<FashionPos, FashionInfo>();

        /// <summary>
        /// Dresses the model in the given outfits, one per slot; slots not in the list are left bare.
        /// </summary>
        public void SetFashion(List<FashionInfo> fashionList)
        {
            BodyFashion.Clear();
            foreach (var fashion in fashionList)
            {
                BodyFashion[fashion.FaPosition] = fashion;
            }
        }
    }
}
