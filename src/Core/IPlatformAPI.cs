/*
 * Reaches phone services through one interface: startup and splash, toasts, store prices and
 * purchases, analytics reports, a test config string, and the contact and rating screens.
 */
namespace Core
{
    /// <summary>Platform bridge the game calls through Reg.PlatformAPI.</summary>
    public interface IPlatformAPI
    {
        void Initialize();
        void HidePlatformSplash();
        void ShowToast(string message);
        string GetSkuPrice(string sku);
        void MakePurchase(string sku);
        void ReportEvent(string category, object action, object label);
        void ReportRealTimeEvent(string category, object action, string label);
        void RecordPurchaseSuccess(string valueToSumString);
        string GetTestConfig();
        void ContactUs();
        void RateUs();
    }
}
