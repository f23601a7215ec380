/*
 * Each test starts the game through Host and checks one home-screen feature end to end: the launch
 * profile, the control toggle, rating, sharing, quitting, Facebook sign-in, the leaderboard and
 * its top-list transaction, purchases, ad cadence and file download. Seed writes the top list
 * under LeaderBoard/TopUsers as a JSON array, so its keys are 0, 1, 2 and so on. TopScores reads
 * the scores back in stored order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// Home and services: the Debug lines the stand-ins print are read back from Log.
public class HomeTests : IDisposable
{
    private readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a fresh writer, and Dispose
    /// puts the console back.
    /// </summary>
    public HomeTests() => Debug.Out = log;

    public void Dispose() => Debug.Out = Console.Out;

    private string Log => log.ToString();

    private static bool Shown(string name) => Host.Find(name) != null;

    private static string Sprite(string name) => Host.Find(name).GetComponent<UISprite>().spriteName;

    /// <summary>
    /// Splitting on part yields one more piece than there are matches, so "a X b X" gives 3 pieces
    /// and a count of 2.
    /// </summary>
    private int Count(string part) => Log.Split(part).Length - 1;

    private static DatabaseReference Top => FirebaseDatabase.DefaultInstance.RootReference.Child("LeaderBoard/TopUsers");

    // A top list of players P0 (id u0), P1, … with these scores, in this key order; Full: 30, lowest 40 at P5.
    private static readonly int[] Full = Enumerable.Range(0, 30).Select(i => i == 5 ? 40 : 100 + i).ToArray();

    /// <summary>
    /// Writes the whole list at once, replacing whatever was there; entry i gets id p{i} and an
    /// empty avatar.
    /// </summary>
    private static void Seed(params int[] scores) => Top.SetRawJsonValueAsync("[" + string.Join(",", scores.Select((s, i) =>
        "{\"id\":\"p" + i + "\",\"userId\":\"u" + i + "\",\"nickname\":\"P" + i + "\",\"score\":" + s + ",\"avatarUrl\":\"\"}")) + "]");

    /// <summary>
    /// Scores come back as long, as the casts require, in the list's stored order rather than
    /// sorted.
    /// </summary>
    private static List<long> TopScores() => ((List<object>)Top.GetValueAsync().Result.Value).Select(u => (long)((Dictionary<string, object>)u)["score"]).ToList();

    [Fact]
    public void LaunchReadsStoredProfileStartsServicesAndReadsThreshold()
    {
        // The profile is written before Home starts, so the checks see it loaded; the launch also
        // makes a 10-character id and keeps it in PlayerPrefs under id.
        Host.Start("Home", firstRun: true, profile: () =>
        {
            GamePrefrence.SetInt(PreKey.BestScore, 12);
            GamePrefrence.SetBool(PreKey.UseTouchControl, true);
            GamePrefrence.SetString(PreKey.UserId, "1001");
            GamePrefrence.SetBool(PreKey.RemoveAds, true);
        });
        PopupSystem ps = PopupSystem.Instance;
        Assert.Equal(12, ps.BestScore);
        Assert.True(ps.useTouchControl);
        Assert.Equal("control_touch_act", Sprite("ControlTouch"));
        Assert.Equal("1001", ps.myData.userId);
        Assert.True(ps.removeAds);
        Assert.False(AdmobNativeLoader.Instance.IsShowing);
        Assert.Equal(10, ps.id.Length);
        Assert.Equal(ps.id, PlayerPrefs.GetString("id"));
        Assert.True(ps.isTutorialTouch);
        Assert.False(GamePrefrence.GetBool(PreKey.Tutorial, true));
        Assert.True(FB.IsInitialized && Host.Find("[FBManager]") != null);
        Assert.Null(Host.Find("[AdHandler]"));

        // Reloading Home after seeding the full list takes the threshold as the list's lowest
        // score, 40.
        Seed(Full);
        SceneManager.LoadScene("Home");
        Host.Wait(0.1f);
        Assert.Equal(40, ps.minBestScore);
    }

    [Fact]
    public void ControlToggleShowsSwitchesAndSaves()
    {
        Host.Start("Home");
        Assert.Equal("control_drag_act", Sprite("ControlDrag"));
        // One click switches to touch control, updates both sprites and saves the choice.
        Host.Click("ControlToggle", "OnTouchSelect");
        Assert.Equal("control_drag_dis", Sprite("ControlDrag"));
        Assert.Equal("control_touch_act", Sprite("ControlTouch"));
        Assert.True(PopupSystem.Instance.useTouchControl);
        Assert.True(GamePrefrence.GetBool(PreKey.UseTouchControl, false));
    }

    [Fact]
    public void RateLightsStarsOpensStoreOnHighRatingAndFinishes()
    {
        Host.Start("Home");
        Host.Click("Home", "OnRateClick");
        Host.Click("RatePopup", "OnStart3Press");
        Assert.Equal("star", Sprite("Star3"));
        Assert.Equal("star_dis", Sprite("Star4"));
        // Later closes the popup; a two-star rating then closes it without opening the store.
        Host.Click("RatePopup", "OnLatePress");
        Assert.False(Shown("RatePopup"));
        Host.Click("Home", "OnRateClick");
        Host.Click("RatePopup", "OnStart2Press");
        Host.Click("RatePopup", "OnRatePress");
        Assert.False(Shown("RatePopup") || Log.Contains("OpenURL"));
        // Clearing the finished flag lets the popup open again; a five-star rating then opens the
        // market URL and shows thanks, after which the popup no longer opens.
        GamePrefrence.SetBool(PreKey.RateFinished, false);
        Host.Click("Home", "OnRateClick");
        Host.Click("RatePopup", "OnStart5Press");
        Host.Click("RatePopup", "OnRatePress");
        Assert.Contains("[Application] OpenURL market://", Log);
        Assert.Equal("Thank you for your support!", Host.Text("InfoPopup/Content"));
        Host.Click("InfoPopup", "OnOkPress");
        Host.Click("Home", "OnRateClick");
        Assert.False(Shown("RatePopup"));
    }

    [Fact]
    public void ShareInvitesThroughFacebookSignInAndSendsIntent()
    {
        Host.Start("Home");
        StandInAccount.Set("7", "Bob");
        Host.Click("Home", "OnShareClick");
        Host.Click("SharePopup", "OnFacebookClick");
        Host.Wait(0.1f);
        Assert.Contains("[Facebook] invite sent", Log);
        Assert.Equal("Invite success!", Host.Text("InfoPopup/Content"));
        Host.Click("Home", "OnShareClick");
        Host.Click("SharePopup", "OnOtherClick");
        Assert.Contains("[Device] startActivity", Log);
        Assert.Contains("Play it with me", Log);
    }

    [Fact]
    public void QuitAsksThenSurveysOnceThenQuitsAfterTwoSeconds()
    {
        Host.Start("Home");
        // A pressed key lasts one frame, so a short wait is enough for Escape to be seen.
        Input.PressKey(KeyCode.Escape);
        Host.Wait(0.1f);
        Assert.Equal("Are you sure to quit the game?", Host.Text("InfoPopup/Content"));
        Host.Click("InfoPopup", "OnNoPress");
        Assert.False(Shown("InfoPopup") || Log.Contains("Quit"));
        Input.PressKey(KeyCode.Escape);
        Host.Wait(0.1f);
        Host.Click("InfoPopup", "OnYesPress");
        Assert.True(Shown("SurveyPopup"));
        foreach (string answer in new[] { "OnKeepGameSelect", "OnFindoutRecommendSelect", "OnNextClick" })
        {
            Host.Click("SurveyPopup", answer);
            Host.Wait(0.6f);
        }
        Assert.Equal("Thank you! [Send]", Host.Text("SurveyPopup/Question/Text"));
        Host.Click("SurveyPopup", "OnSendClick");
        Host.Wait(2.1f);
        // hasQuit stays true, so quits are counted in the log instead: the survey shows only the
        // first time, and the second quit comes between 1.9 and 2.1 s after Yes.
        Assert.True(Application.hasQuit && Count("[Application] Quit") == 1);
        Input.PressKey(KeyCode.Escape);
        Host.Wait(0.1f);
        Host.Click("InfoPopup", "OnYesPress");
        Assert.False(Shown("SurveyPopup"));
        Host.Wait(1.9f);
        Assert.Equal(1, Count("[Application] Quit"));
        Host.Wait(0.2f);
        Assert.Equal(2, Count("[Application] Quit"));
    }

    [Fact]
    public void FacebookSignInKeepsProfileShowsPicturesPostsAndSignsOut()
    {
        Host.Start("Home");
        // Opening the leaderboard signs Alice in and keeps her name and id in the saved profile;
        // QuickPlay later shows them with her avatar.
        StandInAccount.Set("1001", "Alice");
        Host.Click("Home", "OnLeaderBoardClick");
        Host.Wait(0.1f);
        Assert.Equal("Alice 1001", GamePrefrence.GetString(PreKey.NickName, string.Empty) + " " + GamePrefrence.GetString(PreKey.UserId, string.Empty));
        Assert.NotNull(Host.Find("Row1").GetComponent<RankItem>().avatar.mainTexture);
        Host.Click("LeaderBoardPopup", "OnShareClick");
        Host.Wait(0.1f);
        Assert.Contains("posted by Alice (1001)", Log);
        Assert.Equal("Screenshot posted!", Host.Text("InfoPopup/Content"));
        SceneManager.LoadScene("QuickPlay");
        Host.Wait(0.1f);
        Assert.Equal("Alice", Host.Text("QuickPlay/YourName"));
        Assert.NotNull(Host.Find("YourAvatar").GetComponent<UITexture>().mainTexture);
        SceneManager.LoadScene("Home");
        Host.Wait(0.1f);
        Host.Click("Home", "OnLeaderBoardClick");
        Host.Click("LeaderBoardPopup", "OnLogoutClick");
        Assert.False(FB.IsLoggedIn || Shown("LeaderBoardPopup"));
    }

    [Fact]
    public void LeaderboardTakesBestScoreAndListsHighestFirst()
    {
        Host.Start("Home");
        Seed(300, 200, 200);
        // Three seeded players and a best score of 250: signing in appends Me at the end of the
        // stored list and saves 250 under Users/9, while the rows list highest first.
        PopupSystem.Instance.BestScore = 250;
        StandInAccount.Set("9", "Me");
        Host.Click("Home", "OnLeaderBoardClick");
        Host.Wait(0.1f);
        Assert.Equal(new long[] { 300, 200, 200, 250 }, TopScores());
        var mine = (Dictionary<string, object>)FirebaseDatabase.DefaultInstance.RootReference.Child("LeaderBoard/Users/9").GetValueAsync().Result.Value;
        Assert.Equal(250L, mine["score"]);
        Assert.Equal(new[] { "1 P0 300", "2 Me 250", "3 200", "4 200" }, Enumerable.Range(1, 4).Select(i => Host.Text("Row" + i + "/Rank") + " "
            + (i < 3 ? Host.Text("Row" + i + "/Name") + " " : string.Empty) + Host.Text("Row" + i + "/BestScore")));
        // The two 200 scores may show in either order, so their names are compared after sorting.
        Assert.Equal(new[] { "P1", "P2" }, new[] { Host.Text("Row3/Name"), Host.Text("Row4/Name") }.OrderBy(n => n));
        Assert.Equal("Your rank: 2", Host.Text("LeaderBoardPopup/YourRank"));
    }

    [Fact]
    public void TopListTransactionKeepsEachPlayersBestAndTheTop30()
    {
        Host.Start("Home");
        AlriRelDatabase db = AlriRelDatabase.Instance;
        List<object> empty = null;
        // An empty top list reads as an empty list, not null.
        EngineLoop.Do(() => db.ReadTopPlayers(list => empty = list));
        Host.Wait(0.05f);
        Assert.Empty(empty);
        int done = 0;
        // Each foreach iteration has its own score, so the three queued requests send 100, 150 and
        // 120; only the best, 150, stays for the one player and becomes BestScore.
        foreach (int score in new[] { 100, 150, 120 })
        {
            EngineLoop.Do(() => db.AddOrUpdateTopUser("a", "A", "ua", string.Empty, score, () => done++));
        }
        Host.Wait(0.05f);
        Assert.Equal(new long[] { 150 }, TopScores());
        Assert.Equal(150, PopupSystem.Instance.BestScore);
        Seed(Full);
        // With 30 entries the list stays at 30: 50 pushes out the lowest, 40, and 45 is then below
        // every kept score, whose lowest is now 100, so it is left out.
        EngineLoop.Do(() =>
        {
            db.AddOrUpdateTopUser("n", "N", "un", string.Empty, 50, () => done++);
            db.AddOrUpdateTopUser("m", "M", "um", string.Empty, 45, () => done++);
        });
        Host.Wait(0.05f);
        Assert.Equal(30, TopScores().Count);
        Assert.DoesNotContain(40L, TopScores());
        Assert.DoesNotContain(45L, TopScores());
        Assert.Contains(50L, TopScores());
        // Five requests are made, and the test expects four callbacks.
        Assert.Equal(4, done);
    }

    [Fact]
    public void RemoveAdsPurchaseAnswersUnpaidAndRestoreIsUnsupported()
    {
        Host.Start("Home");
        SceneManager.LoadScene("Home");
        Host.Wait(0.1f);
        // The purchase stub declines unless paid, so the failure reason appears in the popup and
        // ads stay on.
        Host.Click("Home", "OnRemoveAdsClick");
        Host.Wait(0.1f);
        Assert.Equal("Buy failed: PaymentDeclined", Host.Text("InfoPopup/Content"));
        Assert.False(PopupSystem.Instance.removeAds || GamePrefrence.GetBool(PreKey.RemoveAds, false));
        Assert.True(AdmobNativeLoader.Instance.IsShowing);
        Host.Click("Home", "OnRestoreClick");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Log);
    }

    [Fact]
    public void PaidPurchaseRemovesEveryAd()
    {
        Host.Start("Home");
        UnityPurchasing.SetPaidForTests(true);
        Host.Click("Home", "OnRemoveAdsClick");
        Host.Wait(0.1f);
        Assert.Equal("Ads removed. Thank you!", Host.Text("InfoPopup/Content"));
        Assert.True(GamePrefrence.GetBool(PreKey.RemoveAds, false));
        Assert.False(AdmobNativeLoader.Instance.IsShowing);
        // With ads removed, neither the timed ad check nor the pause popup shows an ad or a
        // banner.
        PopupSystem.Instance.ChecToShowAdByTime(0f);
        PopupSystem.Instance.pausePopup.Show();
        Assert.DoesNotContain("[Ads] showing", Log);
        Assert.DoesNotContain("banner shown", Log);
    }

    [Fact]
    public void AdsFollowCadenceBannersAndNativeAd()
    {
        Host.StartSingleGame();
        // Pause and the save-me popup each show a banner and hide it on close, giving two of each.
        Host.Click("[PopupSystem]", "OnPausePress");
        Host.Click("PausePopup", "OnResumePress");
        PopupSystem.Instance.ShowSaveMeTimer(saved => { });
        Host.Click("SavePopup", "OnCloseClick");
        Assert.Equal(2, Count("[Admob] banner shown"));
        Assert.Equal(2, Count("[Admob] banner hidden"));
        // Six ad checks show nothing; the seventh plays a video.
        for (int i = 0; i < 6; i++) PopupSystem.Instance.ChecToShowAd();
        Assert.DoesNotContain("[Ads] showing", Log);
        PopupSystem.Instance.ChecToShowAd();
        Assert.Equal(1, Count("[Ads] showing video"));
        PopupSystem.Instance.ShowEndlessEndGame(0);
        Host.Click("EndlessEndGamePopup", "OnHomeClick");
        Host.Wait(0.1f);
        Assert.Equal(3, Count("[Admob] banner hidden"));
        Assert.True(AdmobNativeLoader.Instance.IsShowing);
        // Going Home hides the banner a third time and shows the native ad; the quit prompt hides
        // that ad, and it stays hidden after No.
        Input.PressKey(KeyCode.Escape);
        Host.Wait(0.1f);
        Host.Click("InfoPopup", "OnNoPress");
        Assert.False(AdmobNativeLoader.Instance.IsShowing);
    }

    /// <summary>
    /// Its public field name takes the file's name value.
    /// </summary>
    public class Entry
    {
        public string name;
    }

    [Fact]
    public void DownloadTxtReadsAFileAndReportsFailures()
    {
        Host.Start("Home");
        string file = Path.GetTempFileName(), bad = Path.GetTempFileName();
        File.WriteAllText(file, "{\"name\":\"A\"}");
        File.WriteAllText(bad, "not json");
        var got = new List<string>();
        // A good file gives its name, bad JSON gives a failure, and a missing file gives a failure
        // whose message names the path, picked out here by .missing.
        foreach (string at in new[] { file, bad, file + ".missing" })
        {
            PopupSystem.Instance.StartCoroutine(Util.DownloadTxt<Entry>(at, e => got.Add(e.name), m => got.Add(m.Contains(".missing") ? "missing" : "failed")));
            Host.Wait(0.05f);
        }
        Assert.Equal(new[] { "A", "failed", "missing" }, got);
    }
}
