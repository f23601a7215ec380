/*
 * Pauses the game. Show freezes time, mutes sound if it was on, shows a banner ad, disables the
 * tk2d UI camera and pauses any running start countdown. Hide undoes each of these steps. The home
 * and replay buttons log an event and load a scene. Resume hides the popup, and if the player is
 * alive it either continues the paused countdown or starts a new one.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
public class PausePopup : MonoBehaviour
{
    /// <summary>
    /// Records whether Show muted the sound, so Hide toggles it back only in that case and keeps a
    /// mute the user had already set.
    /// </summary>
    private bool soundToggled = false;
    private bool isShowed;
    private bool isPauseCountStartGame;
    public bool IsShowed { get { return isShowed; } }
    public void Show()
    {
        // Blocks a second Show. That call would reset soundToggled while the first call had
        // already muted sound, so Hide would then leave the sound muted.
        if (isShowed)
        {
            return;
        }
        isShowed = true;
        if (PopupSystem.Instance.CounDownStartGame!=null &&PopupSystem.Instance.CounDownStartGame.IsCounting)
        {
            isPauseCountStartGame = true;
            PopupSystem.Instance.CounDownStartGame.PauseCount();
        }
        else
        {
            isPauseCountStartGame = false;
        }
        AdmobBannerLoader.Instance.ShowAd();
        soundToggled = false;
        PopupSystem.Instance.ClearTutorial();
        // A timeScale of zero stops scaled deltaTime and physics steps, which freezes gameplay;
        // Hide sets it back to 1.
        Time.timeScale = 0f;

        if (!SoundManager.IsMuteAll)
        {
            soundToggled =true;
            SoundManager.ToggleAll();
        }

        this.gameObject.SetActive(true);
        EnableCameraTk(false);
    }

    private void EnableCameraTk(bool enable)
    {
        tk2dUICamera cameraTk2d = FindObjectOfType<tk2dUICamera>();
        if (cameraTk2d != null)
        {
            cameraTk2d.enabled = enable;
        }
    }

    public void Hide()
    {
        isShowed = false;
        AdmobBannerLoader.Instance.HideAd();
        Time.timeScale = 1f;
        if (soundToggled)
        {
            SoundManager.ToggleAll();
        }
        EnableCameraTk(true);
        SoundManager.Instance.PlaySfx("click");
        this.gameObject.SetActive(false);
        if (isPauseCountStartGame)
        {
            PopupSystem.Instance.CounDownStartGame.ResumeCount();
        }
    }

    public void OnHomePress()
    {
        AlriRelAnalytic.LogEvent(GameEvent.pause_click_home);
        PopupSystem.Instance.ChecToShowAd();
        PopupSystem.Instance.HideHUD(0f, 0.5f);
        Player.Instance.StopFireEndGame();
        SceneManager.LoadScene("Home");
        this.Hide();
    }
    public void OnReplayPress()
    {
        AlriRelAnalytic.LogEvent(GameEvent.pause_click_replay);
        PopupSystem.Instance.HideHUD(0f, 0.5f);
        Player.Instance.StopFireEndGame();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        this.Hide();
    }
    public void OnResumePress()
    {
        AlriRelAnalytic.LogEvent(GameEvent.pause_click_resume);
        ResumeGame();
        
    }
    public void ResumeGame()
    {
        Hide();
        if (!Player.Instance.IsDeath)
        {
            if (isPauseCountStartGame)
            {
                PopupSystem.Instance.CounDownStartGame.ResumeCount();
            }
            else
            {
                // When no countdown was paused, a fresh start countdown runs before play
                // continues.
                PopupSystem.Instance.CountDownStartGame();
            }
        }
    }
   
}
