/*
 * Purchase contracts. A custom purchase exposes its product ID and records a
 * PurchaseResolutionType outcome, and a custom processor handles it. On the default path, a
 * finished purchase result goes to a processor that also supplies an Android public key and checks
 * whether a SKU is valid.
 */
namespace GoogleMobileAds.Api
{
    public interface ICustomInAppPurchase
    {
        string ProductId { get; }

        void RecordResolution(PurchaseResolutionType resolution);
    }


    public interface ICustomInAppPurchaseProcessor
    {
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }


    public interface IInAppPurchaseResult
    {
        string ProductId { get; }

        void FinishPurchase();
    }


    public interface IDefaultInAppPurchaseProcessor
    {
        string AndroidPublicKey { get; }

        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        bool IsValidPurchase(string sku);
    }


    public enum PurchaseResolutionType
    {
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}
