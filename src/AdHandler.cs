using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Interstitial and rewarded video ads. ShowAd counts its calls and shows an interstitial on every
/// cycle-th call after the first skip calls (Const.AD_NOT_SHOW_DURATION, Const.ADMOB_SHOW_CYCLE),
/// or at once when forced. No interstitial shows once ads are removed.
/// </summary>
public class AdHandler : MonoBehaviour
{
    public const string GAME_ID = "YOUR_UNITY_ADS_GAME_ID";
    public const string REWARDED_PLACEMENT = "rewardedVideo";

    private static AdHandler mInstance;
    private int showAdCount;

    public static AdHandler Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("[AdHandler]");
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<AdHandler>();
            }
            return mInstance;
        }
    }

    public static bool IsNetworkAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public void PreloadAd()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(GAME_ID);
        }
    }

    public void ShowAd(int skip, int cycle)
    {
        ShowAd(skip, cycle, false);
    }

    public void ShowAd(int skip, int cycle, bool force)
    {
        if (PopupSystem.Instance.removeAds)
        {
            return;
        }
        showAdCount++;
        if ((force || (showAdCount > skip && (showAdCount - skip) % cycle == 0)) && Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    public void ShowRewardAd(Action<ShowResult> callback)
    {
        PreloadAd();
        if (!Advertisement.IsReady(REWARDED_PLACEMENT))
        {
            callback(ShowResult.Failed);
            return;
        }
        ShowOptions options = new ShowOptions();
        options.resultCallback = callback;
        Advertisement.Show(REWARDED_PLACEMENT, options);
    }
}
