using System;
using System.Reflection;

using UnityEngine;

using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// This class is used to initialize the Mobile Ads SDK.
	/// </summary>
	public class MobileAds
	{
		/// <summary>
		/// Initializes the Google Mobile Ads SDK.
		/// </summary>
		public static void Initialize(string appId)
		{
            client.Initialize(appId);
		}

		/// <summary>
		/// This function creates the correct implementation of the IMobileAdsClient using reflection. We
		/// are able to use reflection to avoid the need to include all platform assemblies in a project.
		/// </summary>
		/// <returns>The IMobileAdsClient implementation.</returns>
		private static IMobileAdsClient GetMobileAdsClient()
		{
			// The assembly-qualified name makes the lookup search only Assembly-CSharp.
			Type googleMobileAdsClientFactory = Type.GetType(
				"GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");
			// The factory method must be public, static and parameterless, since it is invoked
			// with null target and arguments.
			MethodInfo method = googleMobileAdsClientFactory.GetMethod(
				"MobileAdsInstance",
				BindingFlags.Static | BindingFlags.Public);

			return (IMobileAdsClient) method.Invoke(null, null);
		}

		/// <summary>
		/// Built in the static initializer, so any failure in the reflection lookup surfaces as a
		/// TypeInitializationException on every later use of MobileAds.
		/// </summary>
		private static readonly IMobileAdsClient client = GetMobileAdsClient();
	}

	/// <summary>
	/// Reward class provides a basic reward object that contains the information for the item that was
	/// rewarded.
	/// </summary>
	public class Reward : EventArgs
	{
        /// <summary>
        /// Gets the type of the reward item.
        /// </summary>
        /// <value>The type of the reward item.</value>
        public string Type { get; set; }

        /// <summary>
        /// Gets the amount of the reward item.
        /// </summary>
        /// <value>The amount of the reward item.</value>
        public double Amount { get; set; }
    }
}
