/*
 * Access to a loaded custom native template ad: its template ID, image bytes and text by asset
 * key, and its asset names, plus click and impression reporting.
 */
using System.Collections.Generic;


namespace GoogleMobileAds.Common
{
    internal interface ICustomNativeTemplateClient
    {
        //
        // Methods
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        string GetText(string key);

        List<string> GetAvailableAssetNames();

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
