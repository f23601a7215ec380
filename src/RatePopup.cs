/*
 * Shows the star-rating popup once per install. A stored preference records that rating is
 * finished, and later calls then just run the callback. Picking stars lights that many star
 * sprites and reveals the buttons. Rating 4 or 5 opens the store page; any rating, or No, marks
 * rating finished. "Later" only closes the popup. Every exit ends by calling the stored callback.
 */
using Facebook.Unity;
using UnityEngine;

public class RatePopup : MonoBehaviour
{
	#region Public Methods And Attributes
	
	public UISprite[] stars;
	public GameObject buttonGroup;
	public UILabel buttonLabel;

    private int numStar = 0;
    private System.Action callback;
    
    #endregion

    /// <summary>
    /// When rating is already finished, the callback runs at once and the popup never appears. The
    /// buttons stay hidden until a star is picked.
    /// </summary>
    public void Show(System.Action callback)
    {
        if (GamePrefrence.GetBool(PreKey.RateFinished, false))
        {
            if (callback != null) {
                callback();
            }
            return;
        }

        gameObject.SetActive(true);
        buttonGroup.SetActive(false);
        this.callback = callback;
    }
    #region Public Methods

    /// <summary>
    /// Marks rating finished whatever the star count. The store page opens only for 4 or 5 stars; 0
    /// to 3 stars just close the popup.
    /// </summary>
    public void OnRatePress()
	{
		SoundManager.Instance.PlaySfx("click");
		GamePrefrence.SetBool(PreKey.RateFinished, true);
		if(numStar == 4 || numStar == 5) 
		{
			// For high ratings, the callback is delayed until the thank-you message is dismissed.
			Application.OpenURL("market://details?id=com.example.shooter");
			PopupSystem.Instance.ShowMessage("Thank you for your support!", () =>
			{
				Hide();

                if (callback != null) {
                    callback();
                }
			});
		}
		else
		{
			Hide();
            if (callback != null) {
                callback();
            }
		}
	}

	/// <summary>
	/// Does not set the finished flag, so the popup can show again on a later call.
	/// </summary>
	public void OnLatePress()
	{
		SoundManager.Instance.PlaySfx("click");
		Hide();

        if (callback != null) {
            callback();
        }
	}

	public void OnNoPress()
	{
		SoundManager.Instance.PlaySfx("click");
		GamePrefrence.SetBool(PreKey.RateFinished, true);
		Hide();

        if (callback != null) {
            callback();
        }
	}
    public void Hide() {
        gameObject.SetActive(false);
    }
    
	public void OnStart1Press()
	{
		OnStarsPress(1);
	}

	public void OnStart2Press()
	{
		OnStarsPress(2);
	}

	public void OnStart3Press()
	{
		OnStarsPress(3);
	}

	public void OnStart4Press()
	{
		OnStarsPress(4);
	}

	public void OnStart5Press()
	{
		OnStarsPress(5);
	}
    #endregion

    #region Private Methods

    /// <summary>
    /// Stars below the index are lit. With index 3 and five sprites, stars 0 to 2 become "star" and
    /// 3 to 4 become "star_dis".
    /// </summary>
    private void OnStarsPress(int index)
	{
		SoundManager.Instance.PlaySfx("click");
		numStar = index;
		for(int t = 0; t < stars.Length; t++)
		{
			if(t < index)
			{
				stars[t].spriteName = "star";
			}
			else
			{
				stars[t].spriteName = "star_dis";
			}
		}
		buttonLabel.text = "Send Feedback";
		buttonGroup.SetActive(true);
	}

    /// <summary>
    /// Sets five stars whenever the popup is disabled, so the next showing starts with all stars
    /// lit and numStar at 5. This also plays the click sound.
    /// </summary>
    private void OnDisable()
    {
        OnStarsPress(5);
    }
        
    #endregion
}
