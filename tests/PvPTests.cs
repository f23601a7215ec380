/*
 * Tests the player-versus-player flow: Host drives the game's side and PhotonRemotePeer plays the
 * opponent, with Peer raising opponent events and Sent reading back what the game raised. Each
 * test starts from the Home scene, reaches the mode menu through ToMode, and then joins by code,
 * quick-plays, opens a friend room or plays a whole match through StartMatch. After each click or
 * event, the test runs simulated seconds with Host.Wait so that scene loads and network callbacks
 * finish before the asserts. Results are read from labels, the active scene, room state and stored
 * win and lose counts.
 */
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PvPTests
{
    /// <summary>
    /// Room properties the opponent uses when it creates or joins a room; the quick play test
    /// checks that the game's own room also carries exp 1, so the two match.
    /// </summary>
    private static readonly Hashtable Exp1 = new Hashtable { { "exp", 1 } };

    /// <summary>
    /// Photon event codes travel as bytes, so the enum is cast; the game receives the event as if
    /// the opponent sent it.
    /// </summary>
    private static void Peer(GEventCode code, object content) => PhotonRemotePeer.RaiseEvent((byte)code, content);

    /// <summary>
    /// Keeps the game's events of one code in the order they were raised, so Last() is the newest
    /// and Assert.Single means the event went out exactly once.
    /// </summary>
    private static object[] Sent(GEventCode code) =>
        PhotonRemotePeer.ReceivedEvents.Where(e => e.Key == (byte)code).Select(e => e.Value).ToArray();

    private static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Opens Home afresh and presses PvP; the 0.3 s wait lets the Mode scene load before the next
    /// click.
    /// </summary>
    private static void ToMode()
    {
        Host.Start("Home");
        Host.Click("Home", "OnPvPClick");
        Host.Wait(0.3f);
    }

    // Quick play against the peer, either as the room's master or as the guest given the level.
    private static void StartMatch(bool master, string level = null, int win = 0, int lose = 0)
    {
        ToMode();
        // Set before the match, so the win and lose counts at its end start from these values; the
        // tie test passes 2 and 2.
        PopupSystem.Instance.myData.win = win;
        PopupSystem.Instance.myData.lose = lose;
        if (!master) PhotonRemotePeer.CreateRoom("R", true, 2, Exp1);
        Host.Click("Mode", "QuickPlayClick");
        Host.Wait(0.3f);
        if (master)
        {
            // The 0.1 s wait lets the join land before GAME_READY is raised.
            PhotonRemotePeer.JoinRandomRoom(Exp1);
            Host.Wait(0.1f);
            Peer(GEventCode.GAME_READY, true);
        }
        else
        {
            Peer(GEventCode.LEVEL_DATA, level);
        }
        // Four seconds covers matching and the scene load; every caller relies on being in Game
        // afterwards.
        Host.Wait(4f);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void ModeMenuJoinsByCodeAsksAgainOnMistakesAndGoesHome()
    {
        ToMode();
        Host.Click("Mode", "JoinRoomClick");
        // An empty code asks whether to continue, and Yes goes back to the input.
        Host.Click("InputPopup", "OnOkClick");
        Assert.Equal("You must enter Room code to join. Continue?", Host.Text("InfoPopup/Content"));
        Host.Click("InfoPopup", "OnYesPress");
        // No room has this code, so the join fails, and after Yes the input popup is still shown
        // for another try.
        Program.Find("InputPopup/Input").GetComponent<UIInput>().value = "99999";
        Host.Click("InputPopup", "OnOkClick");
        Host.Wait(0.1f);
        Assert.Equal("Join room failed. Please check your room code!", Host.Text("InfoPopup/Content"));
        Host.Click("InfoPopup", "OnYesPress");
        Assert.True(Host.Find("InputPopup").activeSelf);

        PhotonRemotePeer.CreateRoom("12345", false, 2, null);
        Program.Find("InputPopup/Input").GetComponent<UIInput>().value = "12345";
        Host.Click("InputPopup", "OnOkClick");
        Host.Wait(0.1f);
        Assert.Equal("12345", PhotonNetwork.room.Name);
        // The guest stays in the room until the level arrives; only then does Game load.
        Peer(GEventCode.LEVEL_DATA, "1,2,3,D,4,-2,1");
        Host.Wait(0.5f);
        Assert.Equal("Game", Scene);

        // Both the back button and Escape leave the mode menu for Home.
        ToMode();
        Host.Click("Mode", "OnBackClick");
        Host.Wait(0.3f);
        Assert.Equal("Home", Scene);
        Host.Click("Home", "OnPvPClick");
        Host.Wait(0.3f);
        Input.PressKey(KeyCode.Escape);
        Host.Wait(0.1f);
        Assert.Equal("Home", Scene);
    }

    [Fact]
    public void QuickPlayShowsTheOpponentSendsTheLevelAndLoadsTheGame()
    {
        ToMode();
        Host.Click("Mode", "QuickPlayClick");
        // After 31 simulated seconds with nobody joining, the search has given up: the message
        // asks to try again and the room has been left.
        Host.Wait(31f);
        Assert.Equal("Please try again!", Host.Text("QuickPlay/Message"));
        Assert.False(PhotonNetwork.inRoom);
        Host.Click("QuickPlay", "OnSearchClick");
        Host.Wait(0.1f);
        Assert.Equal(1, PhotonNetwork.room.CustomProperties["exp"]);

        // The opponent's properties are set before it joins and then shown on the panel; win 40
        // becomes "40%", and os "iOS" picks the ios_icon sprite.
        PhotonRemotePeer.SetProperties(new Hashtable { { "nickname", "Bob" }, { "bestScore", 321 }, { "win", 40 }, { "os", "iOS" } });
        PhotonRemotePeer.JoinRandomRoom(Exp1);
        Host.Wait(0.1f);
        Assert.Equal("Bob", Host.Text("QuickPlay/OpponentName"));
        Assert.Equal("321", Host.Text("QuickPlay/OpponentBestScore"));
        Assert.Equal("40%", Host.Text("QuickPlay/OpponentWin"));
        Assert.Equal("ios_icon", Host.Find("OpponentOSIcon").GetComponent<UISprite>().spriteName);
        Assert.Equal("Match Success!", Host.Text("QuickPlay/Message"));
        // As master, the game sends its level exactly once per match.
        Assert.Single(Sent(GEventCode.LEVEL_DATA));

        // If the opponent leaves, the game waits again and shows the back button.
        PhotonRemotePeer.LeaveRoom();
        Host.Wait(0.1f);
        Assert.Equal("Waiting for opponent...", Host.Text("QuickPlay/Message"));
        Assert.True(Host.Find("BackButton").activeSelf);

        PhotonRemotePeer.JoinRandomRoom(Exp1);
        Host.Wait(0.1f);
        Peer(GEventCode.GAME_READY, true);
        Host.Wait(1.1f);
        Assert.Equal("Game", Scene);
    }

    [Fact]
    public void FriendRoomRetriesATakenCodeThenTimesOutOrLeavesToTheModeMenu()
    {
        // The private static generator is seeded with 5 to learn the first code it will draw.
        // Reseeding with 5 makes the game draw that same code, which the opponent then takes, so
        // the first create fails.
        var random = typeof(PvPFriendPlay).GetField("random", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        random.SetValue(null, new System.Random(5));
        string taken = PvPFriendPlay.RandomString(5);
        random.SetValue(null, new System.Random(5));
        ToMode();
        PhotonRemotePeer.CreateRoom(taken, false, 2, null);
        Host.Click("Mode", "CreatRoomClick");
        Host.Wait(0.3f);
        Assert.Equal("Create room failed!, Please Try again!", Host.Text("InfoPopup/Content"));
        // OK retries with the next code from the same generator, so it gets a new five-digit code.
        Host.Click("InfoPopup", "OnOkPress");
        Host.Wait(0.1f);
        string code = Host.Text("Friend/RoomCode");
        Assert.Matches("^[0-9]{5}$", code);
        Assert.NotEqual(taken, code);
        Assert.Equal(code, PhotonNetwork.room.Name);

        // The friend room waits 300 s: after 299 s the clock shows "00:01", and one second later
        // the wait times out and the room is left.
        Host.Wait(299f);
        Assert.Equal("00:01", Host.Text("Friend/Clock"));
        Host.Wait(1f);
        Assert.Equal("Waiting time out...!", Host.Text("InfoPopup/Content"));
        Assert.False(PhotonNetwork.inRoom);
        Host.Click("InfoPopup", "OnOkPress");
        Host.Wait(0.3f);
        Assert.Equal("Mode", Scene);

        // Leaving by button also returns to Mode and out of the room.
        Host.Click("Mode", "CreatRoomClick");
        Host.Wait(0.3f);
        Host.Click("Friend", "OnLeaveRoomClick");
        Host.Wait(0.3f);
        Assert.Equal("Mode", Scene);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void MatchFollowsTheMastersLevelMirrorsScoresAndEndsWhenTheSurvivorOvertakes()
    {
        // Six circles 0.3 s apart, with types 0, 5, 10 … 25, speed 1, all falling straight down,
        // so their spawn order can be read from their heights.
        var level = new LevelGenerator();
        level.GenerateLevelData(6);
        for (int i = 0; i < 6; i++)
        {
            level.levelData.times[i] = 0.3f;
            level.levelData.types[i] = i * 5;
            level.levelData.speeds[i] = 1f;
            level.levelData.dirs[i].o = Orbit.D;
        }
        StartMatch(false, LevelGenerator.ToDataString(level.levelData));
        // Firing stops so no circle is destroyed before counting.
        Player.Instance.randomRayWeapon.StopFire();
        Host.Wait(1.5f);
        // Sorting by y puts the earliest spawned first, since it has fallen furthest. After 1.5 s
        // at 0.3 s spacing, at least three are out, and their types must be a prefix of the
        // level's.
        int[] spawned = Object.FindObjectsOfType<Circle>().OrderBy(c => c.transform.position.y).Select(c => c.typeByIndex).ToArray();
        Assert.True(spawned.Length >= 3);
        Assert.Equal(level.levelData.types.Take(spawned.Length), spawned);

        // Opponent stats arrive as events and show on the HUD: score "5", power "X3", hp "4" and
        // the bonus sprite.
        Peer(GEventCode.SCORE_CHANGE, 5);
        Peer(GEventCode.POWER_CHANGE, 3);
        Peer(GEventCode.HP_CHANGE, 4);
        Peer(GEventCode.BONUS_CHANGE, (int)BonusType.Shield);
        // The score change runs inside the game loop; the last SCORE_CHANGE the game sent must
        // equal its own score.
        EngineLoop.Do(() => GameManager.Instance.AddScore(2));
        Host.Wait(0.1f);
        Assert.Equal("5", Host.Text("PvPHUD/OpponentScore"));
        Assert.Equal("X3", Host.Text("PvPHUD/OpponentPower"));
        Assert.Equal("4", Host.Text("PvPHUD/OpponentHp"));
        Assert.Equal(Bonus.GetBonusSprite(BonusType.Shield), Host.Find("OpponentBonus").GetComponent<UISprite>().spriteName);
        Assert.Equal(PopupSystem.Instance.Score, Sent(GEventCode.SCORE_CHANGE).Last());

        // The opponent's death starts a countdown for the survivor, which reads "28" after 1.1 s.
        // Passing the opponent's 5 points then wins at once, sends END_GAME once and stores one
        // PvP win.
        Peer(GEventCode.PLAYER_DEATH, "00:04");
        Host.Wait(1.1f);
        Assert.Equal("28", Host.Text("[PopupSystem]/Countdown"));
        EngineLoop.Do(() => GameManager.Instance.AddScore(4));
        Host.Wait(2f);
        Assert.True(PopupSystem.Instance.pvpEndgamePopup.youWinTitle.activeSelf);
        Assert.Equal(PopupSystem.Instance.Score.ToString(), Host.Text("PvPEndGamePopup/YourScore"));
        Assert.Equal("00:04", Host.Text("PvPEndGamePopup/OpponentTime"));
        Assert.Equal("5", Host.Text("PvPEndGamePopup/OpponentScore"));
        Assert.Single(Sent(GEventCode.END_GAME));
        Assert.Equal(1, PlayerPrefs.GetInt("PvPWin"));
    }

    [Fact]
    public void ReplayIsAskedThenPlaysANewLevelOrTellsOfARefusal()
    {
        StartMatch(true);
        string first = (string)Sent(GEventCode.LEVEL_DATA)[0];
        // END_GAME from the opponent ends the match and opens the end popup.
        Peer(GEventCode.END_GAME, "00:02");
        Host.Wait(1f);
        Host.Click("PvPEndGamePopup", "OnReplayClick");
        Host.Wait(1.1f);
        // Replay sends one request and shows a loader counting the wait down.
        Assert.Single(Sent(GEventCode.REPLAY_REQUEST));
        Assert.Equal("Waiting for 9 seconds ...", Host.Text("Loader/Message"));
        // Once accepted, the master sends a different level, the loader closes, and the new game
        // starts from score 0.
        Peer(GEventCode.REPLAY_RESPONSE, true);
        Host.Wait(0.2f);
        Assert.NotEqual(first, Sent(GEventCode.LEVEL_DATA).Last());
        Assert.Null(Host.Find("Loader"));
        Host.Wait(2.2f);
        Assert.Equal("0", Host.Text("PvPHUD/YourScore"));

        Peer(GEventCode.END_GAME, "00:02");
        Host.Wait(1f);
        Host.Click("PvPEndGamePopup", "OnReplayClick");
        // With no answer after 10.1 s, the refusal is shown, and OK leads Home, out of the room.
        Host.Wait(10.1f);
        Assert.Equal("Your opponent did not accept the replay.", Host.Text("InfoPopup/Content"));
        Host.Click("InfoPopup", "OnOkPress");
        Host.Wait(0.3f);
        Assert.Equal("Home", Scene);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void SurvivorWhoDiesDuringTheCountdownGetsOneResult()
    {
        StartMatch(true);
        // The opponent has 500 points and dies. The circle under the player then kills it during
        // the countdown, so the result is a loss, sent and stored once even though the 40 s also
        // outlast the countdown.
        Peer(GEventCode.SCORE_CHANGE, 500);
        Peer(GEventCode.PLAYER_DEATH, "00:01");
        Host.Wait(0.1f);
        EngineLoop.Do(() => TrashMan.spawn("Circle", new Vector3(0, -5, 0)).GetComponent<Circle>().Config(3, 49, Orbit.D, 1, false));
        Host.Wait(40f);
        Assert.True(PopupSystem.Instance.pvpEndgamePopup.youLoseTitle.activeSelf);
        Assert.Single(Sent(GEventCode.END_GAME));
        Assert.Equal(1, PlayerPrefs.GetInt("PvPLose"));
    }

    [Fact]
    public void EndPopupCountsATieAsAWinAndKeepsWinPercentAndExp()
    {
        StartMatch(true, win: 2, lose: 2);
        // Equal scores count as a win: wins go from 2 to 3 and losses stay at 2, so the percentage
        // is 3 of 5, 60. ExP is 3 both locally and in the player's Photon properties.
        Peer(GEventCode.SCORE_CHANGE, PopupSystem.Instance.Score);
        Peer(GEventCode.END_GAME, "00:02");
        Host.Wait(1f);
        Assert.True(PopupSystem.Instance.pvpEndgamePopup.youWinTitle.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("PvPWin"));
        Assert.Equal(2, PlayerPrefs.GetInt("PvPLose"));
        Assert.Equal(60, PopupSystem.Instance.WinPercentage);
        Assert.Equal(3, PopupSystem.Instance.ExP);
        Assert.Equal(3, PhotonNetwork.player.customProperties["exp"]);
    }

    [Fact]
    public void EmptyLevelStringKeepsTheLevelAsItIs()
    {
        // An empty string returns the same object untouched, so times stays null.
        var level = new LevelData();
        Assert.Same(level, LevelGenerator.ParseData(string.Empty, level));
        Assert.Null(level.times);
    }
}
