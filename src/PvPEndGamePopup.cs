/*
 * Shows the PvP result popup: it picks the win or lose title, updates the player's win/loss
 * record, best score and experience, and reveals the four result labels one after another. It also
 * offers two exits. Replay sends a replay request over Photon and waits up to ten seconds for an
 * answer. Home leaves the room and loads the Home scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Facebook;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PvPEndGamePopup : MonoBehaviour
{
    /// <summary>
    /// Filled in order from labelValues: your time, your score, opponent time, opponent score.
    /// </summary>
    public UILabel[] labels;
    private int countIndex;
    private int lableIndex;
    private int maxStar;
    /// <summary>
    /// Built fresh in Show and read by SpinNumber, so Show must run before the coroutine starts.
    /// </summary>
    private string[] labelValues;
    private int rateEgnoreCount;
    public GameObject youWinTitle;
    public GameObject youLoseTitle;

    /// <summary>
    /// Times arrive already formatted; scores are turned into text here.
    /// </summary>
    public void Show(string yourTime, int yourScore, string opponentTime, int opponentScore)
    {
        PopupSystem.Instance.HideHUD(0f, 0.5f);
        Player.Instance.StopFireEndGame();

        AdmobBannerLoader.Instance.ShowAd();

        this.gameObject.SetActive(true);

        // A tie counts as a win, so a score of 50 against 50 shows the win title.
        youWinTitle.SetActive(yourScore >= opponentScore);
        youLoseTitle.SetActive(yourScore < opponentScore);

		if (yourScore > PopupSystem.Instance.BestScore) {
			PopupSystem.Instance.BestScore = yourScore;
		}

		// Uses the same >= test as the titles, so the counters always agree with the title shown.
		if (yourScore >= opponentScore) {
			PopupSystem.Instance.myData.win++;
		} else {
			PopupSystem.Instance.myData.lose++;
		}
        // EXP is recalculated after the win/lose counter changes and before the Photon update, so
        // the experience sent to other players includes this match.
        PopupSystem.Instance.RecalculateEXP();

        PhotonManager.Instance.UpdatePhotonPlayerExp();

        countIndex = 0;

        // SpinNumber reads these values by index, so their order must match the order of the
        // labels.
        labelValues = new string[] { yourTime, string.Format("{0}", yourScore), opponentTime, string.Format("{0}", opponentScore) };

        labels[0].text = labelValues[0];
        // Starts the reveal with countIndex at 0, so the first label is set again by the
        // coroutine.
        StartCoroutine(SpinNumber(labels.Length));

        SoundManager.Instance.StopMusic();

		// Only the master client logs match time, so each match is reported once rather than once
		// per player.
		if (PhotonNetwork.isMasterClient) {
			AlriRelAnalytic.LogEvent(GameEvent.matchtime_pvp, Time.realtimeSinceStartup - GameManager.Instance.StartMatchTime);
		}
    }

    /// <summary>
    /// Sets one label every 0.2 s. With four labels the last one appears about 0.6 s after the
    /// first.
    /// </summary>
    IEnumerator SpinNumber(int max)
    {
        while (countIndex < max)
        {
            labels[countIndex].text = labelValues[countIndex];
            countIndex++;

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Hides the popup, asks the opponent for a rematch and runs a ten-step countdown while it
    /// waits.
    /// </summary>
    public void OnReplayClick()
    {
        SoundManager.Instance.PlaySfx("click");
        AlriRelAnalytic.LogEvent(GameEvent.pvp_win_click_replay);
        Hide();

        PopupSystem.Instance.HideHUD(0f, 0.5f);

        // The flag is set before the request is raised, so a response that arrives early still
        // finds it set.
        GameManager.Instance.IsReplayRequesting = true;

        // Only the non-master subscribes to level data; in the shown flows the level data comes
        // from the other player.
        if(!PhotonNetwork.isMasterClient) {
            PhotonManager.Instance.OnReceiviedLevelData += GameManager.Instance.OnReplayReceiviedData;
        }

        PhotonManager.Instance.RaiseEvent(GEventCode.REPLAY_REQUEST);

        // Ten ticks one second apart. The loading text counts down, e.g. "Waiting for 7 seconds
        // ...".
        CountDownNumber cdn = CountDownNumber.CreateClockInstance(false);
        cdn.StartCount(1f, 10, delegate(int value) {
            // A denial seen on any tick stops the clock silently, so no timeout response follows.
            if(GameManager.Instance.IsReplayDeny) {
                cdn.StopCount();
                return;
            }
            
            // The last tick (value 0) is treated as a refusal and passed on as a false replay
            // response.
            if (value == 0)
            {
                GameManager.Instance.OnReplayResponseEvent(false);
                return;
            }

            PopupSystem.Instance.ShowLoading(string.Format("Waiting for {0} seconds ...", value));
        });

        
    }

    /// <summary>
    /// Shows an ad, leaves the Photon room and goes back to Home.
    /// </summary>
    public void OnHomeClick()
    {
        SoundManager.Instance.PlaySfx("click");
        PopupSystem.Instance.ShowAd();
        PhotonManager.Instance.LeaveRoom();
        PopupSystem.Instance.HideHUD(0f, 0.5f);
        AlriRelAnalytic.LogEvent(GameEvent.pvp_win_click_home);
        Hide();
        // The Home scene loads 0.2 s later through a DOTween sequence, not straight away.
        DOTween.Sequence()
            .AppendInterval(0.2f)
        	.AppendCallback(() => {
            SceneManager.LoadScene("Home");
        });
    }

    /// <summary>
    /// Also used by OnReplayClick, so the banner ad is hidden on both exits.
    /// </summary>
    public void Hide()
    {
        AdmobBannerLoader.Instance.HideAd();
        this.gameObject.SetActive(false);
    }

}
