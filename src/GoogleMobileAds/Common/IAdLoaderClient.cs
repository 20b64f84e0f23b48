#region

using System;
using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    // This is an internal interface used to facilitate dependency injection.
    interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> onCustomNativeTemplateAdLoaded;

        /// <summary>
        /// LoadAd returns nothing; the outcome arrives only through the two events above.
        /// </summary>
        void LoadAd(AdRequest request);
    }
}
