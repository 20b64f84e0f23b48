// Stand-in for the Google Mobile Ads SDK's CustomNativeEventArgs: arguments of a custom native ad load event.
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
