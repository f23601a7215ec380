using System;
using UnityEngine;

/// <summary>
/// Asks for one line of text; OK hands it to the callback, cancel just closes.
/// </summary>
public class InputPopup : MonoBehaviour
{
    public UILabel content;
    public UIInput input;

    private Action<string> callback;

    public void Show(bool clearOldInput, string content, Action<string> callback)
    {
        if (clearOldInput)
        {
            input.value = string.Empty;
        }
        this.content.text = content;
        this.callback = callback;
        gameObject.SetActive(true);
    }

    public void OnOkClick()
    {
        SoundManager.Instance.PlaySfx("click");
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback(input.value.Trim());
        }
    }

    public void OnCancelClick()
    {
        SoundManager.Instance.PlaySfx("click");
        gameObject.SetActive(false);
    }
}
