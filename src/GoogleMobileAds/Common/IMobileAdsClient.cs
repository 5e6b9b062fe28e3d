namespace GoogleMobileAds.Common
{
    // The client that interacts with the Google Mobile Ads initializer.
    public interface IMobileAdsClient
    {
        // Initialize the SDK with the app ID.
        void Initialize(string appId);

        // Sets the volume applied to all audio emitted by Google Mobile Ads.
        void SetApplicationVolume(float volume);

        // Mutes or unmutes all audio emitted by Google Mobile Ads.
        void SetApplicationMuted(bool muted);

        // Set the iOS app pause on background.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
