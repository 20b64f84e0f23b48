/*
 * Platform-facing access to a custom native template ad. It exposes the template ID and available
 * asset names, returns text or image bytes by asset key, and reports clicks on a named asset and
 * impressions.
 */
#region

using System.Collections.Generic;
using GoogleMobileAds.Api;

#endregion

namespace GoogleMobileAds.Common
{
    internal interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
