// Stand-in for the Google Mobile Ads SDK's AdFailedToLoadEventArgs, the event data of a failed ad load (the game reads none of it).
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
