namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Arguments passed in a failed to load ad event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the Google Mobile Ads error code.
        /// </summary>
        /// <value>The Google Mobile Ads error code.</value>
        public string Message { get; set; }
    }
}
