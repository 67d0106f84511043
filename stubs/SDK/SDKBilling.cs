// Stand-in for the channel billing SDK that MMSDKBrige.Purchase hands an order to. Nothing is
// charged here and no licence or purchase check is passed: every order is recorded and answered
// "unpaid" on the next frame ({"isSuccess":false,"des":...}). Only a test's own call to
// SDKPayMentManager.GetMsgFromSDK with a {"ProductID":...} answer can make a purchase go through.
using System;
using UnityEngine;

public static class SDKBilling
{
    public static void Pay(string productId, string orderId, string productName, string productDescribe, int price, Action<string> onResult)
    {
        SDKRecorder.Record("SDKBilling.Pay", productId, orderId, productName, productDescribe, price);
        PlayerLoop.Post(() => onResult("{\"isSuccess\":false,\"des\":\"支付未完成\"}"));
    }
}
