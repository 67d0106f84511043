/*
 * Serializable record linking a compensation ID to the product it grants.
 */
using System;

namespace IxdeZo.Data
{
    [Serializable]
    public class CompensateData
    {
        public string CompensateId;
        public string ProductId;

    }
}
