/*
 * Start sets up PopupSystem for the home scene, starts Facebook and the database, and stores the
 * lowest top score in PopupSystem once it arrives. It preloads ads and loads the native ad unless
 * ads are removed. Each button plays a click, then either picks a game mode and loads a scene,
 * opens a popup, or runs a purchase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start scene: reads the profile, starts Facebook, the leaderboard and ads, and holds the home
/// buttons. Escape asks to quit.
/// </summary>
public class Home : MonoBehaviour
{
    public Purchaser purchaser;

    private void Start()
    {
        PopupSystem.Instance.Init();
        PopupSystem.Instance.currentScene = SceneName.Home;
        PopupSystem.Instance.HideHUD(0f, 0.5f);

        FBManager.Instance.Init();
        AlriRelDatabase.Instance.Init();
        AlriRelDatabase.Instance.ReadTopMinBestScore(minBestScore =>
        {
            PopupSystem.Instance.minBestScore = minBestScore;
        });

        PopupSystem.Instance.PreloadAd();
        if (!PopupSystem.Instance.removeAds)
        {
            AdmobNativeLoader.Instance.LoadAd();
        }
        AlriRelAnalytic.SetCurrentScene(SceneName.Home);
    }

    public void OnPlayClick()
    {
        SoundManager.Instance.PlaySfx("click");
        // The mode is stored in PopupSystem before the scene loads, so the next scene finds it
        // there.
        PopupSystem.Instance.gameMode = GameMode.Noraml;
        SceneManager.LoadScene("Game");
    }

    public void OnPvPClick()
    {
        SoundManager.Instance.PlaySfx("click");
        PopupSystem.Instance.gameMode = GameMode.PvP;
        SceneManager.LoadScene("Mode");
    }

    public void OnLeaderBoardClick()
    {
        SoundManager.Instance.PlaySfx("click");
        PopupSystem.Instance.ShowLeaderBoard();
    }

    public void OnShareClick()
    {
        SoundManager.Instance.PlaySfx("click");
        PopupSystem.Instance.ShowSharePopup();
    }

    public void OnRateClick()
    {
        SoundManager.Instance.PlaySfx("click");
        PopupSystem.Instance.ShowRate(null);
    }

    public void OnRemoveAdsClick()
    {
        SoundManager.Instance.PlaySfx("click");
        purchaser.BuyNonConsumable(result =>
        {
            // Only this exact text counts as a purchase; any other result string is shown to the
            // player unchanged.
            if (result == "Buy Success")
            {
                PopupSystem.Instance.removeAds = true;
                // The flag is set in memory for this run and also saved under PreKey.RemoveAds,
                // after which the banner is hidden and the native ad dropped.
                GamePrefrence.SetBool(PreKey.RemoveAds, true);
                AdmobBannerLoader.Instance.HideAd();
                AdmobNativeLoader.Instance.HideWithDestroy();
                PopupSystem.Instance.ShowMessage("Ads removed. Thank you!");
            }
            else
            {
                PopupSystem.Instance.ShowMessage(result);
            }
        });
    }

    public void OnRestoreClick()
    {
        SoundManager.Instance.PlaySfx("click");
        purchaser.RestorePurchases();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PopupSystem.Instance.ShowQuit();
        }
    }
}
