/*
 * Wraps Firebase Analytics in one persistent component. On iPhone and Android, Start checks
 * Firebase dependencies and repairs them asynchronously when needed. It then turns collection on
 * or off from enableLog and tags the user with the id held by PopupSystem. The static helpers
 * ignore every other platform, so editor and desktop calls send nothing.
 */
using Firebase;
using Firebase.Analytics;
using UnityEngine;

public class AlriRelAnalytic : MonoBehaviour
{
	private string mAnalyticUserId;

	private bool enableLog = true;
	
	private static AlriRelAnalytic mInstance = null;
    /// <summary>
    /// Returns the scene's component if one exists; otherwise creates a GameObject that is kept
    /// across scene loads and adds the component to it.
    /// </summary>
    public static AlriRelAnalytic Instance
	{
	    get
	    {
	        if (mInstance == null) {
	            mInstance = FindObjectOfType<AlriRelAnalytic>();
	            if (mInstance == null) {
	        		GameObject go = new GameObject("[AlriRelAnalytic]");
	            
	            	DontDestroyOnLoad(go);
	            	
	            	mInstance = go.AddComponent<AlriRelAnalytic>();
	            }
	        }

	        return mInstance;
	    }
	}
	
	public static bool IsMobilePlatform
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		}
	}

	private void Awake()
	{
		// Whichever instance wakes last takes the singleton slot, replacing any instance found
		// earlier.
		mInstance = this;
	}

	// Use this for initialization
	void Start ()
	{		
		if(IsMobilePlatform)
		{
			DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
			// When the app starts, check to make sure that we have
			 // the required dependencies to use Firebase, and if not,
			 // add them if possible.
			 dependencyStatus = FirebaseApp.CheckDependencies();
			 if (dependencyStatus != DependencyStatus.Available) {
				  FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
						dependencyStatus = FirebaseApp.CheckDependencies();
						if (dependencyStatus == DependencyStatus.Available) {
							 InitializeFirebase();
						} else {
							Debug.LogError(
								 "Could not resolve all Firebase dependencies: " + dependencyStatus);
						}
				  });
			 } else {
				  InitializeFirebase();
			 }
		}
    }
	
	/// <summary>
	/// Has an effect only if called before InitializeFirebase runs, since the flag is read there
	/// once.
	/// </summary>
	public void Init(bool enableLog)
	{
		this.enableLog = enableLog;
	}
	
    private void InitializeFirebase() 
	{
		FirebaseAnalytics.SetAnalyticsCollectionEnabled(enableLog);
		mAnalyticUserId = PopupSystem.Instance.id;
        FirebaseAnalytics.SetUserId(mAnalyticUserId);
    }
	
	public static void LogEvent(GameEvent name)
	{
		if(IsMobilePlatform)
		{
			FirebaseAnalytics.LogEvent(name.ToString());
		}
    }

    /// <summary>
    /// Sends the enum's name as the event, with one standard value parameter; the float overload
    /// below does the same with a number.
    /// </summary>
    public static void LogEvent(GameEvent name, string value)
	{
		if(IsMobilePlatform)
		{
	        FirebaseAnalytics.LogEvent(name.ToString(), FirebaseAnalytics.ParameterValue, value);
		}
    }
	
    public static void LogEvent(GameEvent name, float value)
	{
		if(IsMobilePlatform)
		{
	        FirebaseAnalytics.LogEvent(name.ToString(), FirebaseAnalytics.ParameterValue, value);
		}
    }

	public static void SetCurrentScene(SceneName sceneName)
	{
		if(IsMobilePlatform)
		{
			// The enum's name becomes the current screen, with an empty screen class.
			FirebaseAnalytics.SetCurrentScreen(sceneName.ToString(), string.Empty);
		}
	}
}
