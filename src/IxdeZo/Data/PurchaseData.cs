/*
 * Serializable row of diamond-pack settings that PurchaseInfo copies from: product identity, price
 * and the diamond amounts granted.
 */
namespace IxdeZo.Data
{
    using System;
    using System.Runtime.CompilerServices;

    [Serializable]
    public class PurchaseData
    {
        public int PurchaseID;
        public string ProductID;
        public string ProductName;
        public int Price;
        public int RewardDiamond;
        public int FirstDiamond;
        public int BonusDiamond;
    }
}
