using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    /// Types of native ads supported.
    public enum NativeAdType
    {
        /// Custom native template ad.
        CustomTemplate
    };
}
