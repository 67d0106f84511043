/*
 * Builds the catalogue of diamond packs from local data and keeps each pack's purchase count in
 * step with the server. Server updates only reach products already in ProductDic, so InitLocalData
 * has to run before purchase data arrives. It also registers each pack with SDKPayMentManager, so
 * both dictionaries hold the same PurchaseInfo objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
namespace IxdeZo.Data
{

     [XLua.LuaCallCSharp]
    [XLua.Hotfix]
    public class PurchaseManager :Singleton<PurchaseManager> 
    {
        public delegate void PurchaseCallBackHandler();

        public Dictionary<string, PurchaseInfo> ProductDic = new Dictionary<string, PurchaseInfo>();

        public override void InitLocalData()
        {
            // Dictionary.Add throws on a duplicate ProductID, so the local list needs unique IDs.
            MonoSingleton<LocalData>.Instance.PurchaseDiamondList.ForEach(item => ProductDic.Add(item.ProductID, new PurchaseInfo(item)));
           
            foreach (PurchaseInfo product in ProductDic.Values)
            {
                Singleton<SDKPayMentManager>.Instance.AllPurchaseList.Add(product.ProductID, product);
            }
        }

        public override void InitEventListener()
        {
            Singleton<AccountManager>.Instance.TimeRelateEvent += HandleLoginOrRefreshEvent;
        }

        public void HandleLoginOrRefreshEvent(JsonData data)
        {
            this.LoadPurchaseServerData(data);
        }

        public void LoadPurchaseServerData(JsonData data)
        {
            if (((IDictionary)data).Contains("purchaseData"))
            {
                // The purchaseData value is a JSON string that is parsed again into an array;
                // entries whose product ID is unknown are skipped.
                JsonData purchaseData = JsonMapper.ToObject(data["purchaseData"].ToString());
                for (int i = 0; i < purchaseData.Count; i++)
                {
                    if (this.ProductDic.ContainsKey(purchaseData[i]["ProductID"].ToString()))
                    {
                        this.ProductDic[purchaseData[i]["ProductID"].ToString()].RefreshPurchaseData(purchaseData[i]);
                    }
                }
            }
        }
    }
}
