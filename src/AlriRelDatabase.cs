/*
 * Keeps a Firebase Realtime Database leaderboard under the LeaderBoard node. Every player is
 * written to Users, keyed by uid. A top list that this code keeps to 30 entries lives in TopUsers
 * and is changed only through a transaction. Init must run first, so that dependencies are checked
 * and the database URL is set. Reads are asynchronous and reach callers only through callbacks; a
 * faulted task ends without calling them. minBestScore and userRank hold the latest results.
 */
using System;
using System.Collections.Generic;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine;

/// <summary>
/// A plain record serialized by JsonUtility for the Users node; note that the constructor takes
/// userId before avatarUrl.
/// </summary>
public class User {	
	public string id;
	public string nickname;
	public string avatarUrl;
	public string userId;
	public int score;
	
	public User(string id, string nickname, string userId, string avatarUrl, int score) {		
		this.id = id;
		this.nickname = nickname;
		this.avatarUrl = avatarUrl;
		this.userId = userId;
		this.score = score;
	}
}

public class AlriRelDatabase : MonoBehaviour
{
	public const string ID = "id";
    public const string TOP_USER = "TopUsers";
    public const string USER = "Users";
    public const string SCORE = "score";
    public const string AVATAR_URL = "avatarUrl";
    public const string USER_ID = "userId";    
    public const string NICK_NAME = "nickname";
    public const string LEADERBOARD = "LeaderBoard";	
	
	/// <summary>
	/// Size of the TopUsers list, and also the offset that ReadUserRank adds, so ranks from the
	/// Users node start after the top list.
	/// </summary>
	private const int maxShowTopUser = 30;	
	
	private static AlriRelDatabase mInstance = null;

	private bool isInited = false;
	
	public int minBestScore { get; set; }
	public int userRank { get; set;	}
	
	private void Awake()
	{
		mInstance = this;
	}
    
    public static AlriRelDatabase Instance
	{
	    get
	    {
	        if (mInstance == null) {
	            mInstance = FindObjectOfType<AlriRelDatabase>();
	            if (mInstance == null) {
	        		GameObject go = new GameObject("[AlriRelDatabase]");
	            
	            	DontDestroyOnLoad(go);
	            	
	            	mInstance = go.AddComponent<AlriRelDatabase>();
	            }
	        }

	        return mInstance;
	    }
	}
	
