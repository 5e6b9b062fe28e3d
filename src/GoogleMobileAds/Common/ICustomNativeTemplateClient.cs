using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // The client used to interact with a CustomNativeTemplateAd.
    public interface ICustomNativeTemplateClient
    {
        // Perform a click on an asset.
        void PerformClick(string assetName);

        // Records an impression on the Google server.
        void RecordImpression();

        // Gets the template id of this custom native template ad.
        string GetTemplateId();

        // Get the image resource associated with the asset name and return a byte-array.
        byte[] GetImageByteArray(string key);

        // Gets all the available asset names for this ad.
        List<string> GetAvailableAssetNames();

        // Gets the text asset corresponding to the given asset name.
        string GetText(string key);
    }
}
