// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds): plain, recording; serves blank ads.
using System;
using System.Collections.Generic;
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
            AdLog.Log.Add("initialize " + appId);
            UnityEngine.Debug.Log("[Admob] initialised");
        }
    }
}

namespace GoogleMobileAds.Api
{
    // What happened, in order.
    public static class AdLog
    {
        public static List<string> Log = new List<string>();
    }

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
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");

        private readonly string name;

        private AdSize(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class BannerView
    {
        private readonly string adUnitId;
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            AdLog.Log.Add("banner created " + adUnitId + " " + adSize + " " + position);
        }

        public bool IsShowing { get; private set; }

        // A loaded banner is shown, as the real plugin does.
        public void LoadAd(AdRequest request)
        {
            if (destroyed)
            {
                return;
            }
            AdLog.Log.Add("banner loaded " + adUnitId);
            Show();
        }

        public void Show()
        {
            if (destroyed || IsShowing)
            {
                return;
            }
            IsShowing = true;
            AdLog.Log.Add("banner shown " + adUnitId);
            UnityEngine.Debug.Log("[Admob] banner shown");
        }

        public void Hide()
        {
            if (destroyed || !IsShowing)
            {
                return;
            }
            IsShowing = false;
            AdLog.Log.Add("banner hidden " + adUnitId);
            UnityEngine.Debug.Log("[Admob] banner hidden");
        }

        public void Destroy()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            IsShowing = false;
            AdLog.Log.Add("banner destroyed " + adUnitId);
            UnityEngine.Debug.Log("[Admob] banner destroyed");
        }
    }

    public class CustomNativeTemplateAd
    {
        private readonly string templateId;

        public CustomNativeTemplateAd(string templateId)
        {
            this.templateId = templateId;
        }

        public void RecordImpression(string assetName)
        {
            AdLog.Log.Add("native impression " + templateId + " " + assetName);
        }
    }

    public class AdLoader
    {
        private readonly string adUnitId;
        private readonly string templateId;

        private AdLoader(string adUnitId, string templateId)
        {
            this.adUnitId = adUnitId;
            this.templateId = templateId;
        }

        public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        public void LoadAd(AdRequest request)
        {
            AdLog.Log.Add("native requested " + adUnitId + " " + templateId);
            EngineLoop.NextFrame(() =>
            {
                AdLog.Log.Add("native loaded " + adUnitId + " " + templateId);
                UnityEngine.Debug.Log("[Admob] native ad loaded");
                EventHandler<CustomNativeEventArgs> loaded = OnCustomNativeTemplateAdLoaded;
                if (loaded != null)
                {
                    var args = new CustomNativeEventArgs();
                    args.nativeAd = new CustomNativeTemplateAd(templateId);
                    loaded(this, args);
                }
            });
        }

        public class Builder
        {
            private readonly string adUnitId;
            private string templateId;

            public Builder(string adUnitId)
            {
                this.adUnitId = adUnitId;
            }

            public Builder ForCustomNativeAd(string templateId)
            {
                this.templateId = templateId;
                return this;
            }

            public AdLoader Build()
            {
                return new AdLoader(adUnitId, templateId);
            }
        }
    }
}
