namespace GoogleMobileAds.Api
{
    // Constants for setting gender via Gender.
    public enum Gender
    {
        /// <summary>
        /// Unknown is value 0, so an unset Gender field means Unknown.
        /// </summary>
        Unknown,

        Male,

        Female
    };
}
