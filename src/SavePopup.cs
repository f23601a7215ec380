/*
 * Shows the "save me" offer after the player dies. It pauses the game with timeScale 0 and counts
 * down from 5. If the timer runs out, the player closes the popup, or the reward video is not
 * finished, the callback gets false. A finished reward video revives the player, shows the HUD and
 * passes true. A flag blocks a second Show until Hide runs.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class SavePopup : MonoBehaviour
{
    public UILabel countdown;

    CountDownNumber countDownNumber;

    System.Action<bool> mSaveMeCallback;

    /// <summary>
    /// True while the reward video is pending. Cancelling the loading popup or getting the ad
    /// result clears it.
    /// </summary>
    public bool isWatchingVideo { get; set; }

    bool isShowed;

    /// <summary>
    /// Returns without doing anything if already showing, so a repeat call keeps the first
    /// callback.
    /// </summary>
    public void Show(Action<bool> callback)
    {
        if(isShowed) {
            return;
        }

        isShowed = true;

        AdmobBannerLoader.Instance.ShowAd();

        gameObject.SetActive(true);
        mSaveMeCallback = callback;

        // Freezes scaled game time while the offer is shown. Every exit path below sets it back to
        // 1.
        Time.timeScale = 0f;

        countdown.text = "5";
        countdown.gameObject.SetActive(true);

        if (countDownNumber == null)
        {
            countDownNumber = CountDownNumber.CreateClockInstance(true);
            countDownNumber.transform.parent = this.transform;
        }

        // Six ticks, each showing value - 1. A tick with value 3 shows "2", and value 0 ends the
        // offer as declined.
        countDownNumber.StartCount(1f, 6, new CountDownEvent(value => {
            // If the scene is no longer the game scene, the countdown is hidden and time restored,
            // but the callback is not called.
            if(!PopupSystem.Instance.IsGameScene()) {
                countdown.gameObject.SetActive(false);
                Time.timeScale = 1f;

                return;
            }
            
            SoundManager.Instance.PlaySfx("click");

            countdown.text = string.Format("{0}", value - 1);

            if (value == 0)
            {
                countdown.gameObject.SetActive(false);
                Time.timeScale = 1f;
                callback?.Invoke(false);
            }
        }));
    }

    /// <summary>
    /// Resetting isShowed here is what allows the next Show.
    /// </summary>
    public void Hide()
    {
        isShowed = false;
		AdmobBannerLoader.Instance.HideAd();
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        countDownNumber.StopCount();

        this.countdown.gameObject.SetActive(false);
        Time.timeScale = 1f;
        if (mSaveMeCallback != null)
            mSaveMeCallback(false);
        Hide();
    }

    public bool IsShowed => isShowed;

    /// <summary>
    /// Closes the offer and restores time before the ad, so the popup cannot be shown again until
    /// the ad flow finishes.
    /// </summary>
    public void OnSaveMeClick()
    {
        this.countdown.gameObject.SetActive(false);
        Time.timeScale = 1f;
        Hide();

		AlriRelAnalytic.LogEvent(GameEvent.single_over_click_saveme);

        isWatchingVideo = true;

        // Cancelling the loading popup reports failure, even though the ad callback may still
        // arrive later.
        PopupSystem.Instance.ShowLoading(string.Empty, () => {
            isWatchingVideo = false;
            if (mSaveMeCallback != null)
                mSaveMeCallback(false);
        });

		// Only a finished video revives the player. Skipped and failed videos pass false once
		// their message is dismissed. The loading popup is hidden in every case.
		AdHandler.Instance.ShowRewardAd((result) =>
        {
            isWatchingVideo = false;
            if (result == ShowResult.Finished)
            {
                GameManager.Instance.IsPlayerSaved = true;
                PopupSystem.Instance.ShowHUD(0f, 0.5f);
                Player.Instance.Relive();
                PopupSystem.Instance.CountDownAfterSaveMe();
                if (mSaveMeCallback != null)
                    mSaveMeCallback(true);
            }
            else if (result == ShowResult.Skipped)
            {
                PopupSystem.Instance.ShowMessage("You mush complete watching video to get save.", () => {
                    if (mSaveMeCallback != null)
                        mSaveMeCallback(false);
                });
            }
            else if (result == ShowResult.Failed)
            {
                PopupSystem.Instance.ShowMessage("Watch Video failed!", () => {
                    if (mSaveMeCallback != null)
                        mSaveMeCallback(false);
                });
            }

            PopupSystem.Instance.HideLoading();
        });
    }
}
