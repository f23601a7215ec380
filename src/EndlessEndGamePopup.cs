/*
 * Show fills the three labels, then ReShow makes the popup visible together with the bottom
 * banner; Hide takes both away. Each button hides the popup and lets PopupSystem decide on an
 * interstitial before loading a scene, so the banner is gone before the scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// End of a single game: the score, the best score and the time played, with replay and home.
/// </summary>
public class EndlessEndGamePopup : MonoBehaviour
{
    public UILabel score;
    public UILabel bestScore;
    public UILabel time;

    public void Show(int score, int bestScore, string time)
    {
        this.score.text = string.Format("{0}", score);
        this.bestScore.text = string.Format("{0}", bestScore);
        this.time.text = time;
        // ReShow on its own can show the popup again without touching the labels.
        ReShow();
    }

    public void ReShow()
    {
        AdmobBannerLoader.Instance.ShowAd();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        AdmobBannerLoader.Instance.HideAd();
        gameObject.SetActive(false);
    }

    public void OnReplayClick()
    {
        SoundManager.Instance.PlaySfx("click");
        Hide();
        PopupSystem.Instance.ChecToShowAd();
        SceneManager.LoadScene("Game");
    }

    public void OnHomeClick()
    {
        SoundManager.Instance.PlaySfx("click");
        Hide();
        PopupSystem.Instance.ChecToShowAd();
        SceneManager.LoadScene("Home");
    }
}
