// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds): plain, printing; serves blank ads.
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}

namespace GoogleMobileAds
{
    // Found by reflection from GoogleMobileAds.Api.MobileAds.
    public class GoogleMobileAdsClientFactory
    {
        public static IMobileAdsClient MobileAdsInstance()
        {
            return new StandInMobileAdsClient();
        }
    }

    internal class StandInMobileAdsClient : IMobileAdsClient
    {
        public void Initialize(string appId)
        {
            // The app id is ignored and no ads service is contacted.
            UnityEngine.Debug.Log("[Admob] initialised");
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public Builder()
            {
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        private AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class BannerView
    {
        /// <summary>
        /// The ad unit id, size and position are ignored, and no view is created.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public bool IsShowing { get; private set; }

        // A loaded banner is shown, as the real plugin does.
        public void LoadAd(AdRequest request)
        {
            // Loading always succeeds at once with nothing fetched, and no load or failure events
            // exist here.
            Show();
        }

        public void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            UnityEngine.Debug.Log("[Admob] banner shown");
        }

        public void Hide()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            UnityEngine.Debug.Log("[Admob] banner hidden");
        }
    }

    public class CustomNativeTemplateAd
    {
        /// <summary>
        /// Empty here, so no impression is reported.
        /// </summary>
        public void RecordImpression(string assetName)
        {
        }
    }

    public class AdLoader
    {
        private AdLoader()
        {
        }

        public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        public void LoadAd(AdRequest request)
        {
            // Always succeeds with an empty ad through EngineLoop.NextFrame; the ad unit and
            // template ids are ignored and no failure event exists.
            EngineLoop.NextFrame(() =>
            {
                UnityEngine.Debug.Log("[Admob] native ad loaded");
                EventHandler<CustomNativeEventArgs> loaded = OnCustomNativeTemplateAdLoaded;
                if (loaded != null)
                {
                    var args = new CustomNativeEventArgs();
                    args.nativeAd = new CustomNativeTemplateAd();
                    loaded(this, args);
                }
            });
        }

        public class Builder
        {
            public Builder(string adUnitId)
            {
            }

            public Builder ForCustomNativeAd(string templateId)
            {
                return this;
            }

            public AdLoader Build()
            {
                return new AdLoader();
            }
        }
    }
}
