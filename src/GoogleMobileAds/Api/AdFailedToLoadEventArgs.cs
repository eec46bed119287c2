using System;

namespace GoogleMobileAds.Api 
{
    /// <summary>
    /// Carries the message of an ad that failed to load.
    /// </summary>
    public class AdFailedToLoadEventArgs: EventArgs {
     
     /// <summary>
     /// Gets or sets the message.
     /// </summary>
     /// <value>The message.</value>
     public string Message { get; set; }
    }
}
