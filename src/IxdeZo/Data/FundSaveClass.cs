/*
 * Save record holding only the fund purchase flag.
 */
namespace IxdeZo.Data
{
    public class FundSaveClass
    {
        public bool IsFundPurchase;
    }
}
