using UnityEngine;

namespace GoogleMobileAds.Api
{
    // This class enumerates the different native ad types supported.
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only member, so it is also the default value.
        /// </summary>
        CustomTemplate
    }
}
