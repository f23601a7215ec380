using DG.Tweening;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene afresh the way the example does, with every stand-in back at its start.
public static class Host
{
    // profile sets the stored PlayerPrefs the game finds at its start.
    public static void Start(string scene, bool firstRun = false, System.Action profile = null)
    {
        DOTween.KillAll();
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        if (!firstRun)
        {
            GamePrefrence.SetBool(PreKey.Tutorial, false);
        }
        profile?.Invoke();
        if (SoundManager.IsMuteAll)
        {
            SoundManager.ToggleAll();
        }
        PhotonRemotePeer.Reset();
        Program.SetPeerProfile();
        FirebaseDatabase.DefaultInstance.RootReference.SetRawJsonValueAsync("null");
        StandInAccount.Clear();
        FB.LogOut();
        Advertisement.NextResult = ShowResult.Finished;
        UnityPurchasing.SetPaidForTests(false);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Random.InitState(7);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        EngineLoop.Run(2 * EngineLoop.FrameTime);
    }

    public static void Wait(float seconds) => EngineLoop.Run(seconds);

    public static void Click(string objectName, string method) => Program.Click(objectName, method);

    // The active object of that name, or null.
    public static GameObject Find(string objectName)
    {
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.gameObject.name == objectName) return t.gameObject;
        }
        return null;
    }

    public static string Text(string path) => Program.Find(path).GetComponent<UILabel>().text;

    // Starts a single game past its start countdown.
    public static void StartSingleGame()
    {
        Start("Game");
        Wait(2.2f);
    }

    // A circle of that type, dropped straight down from (x, y).
    public static Circle DropCircle(float x, float y, float speed, int type)
    {
        Circle circle = null;
        EngineLoop.Do(() =>
        {
            circle = TrashMan.spawn("Circle", new Vector3(x, y, 0)).GetComponent<Circle>();
            circle.Config(speed, type, Orbit.D, 1, false);
        });
        return circle;
    }
}
