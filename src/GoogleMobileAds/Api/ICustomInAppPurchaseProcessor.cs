namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gets the purchase object itself, which carries RecordResolution for reporting its outcome.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Called with intent to process an inapp purchase.
        /// </summary>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
