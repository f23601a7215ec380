/*
 * Opens Android's share sheet with a plain-text message, through Unity's Java bridge.
 */
using UnityEngine;

public class ShareApp : MonoBehaviour
{
	/// <summary>
	/// This works only on the Android player, because it relies on the Android Intent classes.
	/// </summary>
	public static void shareText(string email, string subject, string body)
	{
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		// Builds an ACTION_SEND intent of type text/plain. The email, subject and body are passed
		// as the EXTRA_EMAIL, EXTRA_SUBJECT and EXTRA_TEXT extras.
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_EMAIL"), email);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		// Wraps the intent in a chooser titled "Share Via" and starts it from Unity's current
		// activity, so the user picks the target app.
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		currentActivity.Call("startActivity", jChooser);
	}
}
