using System;
using UnityEngine;

/// <summary>
/// A wait message. When shown with onForceHide, its close button hides it and calls that back.
/// </summary>
public class Loader : MonoBehaviour
{
    public UILabel message;
    public GameObject closeButton;

    private Action onForceHide;

    public void Show(string message)
    {
        Show(message, null);
    }

    public void Show(string message, Action onForceHide)
    {
        this.message.text = message;
        this.onForceHide = onForceHide;
        closeButton.SetActive(onForceHide != null);
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnCloseClick()
    {
        Hide();
        if (onForceHide != null)
        {
            onForceHide();
        }
    }
}
