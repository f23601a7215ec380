/*
 * A reusable modal dialog with two modes. Show offers yes and no buttons and reports the choice
 * through a bool callback. ShowInfo offers a single OK button with a callback that takes no
 * arguments. Each button handler plays a click sound and hides the popup before it invokes the
 * stored callback, if one is set.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class InfoPopup : MonoBehaviour
{
    public UILabel title;
    public UILabel content;

    public GameObject oneButton;
    public GameObject twoButton;

    /// <summary>
    /// Set only by Show and read by the yes and no handlers; ShowInfo leaves it as it was.
    /// </summary>
    System.Action<bool> callback;
    System.Action okCallback;

    public void Show(string title, string content, Action<bool> callback)
    {
        this.title.text = title;
        this.content.text = content;
        this.callback = callback;
        oneButton.SetActive(false);
        twoButton.SetActive(true);
        this.gameObject.SetActive(true);
    }

    public void ShowInfo(string title, string content, Action callback)
    {
        this.title.text = title;
        this.content.text = content;
        this.okCallback = callback;
        oneButton.SetActive(true);
        twoButton.SetActive(false);
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void OnYesPress()
    {
        SoundManager.Instance.PlaySfx("click");
        Hide();
        if (callback != null)
        {
            callback(true);
        }
    }

    public void OnOkPress()
    {
        SoundManager.Instance.PlaySfx("click");
        Hide();
        if (okCallback != null)
        {
            okCallback();
        }
    }

    public void OnNoPress()
    {
        SoundManager.Instance.PlaySfx("click");
        Hide();
        if (callback != null)
        {
            callback(false);
        }
    }

}