	public void Init()
	{
		// The check runs once; later calls return at once, even while the first check is still
		// pending or has failed.
		if(isInited)
			return;
		
		isInited = true;
		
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
	
	 // Initialize the Firebase database:
    private void InitializeFirebase() {
        // A fixed editor database URL is set first, then replaced by the URL from the app's
        // options when one is configured.
        FirebaseApp app = FirebaseApp.DefaultInstance;
    	// NOTE: You'll need to replace this url with your Firebase App's database
       	// path in order for the database connection to work correctly in editor.
		FirebaseEditorExtensions.SetEditorDatabaseUrl(app, "https://leaderboard-db.example/");
		if (app.Options.DatabaseUrl != null)
			FirebaseEditorExtensions.SetEditorDatabaseUrl(app, app.Options.DatabaseUrl);
    }

    public void AddOrUpdateNormalUser(string id, string nickname, string uid, string avatarUrl, int score) {
        User user = new User(id, nickname, uid, avatarUrl, score);
        string json = JsonUtility.ToJson(user);

	    // Replaces the whole LeaderBoard/Users/<uid> node with the user's JSON; the write task is
	    // not awaited, so a failure is not reported.
	    FirebaseDatabase.DefaultInstance.RootReference.Child(LEADERBOARD).Child(USER).Child(uid).SetRawJsonValueAsync(json);
    }

    /// <summary>
    /// Counts positions in the order the Users snapshot enumerates until it reaches the entry whose
    /// id field matches, then reports that position plus 30. A match on the third entry gives 33.
    /// The callback is not called if nothing matches or the read fails.
    /// </summary>
    public void ReadUserRank(string id, System.Action<int> callback) {
	    FirebaseDatabase.DefaultInstance.RootReference.Child(LEADERBOARD).Child(USER).GetValueAsync().ContinueWith(task => {
		    if (task.IsFaulted) {			    
		    }
		    else if (task.IsCompleted) {
			    DataSnapshot snapshot = task.Result;
			    // A missing or non-map node becomes an empty dictionary, so the loop simply ends.
			    var dict = snapshot.Value as Dictionary<string, object> ?? new Dictionary<string, object>();
			    int i = 1;
			    foreach (var item in dict) {
					var d = item.Value as Dictionary<string, object>;
				    var _id = Util.TryGetDictString(d, ID);
				    if (id.Equals(_id)) {
					    userRank = i + maxShowTopUser;
					    if (callback != null)
						    callback(userRank);
					    break;
				    }
				    i++;
			    }
		    }
	    });
	}

	public void AddOrUpdateTopUser(string id, string nickname, string uid, string avatarUrl, int score, System.Action callback) {
		FirebaseDatabase.DefaultInstance.RootReference.Child(LEADERBOARD).Child(TOP_USER).RunTransaction(mutableData => {
			var data = mutableData.Value as List<object>;
			// TopUsers is read as a list; when the node is absent, a new list holding only this
			// user is written.
			if (data == null) {
				data = new List<object>();
				var user = new Dictionary<string, object>();
				user[ID] = id;
				user[USER_ID] = uid;
				user[NICK_NAME] = nickname;
				user[SCORE] = score;
				user[AVATAR_URL] = avatarUrl;
				data.Add(user);
			}
			else {
				var isExit = false;
				foreach (var item in data) {
					var user  = (Dictionary<string, object>)item;
					// For an existing entry with this uid, the stored score only rises. When the
					// new score is not higher, the stored score is copied into
					// PopupSystem.BestScore. Non-empty fields overwrite stored ones, and the
					// transaction commits at once. Scores come back from the database as long,
					// hence the casts.
					if (user[USER_ID].Equals(uid)) {
						isExit = true;
						if ((long)user[SCORE] < score) {
							user[SCORE] = score;
						}
						else {
							var _score = (long)user[SCORE];
							PopupSystem.Instance.BestScore = (int)_score;
						}
						if (!string.IsNullOrEmpty(nickname))
							user[NICK_NAME] = nickname;
						if (!string.IsNullOrEmpty(avatarUrl))
							user[AVATAR_URL] = avatarUrl;
						if (!string.IsNullOrEmpty(id))
							user[ID] = id;
						if (!string.IsNullOrEmpty(uid))
							user[USER_ID] = uid;
						mutableData.Value = data;
						return TransactionResult.Success(mutableData);
					}										
				}
				// For a new uid when the list is full, the entry with the lowest score is
				// replaced, unless the new score is below it, in which case the transaction aborts
				// with no change. With a lowest score of 120, a score of 100 aborts, while 120
				// replaces that entry.
				if (mutableData.ChildrenCount >= maxShowTopUser) {
					if (!isExit) {
						var min = long.MaxValue;
						object minData = null;
						foreach (var item in data) {
							var user  = item as Dictionary<string, object>;
							var _score = Util.TryGetDictInt(user, SCORE);
							if (_score < min) {
								min = _score;
								minData = item;
							}
						}
						//it is lower than the min value in leaderboard
						if (min > score)
							return TransactionResult.Abort();

						data.Remove(minData);

						var _user = new Dictionary<string, object>();
						_user[ID] = id;
						_user[USER_ID] = uid;
						_user[NICK_NAME] = nickname;
						_user[SCORE] = score;
						_user[AVATAR_URL] = avatarUrl;
						data.Add(_user);
					}
				}
				else {
					// While the list is not yet full, the new entry is appended.
					var user = new Dictionary<string, object>();
					user[ID] = id;
					user[USER_ID] = uid;
					user[NICK_NAME] = nickname;
					user[SCORE] = score;
					user[AVATAR_URL] = avatarUrl;
					data.Add(user);
				}
			}
				
			mutableData.Value = data;
			return TransactionResult.Success(mutableData);
		}).ContinueWith(task => {
			if (task.IsFaulted) {

			}
			else if (task.Exception == null) {
				// The callback runs only when the task ends without a fault or an exception.
				if (task.IsCompleted) {
					if (callback != null)
						callback();
				}
			}			
		});
	}

	public void ReadTopPlayers(System.Action<List<object>> OnReceidData){
		// Hands back the entries sorted by ascending score. The scores are sorted first; then, for
		// each sorted score, the first entry with that score that has not yet been taken is
		// picked, compared by dictionary reference. Entries A, B and C with scores 50, 20 and 50
		// come out as B, A, C.
		FirebaseDatabase.DefaultInstance.RootReference.Child(LEADERBOARD).Child(TOP_USER).OrderByChild(SCORE).GetValueAsync().ContinueWith(task => {
			if (task.IsFaulted) {
				
			}
			else if (task.IsCompleted) {
				DataSnapshot snapshot = task.Result;
				var users = snapshot.Value as List<object> ?? new List<object>();

				if (OnReceidData != null) {
					var arr = new int[users.Count];
					var index = 0;
					foreach (var item in users) {
						var user  = item as Dictionary<string, object>;
						var score = Util.TryGetDictInt(user, SCORE);
						arr[index] = score;
						index++;
					}
					Array.Sort(arr);
					var list = new List<object>();
					for (int i = 0; i < arr.Length; i++) {
						foreach (var item in users) {
							var user = item as Dictionary<string, object>;
							var score = Util.TryGetDictInt(user, SCORE);
							if (score == arr[i] && !list.Contains(user)) {
								list.Add(user);
								break;
							}
						}
					}					
					OnReceidData(list);
				}
			}
		});
	}	
	
	public void ReadTopMinBestScore(System.Action<int> callback) {
		FirebaseDatabase.DefaultInstance.RootReference.Child(LEADERBOARD).Child(TOP_USER).OrderByChild(SCORE).GetValueAsync().ContinueWith(task => {			
			if (task.IsFaulted) {
				
			}
			else if (task.IsCompleted) {
				DataSnapshot snapshot = task.Result;
				var data = snapshot.Value as List<object>;
				// With fewer than 30 entries, the threshold is 0, so any score can enter.
				// Otherwise it is the lowest score in the list.
				if (data != null && data.Count >= maxShowTopUser) {
					minBestScore = int.MaxValue;
					foreach (var item in data)
						minBestScore = Math.Min(minBestScore, Util.TryGetDictInt(item as Dictionary<string, object>, SCORE));
				}
				else {
					minBestScore = 0;
				}
				// The result is kept in minBestScore before the callback receives it.
				if (callback != null)
					callback(minBestScore);
			}
		});
	}
}
