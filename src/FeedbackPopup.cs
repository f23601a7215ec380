/*
 * Show clears the text box and stores the callback. Both buttons go through Close, which plays the
 * click, hides the popup and reports whether send was pressed.
 */
using System;
using UnityEngine;

/// <summary>
/// Asks for feedback: send reports true to the callback, cancel false.
/// </summary>
public class FeedbackPopup : MonoBehaviour
{
    public UIInput content;

    private Action<bool> callback;

    public void Show(Action<bool> callback)
    {
        this.callback = callback;
        content.value = string.Empty;
        gameObject.SetActive(true);
    }

    public void OnSendClick()
    {
        Close(true);
    }

    public void OnCancelClick()
    {
        Close(false);
    }

    private void Close(bool sent)
    {
        SoundManager.Instance.PlaySfx("click");
        gameObject.SetActive(false);
        // Show may be given a null callback; the popup then just closes.
        if (callback != null)
        {
            callback(sent);
        }
    }
}
