// Stand-in for the Google Mobile Ads plug-in (the ad service, which can't be had here): a banner
// that reports its ad loaded at once and keeps whether it is shown, for the host to print.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class BannerView
    {
        /// <summary>The stand-in's own: the last banner made, for the host to show.</summary>
        public static BannerView current { get; private set; }

        /// <summary>The stand-in's own: whether the banner is on the screen.</summary>
        public bool shown { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => current = this;

        public void LoadAd(AdRequest request) => OnAdLoaded?.Invoke(this, EventArgs.Empty);
        public void Show() => shown = true;
        public void Hide() => shown = false;
    }
}
