/*
 * Keeps one banner on a persistent object, which the first use of Instance creates; Awake starts
 * the ads SDK with APP_ID. The first ShowAd creates the bottom banner and loads it, and later
 * calls show that same banner again, so hiding and showing reuse one view. Nothing is created or
 * shown while PopupSystem reports that ads are removed.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The bottom banner shown over the pause, save-me and end popups. None shows once ads are removed.
/// </summary>
public class AdmobBannerLoader : MonoBehaviour
{
    public const string APP_ID = "YOUR_ADMOB_APP_ID";
    public const string BANNER_ID = "YOUR_ADMOB_BANNER_ID";

    private static AdmobBannerLoader mInstance;
    private BannerView bannerView;

    public static AdmobBannerLoader Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("[AdmobBannerLoader]");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<AdmobBannerLoader>();
            }
            return mInstance;
        }
    }

    private void Awake()
    {
        MobileAds.Initialize(APP_ID);
    }

    public void ShowAd()
    {
        if (PopupSystem.Instance.removeAds)
        {
            return;
        }
        if (bannerView == null)
        {
            bannerView = new BannerView(BANNER_ID, AdSize.SmartBanner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        else
        {
            bannerView.Show();
        }
    }

    /// <summary>
    /// Does nothing until the first ShowAd has created a banner.
    /// </summary>
    public void HideAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }
}
