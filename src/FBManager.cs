/*
 * Wraps the Facebook SDK in a persistent singleton. Awake starts the SDK; each action waits for
 * it, logs in when needed, and reports through the shared onTaskFinishCallback. An action that
 * needs a login first is stored in actionAfterLogin and replayed by DoActionOnLoginFinish once
 * login or publish permission comes back. After login, CheckToGetProfileInfo fetches the player's
 * Facebook id and name when none is stored, saves them in PopupSystem and GamePrefrence, and
 * pushes the player to the leaderboard. Game time is paused while the SDK hides the game.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using HttpMethod = Facebook.Unity.HttpMethod;

public class FBManager : MonoBehaviour
{
	/// <summary>
	/// The action to replay after login; it is reset to None once it runs, or when IsSuccess sees a
	/// non-empty response.
	/// </summary>
	private FacebookAction actionAfterLogin = FacebookAction.None;
	/// <summary>
	/// One callback shared by all actions; any call that passes a non-null callback replaces it, so
	/// a later request takes over the results of an earlier one.
	/// </summary>
	private FacebookTaskFinishDelegate onTaskFinishCallback = null;
	
	private UserProfileDelegate mUserProfileDelegate;	
	private LoadProfilePictureDelegate mLoadProfilePictureDelegate = null;
	
	private string userId;
	/// <summary>
	/// Cached publish permission, saved in GamePrefrence under FBPublishActionPermissed.
	/// </summary>
	private bool publishActionPermissed = false;
		
	private static FBManager mInstance = null;
    public static FBManager Instance
	{
	    get
	    {
	        if (mInstance == null) {
	            mInstance = FindObjectOfType<FBManager>();
	            if (mInstance == null) {
	        		GameObject go = new GameObject("[FBManager]");
	            
	            	DontDestroyOnLoad(go);
	            	
	            	mInstance = go.AddComponent<FBManager>();
	            }
	        }

	        return mInstance;
	    }
	}
	
	private void Awake()
	{
	    mInstance = this;
	    //facebook 
		FB.Init(OnInitComplete, OnHideUnity);
	}

	public void Init()
	{
		// Acts only for a session that is already logged in: it fetches the profile if needed and
		// restores the saved publish flag.
		if(FB.IsLoggedIn)
		{
			CheckToGetProfileInfo();
			publishActionPermissed = GamePrefrence.GetBool(PreKey.FBPublishActionPermissed, false);
		}
	}
	//-------------------------------facebook------------------------------
	private void OnInitComplete()
	{
	    FB.ActivateApp();
	}
	
	public void Login(FacebookTaskFinishDelegate callback)
	{
	    onTaskFinishCallback = callback;
	    StartCoroutine(ILogin());
	}

	/// <summary>
	/// Polls at each frame end until the SDK is ready. It then asks for read permissions, or, with
	/// an existing session, goes straight to the profile check and success handling.
	/// </summary>
	public IEnumerator ILogin()
	{
	    while (!FB.IsInitialized) {
	        yield return new WaitForEndOfFrame();     
	    }   
	    
	    if (!FB.IsLoggedIn) {
	    	var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions(perms, (ILoginResult result) => 
	    	{
	    		// IsSuccess sets actionAfterLogin back to None on success, so the pending action
	    		// is put back for OnLoginSuccess.
	    		var pendingAction = actionAfterLogin;
	    		if(IsSuccess(result))
				{
					actionAfterLogin = pendingAction;
					CheckToGetProfileInfo();
					OnLoginSuccess();
				}
				else if(actionAfterLogin != FacebookAction.None)
				{
					// A failed or cancelled login reports Cancel against the pending action, or
					// against Login when no action is pending.
					if(onTaskFinishCallback != null)
                        onTaskFinishCallback(actionAfterLogin, TaskState.Cancel, "User cancel");
				}
				else
				{
					if(onTaskFinishCallback != null)
                        onTaskFinishCallback(FacebookAction.Login, TaskState.Cancel, "User cancel");
				}
	    	}); 
	    }
	    else {
			CheckToGetProfileInfo();
			OnLoginSuccess();
	    }
		
	    yield return null;
	}	
	
	public IEnumerator ILoginPushlishAction()
	{
		var perms = new List<string>(){"publish_actions"};
		// OnLoginForPublishActionCallback marks the permission as granted without inspecting the
		// result.
		FB.LogInWithPublishPermissions(perms, OnLoginForPublishActionCallback);
		
		yield return null;
	}
	
	private void OnLoginSuccess()
	{
		// A pending action is replayed in place of the plain login success report.
		if(actionAfterLogin != FacebookAction.None)
		{
			DoActionOnLoginFinish();
		}
		else
		{
			if(onTaskFinishCallback != null)
                onTaskFinishCallback(FacebookAction.Login, TaskState.Success, "Login success");
		}
	}

	/// <summary>
	/// Returns true when a user id is already known. Otherwise it starts a request for "me" and
	/// returns false. When that answers, any non-empty id and name are stored; with both present,
	/// the top list is updated first and the Users node after it. Login success is reported in
	/// every case.
	/// </summary>
	private bool CheckToGetProfileInfo()
	{
		if(string.IsNullOrEmpty(PopupSystem.Instance.myData.userId))
		{
			Instance.GetUserProfile("me", (name, uid) =>
			{
				if(!string.IsNullOrEmpty(uid))
						{
					PopupSystem.Instance.myData.userId = uid;
					GamePrefrence.SetString(PreKey.UserId, uid);
				}
				if(!string.IsNullOrEmpty(name))
						{
					PopupSystem.Instance.myData.nickname = name;
					GamePrefrence.SetString(PreKey.NickName, name);
				}
				
				if(!string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(name))
				{
					PopupSystem.Instance.AddOrUpdateTopUser(()=>{
                        PopupSystem.Instance.AddOrUpdateNormalUser();
                    });
				}	
				
				if(onTaskFinishCallback != null)
					onTaskFinishCallback(FacebookAction.Login, TaskState.Success, "Login success");
			});
			
			return false;
		}
		
		return true;
	}

	private void OnLoginForPublishActionCallback(ILoginResult result)
	{
		GamePrefrence.SetBool(PreKey.FBPublishActionPermissed, true);
		publishActionPermissed = true;
		if(actionAfterLogin != FacebookAction.None)
		{
			DoActionOnLoginFinish();
		}
		else
		{
			if(onTaskFinishCallback != null)
                onTaskFinishCallback(FacebookAction.Login, TaskState.Success, "Login success");
		}
	}
	
	/// <summary>
	/// Replays the pending action with null callbacks, so the stored onTaskFinishCallback stays in
	/// place, and then clears the action.
	/// </summary>
	private void DoActionOnLoginFinish()
	{
		switch (actionAfterLogin)
        {
	        case FacebookAction.PostScreenShot:
	            {
					PostScreenShot(null);
	            }
	            break;
			case FacebookAction.InviteFriend:
	            {
	                InviteFriend(null);
	            }
	            break;
			case FacebookAction.PostFeed:
			{
				PostFeed(null);
				}
				break;
			case FacebookAction.LoadProfilePicture:
			{
				LoadProfilePicture(userId, null);
				}
				break;	
			case FacebookAction.LoadUserProfile:
			{
				GetUserProfile(userId, null);
				}
				break;
			default:            
	            break;
        }
		actionAfterLogin = FacebookAction.None;
	}
	
//---------------------------------------------action with facebook------------------------------
	
	public void PostScreenShot(FacebookTaskFinishDelegate onTaskFinishCallback)
	{
		if(onTaskFinishCallback != null)
		{
			this.onTaskFinishCallback = onTaskFinishCallback;
		}
		
    	StartCoroutine(IPostScreenShot());
	}
	
	private IEnumerator IPostScreenShot()
	{
	    while (!FB.IsInitialized) {
	        yield return new WaitForEndOfFrame();     
	    }
		
		// Without publish permission, the post waits: the action is recorded and the permission
		// requested, and the callback replays it. With permission, the screen is captured, encoded
		// as PNG and uploaded as the image form field.
		if(!publishActionPermissed)
		{
			actionAfterLogin = FacebookAction.PostScreenShot;
			StartCoroutine(ILoginPushlishAction());
		}
		else
		{
			StartCoroutine(TakeScreenshot(tex =>
            {
	            byte[] bytes = tex.EncodeToPNG();
                var wwwForm = new WWWForm();
                wwwForm.AddBinaryData("image", bytes, "screenshot.png");
                FB.API("me/photos", HttpMethod.POST, PostPhotoAPICallback, wwwForm);
			}));
		}
		
		yield return null;
	}
	
	public void InviteFriend(FacebookTaskFinishDelegate onTaskFinishCallback)
	{
		if(onTaskFinishCallback != null)
		{
			this.onTaskFinishCallback = onTaskFinishCallback;
		}
		
		// Recorded before the login check, so a login started here sends the invite once it
		// succeeds and the action is replayed.
		actionAfterLogin = FacebookAction.InviteFriend;
		
		if (!FB.IsLoggedIn) 
		{
			StartCoroutine(ILogin());
		}
		else
		{
			var url = "https://invite.example/app-link-1";
			FB.Mobile.AppInvite(new System.Uri(url), new System.Uri("https://images.example/invite-400.png"), InviteFriendCallback);
		}
	}
	
	private IEnumerator IInviteFriend()
	{
	    while (!FB.IsInitialized) {
	        yield return new WaitForEndOfFrame();     
	    }
		
		actionAfterLogin = FacebookAction.InviteFriend;
		
		if (!FB.IsLoggedIn) 
		{
			StartCoroutine(ILogin());
		}
		else
		{
			var url = "https://invite.example/app-link-2";
			FB.Mobile.AppInvite(new System.Uri(url), new System.Uri("https://images.example/invite-400.png"), InviteFriendCallback);
		}
		
		yield return null;
	}
	
	protected void InviteFriendCallback(IAppInviteResult result)
	{
		if(IsSuccess(result))
		{
			// IsSuccess also clears any pending action when the response is non-empty; a null
			// error text is passed on as empty.
			onTaskFinishCallback(FacebookAction.InviteFriend, TaskState.Success, string.Empty);
		}
		else
		{
			onTaskFinishCallback(FacebookAction.InviteFriend, TaskState.Error, result.Error ?? string.Empty);
		}
	}
	
	public void PostFeed(FacebookTaskFinishDelegate onTaskFinishCallback)
	{
		if(onTaskFinishCallback != null)
		{
			this.onTaskFinishCallback = onTaskFinishCallback;
		}
		
    	StartCoroutine(IPostFeed());
	}
	
	private IEnumerator IPostFeed()
	{
	    while (!FB.IsInitialized) {
	        yield return new WaitForEndOfFrame();     
	    }
	}
	
	private void OnHideUnity(bool isGameShown)
	{
		// Sets timeScale to 0 while the SDK hides the game and back to 1 when it is shown.
		if (!isGameShown)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}
	
	public void Logout()
	{
		FB.LogOut();
	}
	
	public void LoadProfilePicture(string userId, LoadProfilePictureDelegate result)
	{
		// Does nothing when logged out; otherwise result gets the texture, or null on an error or
		// a missing texture.
		if(FB.IsLoggedIn)
		{
			FB.API(string.Format("/{0}/picture", userId), HttpMethod.GET, (r)=>{
				if(string.IsNullOrEmpty(r.Error) && r.Texture != null)
				{
					result(r.Texture);
				}
				else
				{
					result(null);
				}
			});
		}
	}
	
	/// <summary>
	/// Stores userId, and also the callback when it is non-null, so a null callback reuses the last
	/// stored delegate. When logged out, it records LoadUserProfile and logs in;
	/// DoActionOnLoginFinish then repeats the request for the stored userId.
	/// </summary>
	public void GetUserProfile(string userId, UserProfileDelegate callback)
	{
		this.userId = userId;
		
		if(callback != null)
		{
			mUserProfileDelegate = callback;
		}
		
		if(FB.IsLoggedIn)
		{
			FB.API(string.Format("/{0}?fields=id,name", userId), HttpMethod.GET, (result)=>
			{
				if(string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
				{
					// The response must hold name and id keys; the delegate gets the name first,
					// then the id.
					var dict = result.ResultDictionary as Dictionary<string, object>;
					if(mUserProfileDelegate != null)
					mUserProfileDelegate((string)dict["name"],  (string)dict["id"]);
				}
				else
				{
					if(mUserProfileDelegate != null)
					mUserProfileDelegate(string.Empty, string.Empty);
				}				
			});
		}
		else
		{
			actionAfterLogin = FacebookAction.LoadUserProfile;
			StartCoroutine(ILogin());
		}
	}
	
	private void ProfilePhotoCallback(IGraphResult result)
	{        
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null) {
            mLoadProfilePictureDelegate(result.Texture);
        } else {
            mLoadProfilePictureDelegate(null);
        }
        IsSuccess(result);
    }
	
	private IEnumerator TakeScreenshot(System.Action<Texture2D> successCallback)
	{
	    // Waiting for the frame end means the frame has finished rendering before ReadPixels
	    // copies the whole screen into an RGB texture.
	    yield return new WaitForEndOfFrame();
	
	    var width = Screen.width;
	    var height = Screen.height;
	    var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
	    tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
	    tex.Apply();
		
		if(successCallback != null)
		{
			successCallback(tex);
		}
	}

    private void PostPhotoAPICallback(IGraphResult result)
    {
        // Checked in order: a null error reports Success, then a cancellation reports Cancel, then
        // any remaining error reports Error, each with the raw response.
        if (result.Error == null) 
		{
			onTaskFinishCallback(FacebookAction.PostScreenShot, TaskState.Success, result.RawResult);
        }
		else if(result.Cancelled)
		{
            onTaskFinishCallback(FacebookAction.PostScreenShot, TaskState.Cancel, result.RawResult);
		}
        else if (result.Error != null)
        {
			onTaskFinishCallback(FacebookAction.PostScreenShot, TaskState.Error, result.RawResult);
        }
    }	
	
	public void ShareLink()
    {
        FB.ShareLink(
			new System.Uri("https://developers.facebook.com/"), 
			string.Empty, string.Empty,null, 
			ShareCallback);
	}
	
	private void ShareCallback (IShareResult result) {
    }
	
	protected bool IsSuccess(IResult result)
    {
        // Null, error, cancelled and empty responses all return false; only a non-empty raw result
        // counts as success.
        if (result == null)
        {
            JALLEVIO.Logger.Log("Null Response\n");
            return false;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            JALLEVIO.Logger.Log("Error Response:\n" + result.Error);
            return false;
        }

        if (result.Cancelled)
        {
            JALLEVIO.Logger.Log("Cancelled Response:\n" + result.RawResult);
            return false;
        }

        if (!string.IsNullOrEmpty(result.RawResult))
        {
			actionAfterLogin = FacebookAction.None;
            JALLEVIO.Logger.Log("Success Response\n");
            return true;
        }

        JALLEVIO.Logger.Log("Empty Response\n");
        return false;
    }
}
