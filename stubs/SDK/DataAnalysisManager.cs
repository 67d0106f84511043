// Stand-in for the game's analytics centre (FensaVel.DataAnalysisCenter), the facade over an
// analytics SDK that is not rebuilt: account, level and charge reports. It records them.
namespace FensaVel.DataAnalysisCenter
{
    public class DataAnalysisManager
    {
        public static readonly DataAnalysisManager SharedInstance = new DataAnalysisManager();

        public void SetAccount(string accountId, string accountName, int accountType, string gender)
        {
            SDKRecorder.Record("DataAnalysisManager.SetAccount", accountId, accountName, accountType, gender);
        }

        public void SetLevel(int level) { SDKRecorder.Record("DataAnalysisManager.SetLevel", level); }

        public void OnChargeRequest(string orderId, string productId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
        {
            SDKRecorder.Record("DataAnalysisManager.OnChargeRequest", orderId, productId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
        }

        public void OnChargeSuccess(string orderId) { SDKRecorder.Record("DataAnalysisManager.OnChargeSuccess", orderId); }
    }
}
