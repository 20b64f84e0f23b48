// Stand-in for the Google Mobile Ads SDK's AdRequest: an empty request (no ad network is reached).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }
}
