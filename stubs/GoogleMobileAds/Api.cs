// Stand-in for the Google Mobile Ads plug-in's purchase interface (GoogleMobileAds.Api), which
// the game's CustomInAppPurchase implements.
namespace GoogleMobileAds.Api
{
    public interface ICustomInAppPurchase
    {
        string ProductId { get; }

        void RecordResolution(PurchaseResolutionType resolution);
    }

    /// <summary>How a purchase ended; its number is what the Java purchase object is given.</summary>
    public enum PurchaseResolutionType
    {
        Canceled,
        Failed,
        Succeeded
    }
}
