using System;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Event args passed when an ad fails to load.
	/// </summary>
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public AdFailedToLoadEventArgs ()
		{
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{ 
			// Holds the failure text and stays null until assigned.
			get; set;
		}
	}

	/// <summary>
	/// Event args passed when a custom native ad is received.
	/// </summary>
	public class CustomNativeEventArgs : EventArgs
	{
		/// <summary>
		/// nativeAd stays null until the caller sets it.
		/// </summary>
		public CustomNativeEventArgs ()
		{
		}
		/// <summary>
		/// Gets the native ad.
		/// </summary>
		/// <value>The native ad.</value>
		public CustomNativeTemplateAd nativeAd { get; set; }
	}
}
