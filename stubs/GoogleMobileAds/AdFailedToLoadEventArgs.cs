// Stand-in for the Google Mobile Ads SDK's AdFailedToLoadEventArgs: the failure message of an ad load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
