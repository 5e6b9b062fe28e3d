using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // The client used to interact with AdLoader.
    public interface IAdLoaderClient
    {
        // Loads an ad.
        void LoadAd(AdRequest request);

        // Called when an ad request failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a custom native template ad has loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;
    }
}
