/*
 * Loads one custom-template native ad on request and keeps it until HideWithDestroy drops it.
 * LoadAd builds a loader for NATIVE_ID and TEMPLATE_ID. When the ad arrives, the handler stores it
 * and records an impression, and that stored ad is what makes IsShowing true. The instance lives
 * on a persistent object that the first use of Instance creates.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The native ad of the home screen, loaded from a custom template and dropped on quit.
/// </summary>
public class AdmobNativeLoader : MonoBehaviour
{
    public const string NATIVE_ID = "YOUR_ADMOB_NATIVE_ID";
    public const string TEMPLATE_ID = "YOUR_ADMOB_TEMPLATE_ID";

    private static AdmobNativeLoader mInstance;
    private CustomNativeTemplateAd nativeAd;

    public static AdmobNativeLoader Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("[AdmobNativeLoader]");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<AdmobNativeLoader>();
            }
            return mInstance;
        }
    }

    public bool IsShowing
    {
        get { return nativeAd != null; }
    }

    public void LoadAd()
    {
        AdLoader adLoader = new AdLoader.Builder(NATIVE_ID).ForCustomNativeAd(TEMPLATE_ID).Build();
        adLoader.OnCustomNativeTemplateAdLoaded += (sender, args) =>
        {
            nativeAd = args.nativeAd;
            nativeAd.RecordImpression("Headline");
        };
        adLoader.LoadAd(new AdRequest.Builder().Build());
    }

    public void HideWithDestroy()
    {
        // Only the reference is cleared, so IsShowing turns false; nothing else is called on the
        // ad.
        nativeAd = null;
    }
}
