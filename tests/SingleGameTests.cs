/*
 * Tests single-player endless play. Each test opens Game through Host, mostly with StartSingleGame
 * to skip the start countdown, and often stops CircleSpawner so that only the circles it drops are
 * on screen. It then applies bonuses, drags, clicks popups and runs simulated time, checking HUD
 * labels, Time.timeScale, playing sounds and player state. Several tests end by asserting that
 * EngineLoop.Errors is empty, so an error logged anywhere in the run fails them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SingleGameTests
{
    [Fact]
    public void StartCountsDownWithTimeFrozenThenPlays()
    {
        // Host.Start runs only two frames, so the countdown has just begun: time is frozen and the
        // label reads "3".
        Host.Start("Game");
        var countdown = Program.Find("[PopupSystem]/Countdown").GetComponent<UILabel>();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("3", countdown.text);
        // The label moves on while timeScale is 0, so the countdown does not depend on scaled
        // time.
        Host.Wait(0.55f);
        Assert.Equal("2", countdown.text);
        Host.Wait(1f);
        Assert.Equal("Ready!", countdown.text);
        // No bullets are fired while "Ready!" is shown.
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Host.Wait(0.5f);
        // After about 2.05 s in all, time runs, the label hides and a music clip plays. Three
        // seconds later, bullets and circles exist and the clock reads "00:03".
        Assert.Equal(1f, Time.timeScale);
        Assert.False(countdown.gameObject.activeSelf);
        Assert.Contains(Program.Sounds(), clip => clip.StartsWith("music_"));
        Host.Wait(3f);
        Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());
        Assert.NotEmpty(Object.FindObjectsOfType<Circle>());
        Assert.Equal("00:03", Host.Text("HUD/Clock"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void FirstRunWaitsForTheFirstDrag()
    {
        // firstRun leaves the tutorial flag unset, so the game shows the drag hand and stays
        // frozen until the first drag, which hides the hand, restores time and starts music.
        Host.Start("Game", firstRun: true);
        Host.Wait(3f);
        Assert.NotNull(Host.Find("DragHand"));
        Assert.Equal(0f, Time.timeScale);
        Program.Drag(100);
        Assert.Null(Host.Find("DragHand"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(Program.Sounds(), clip => clip.StartsWith("music_"));
    }

    [Fact]
    public void PlayerFollowsDragOrTouchAndStaysOnScreen()
    {
        Host.StartSingleGame();
        Transform player = Player.Instance.transform;
        // A small drag leaves the camera at x 0, while a larger one moves the player past x 1.
        Program.Drag(50);
        Host.Wait(0.5f);
        Assert.Equal(0f, Camera.main.transform.position.x, 2);
        Program.Drag(108);
        Assert.True(player.position.x > 1f);
        // A huge drag clamps the player at the camera's x plus 4.9; with the camera at 0, that is
        // 4.9.
        Program.Drag(5000);
        float edge = Camera.main.transform.position.x + 5.4f - 0.5f;
        Assert.Equal(edge, player.position.x, 2);

        // With touch control, a touch at 540 puts the player at the camera's x, to one decimal.
        PopupSystem.Instance.useTouchControl = true;
        Program.Touch(540);
        Assert.Equal(Camera.main.transform.position.x, player.position.x, 1);
    }

    [Fact]
    public void BulletsWearACircleDownUntilItExplodesAndScores()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        var background = Object.FindObjectOfType<Background>().GetComponent<tk2dSprite>();
        Color before = background.color;
        // X3Point makes the single kill worth 3 on the HUD.
        EngineLoop.Do(() => Player.Instance.ApplyBonus(BonusType.X3Point));
        // Speed 0 keeps the circle at (0, 2) under fire.
        Circle circle = Host.DropCircle(0, 2, 0, 20);
        float initHP = circle.hp;
        Host.Wait(2f);
        // After 2 s, hp has fallen by at least one and is still at least 2; the label shows hp
        // rounded up, so 3.2 shows "4".
        Assert.InRange(circle.hp, 2, initHP - 1);
        Assert.Equal(string.Format("{0}", Mathf.CeilToInt(circle.hp)), circle.heathTextMesh.text);
        // Ten more seconds destroy it, scoring 3 and changing the background colour.
        Host.Wait(10f);
        Assert.False(circle.gameObject.activeSelf);
        Assert.Equal("3", Host.Text("HUD/Score"));
        Assert.NotEqual(before, background.color);
    }

    [Fact]
    public void WeaponBonusLevelsUpAndSpecialBonusIsReplaced()
    {
        Host.StartSingleGame();
        Player player = Player.Instance;
        float startRadius = player.GetComponent<CircleCollider2D>().radius;
        // The weapon bonus raises the bullet index to 2, the player's label to "4" and the HUD
        // power to "X2".
        Program.Drop(BonusType.Weapon);
        Host.Wait(0.5f);
        Assert.Equal(2, player.currentBulletIndex);
        Assert.Equal("4", player.heathTextMesh.text);
        Assert.Equal("X2", Host.Text("HUD/Power"));

        // Shield shows the protect ring, and after a second its cooldown text ends with "%".
        Program.Drop(BonusType.Shield);
        Host.Wait(0.5f);
        Assert.Equal(BonusType.Shield, player.bonusType);
        Assert.True(player.protectRing.activeSelf);
        Host.Wait(1f);
        Assert.EndsWith("%", player.coolDown.GetComponent<tk2dTextMesh>().text);

        // Saw replaces the shield and plays the saw sound. LaserBulletX10 then replaces the saw:
        // the saw is hidden, its sound stops and the collider radius is back to its start.
        Program.Drop(BonusType.Saw);
        Host.Wait(0.5f);
        Assert.False(player.protectRing.activeSelf);
        Assert.Contains("saw", Program.Sounds());
        Program.Drop(BonusType.LaserBulletX10);
        Host.Wait(0.5f);
        Assert.Equal(BonusType.LaserBulletX10, player.bonusType);
        Assert.False(player.saw.activeSelf);
        Assert.False(player.IsSawing);
        Assert.DoesNotContain("saw", Program.Sounds());
        Assert.Equal(startRadius, player.GetComponent<CircleCollider2D>().radius);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void EverySpecialBonusEquipsAndEndsOnItsOwn()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        Player player = Player.Instance;
        // hp 50 keeps the player alive through every bonus. Each round drops a fresh circle from
        // the top, skips None and Weapon, and requires the bonus to be active after 0.2 s and gone
        // within 20 s; the message names the type that did not end.
        player.hp = 50;
        foreach (BonusType type in System.Enum.GetValues(typeof(BonusType)))
        {
            if (type == BonusType.None || type == BonusType.Weapon) continue;
            Host.DropCircle(0, 9, 1, 49);
            EngineLoop.Do(() => player.ApplyBonus(type));
            Host.Wait(0.2f);
            Assert.Equal(type, player.bonusType);
            Host.Wait(20f);
            Assert.True(player.bonusType == BonusType.None, type + " did not end");
        }
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void CircleTouchingThePlayerTakesItsHitPointsWithABlink()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        Player player = Player.Instance;
        // With firing stopped, the circle reaches the player at full hp, and the player loses
        // exactly that; a circle with hp 3 takes 20 to 17.
        player.randomRayWeapon.StopFire();
        player.hp = 20;
        Circle circle = Host.DropCircle(player.transform.position.x, player.transform.position.y + 1.2f, 2, 3);
        float damage = circle.hp;
        Host.Wait(0.8f);
        Assert.Equal(20 - damage, player.hp);
        // Contact starts a protected blink that is over within 2 s, with the renderer left on.
        Assert.True(player.IsProtected);
        Host.Wait(1.2f);
        Assert.False(player.IsProtected);
        Assert.True(player.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void SaveMeWatchesTheAdAndRelivesOnce()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        Transform player = Player.Instance.transform;
        // A type 49 circle from below kills the player within 1 s; the save popup then opens with
        // time frozen.
        Host.DropCircle(0, -5, 3, 49);
        Host.Wait(1f);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(Host.Find("SavePopup").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Host.Start sets the ad result to Finished, so Save Me revives the player at once, and
        // time resumes within 2.5 s.
        Host.Click("SavePopup", "OnSaveMeClick");
        Host.Wait(0.1f);
        Assert.True(player.gameObject.activeSelf);
        Assert.True(GameManager.Instance.IsPlayerSaved);
        Host.Wait(2.5f);
        Assert.Equal(1f, Time.timeScale);
        Host.Wait(3.5f);

        // A second death skips the save popup and goes straight to the end popup, so the player is
        // revived only once.
        Host.DropCircle(0, -4, 3, 49);
        Host.Wait(3.5f);
        Assert.Null(Host.Find("SavePopup"));
        Assert.True(Host.Find("EndlessEndGamePopup").activeSelf);
    }

    [Fact]
    public void ClosedSaveMeEndsTheGameKeepingTheBestScore()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        EngineLoop.Do(() => GameManager.Instance.AddScore(7));
        Host.DropCircle(0, -5, 3, 49);
        // Left alone for 7 s, the save popup gives way to the end popup. On a first game, the
        // score is also the best score and is stored in BestScore.
        Host.Wait(7f);
        string score = PopupSystem.Instance.Score.ToString();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(score, Host.Text("EndlessEndGamePopup/Score"));
        Assert.Equal(score, Host.Text("EndlessEndGamePopup/BestScore"));
        Assert.Matches(@"^00:0\d$", Host.Text("EndlessEndGamePopup/Time"));
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore").ToString());

        // Replay reloads Game at once with the player's hp at 1.
        Host.Click("EndlessEndGamePopup", "OnReplayClick");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Player.Instance.hp);
        Host.Wait(2.2f);
        Host.Wait(1f);
        Host.DropCircle(0, -5, 3, 49);
        Host.Wait(1f);
        // Closing Save Me ends the game at once; the new score differs, while the best keeps the
        // first game's score.
        Host.Click("SavePopup", "OnCloseClick");
        Assert.NotEqual(score, Host.Text("EndlessEndGamePopup/Score"));
        Assert.Equal(score, Host.Text("EndlessEndGamePopup/BestScore"));
        Host.Click("EndlessEndGamePopup", "OnHomeClick");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseFreezesAndMutesThenResumesWithTheCountdown()
    {
        Host.StartSingleGame();
        Program.Drop(BonusType.RotateBulletX2);
        Host.Wait(0.5f);
        // A second press while paused still leaves one pause popup, with time frozen and all sound
        // muted.
        Host.Click("[PopupSystem]", "OnPausePress");
        Host.Click("[PopupSystem]", "OnPausePress");
        Assert.True(Host.Find("PausePopup").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(SoundManager.IsMuteAll);
        string clock = Host.Text("HUD/Clock");
        Quaternion motor = Player.Instance.rotateWeapon.motor.transform.localRotation;
        // During the pause, neither the clock nor the rotating weapon's motor moves.
        Host.Wait(3f);
        Assert.Equal(clock, Host.Text("HUD/Clock"));
        Assert.Equal(motor, Player.Instance.rotateWeapon.motor.transform.localRotation);

        // Resume unmutes and restarts the countdown at "3"; time runs again by 2.1 s.
        Host.Click("PausePopup", "OnResumePress");
        Assert.False(SoundManager.IsMuteAll);
        Assert.Equal("3", Host.Text("[PopupSystem]/Countdown"));
        Host.Wait(2.1f);
        Assert.Equal(1f, Time.timeScale);

        EngineLoop.Do(() => GameManager.Instance.AddScore(5));
        Host.Click("[PopupSystem]", "OnPausePress");
        // Replay from pause reloads Game with score 0 and a new countdown.
        Host.Click("PausePopup", "OnReplayPress");
        Host.Wait(0.1f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("0", Host.Text("HUD/Score"));
        Assert.Equal("3", Host.Text("[PopupSystem]/Countdown"));

        Host.Click("[PopupSystem]", "OnPausePress");
        // Going Home from pause restores time scale 1 and unmutes.
        Host.Click("PausePopup", "OnHomePress");
        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(SoundManager.IsMuteAll);
    }

    [Fact]
    public void WorldScrollsAndEffectsRunOut()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        Player.Instance.hp = 50;
        Background first = Host.Find("Background0").GetComponent<Background>();
        Background second = Host.Find("Background1").GetComponent<Background>();
        Assert.True(first.YPos < second.YPos);
        // After 25 s, the first background has moved above the second by exactly BG_HIGH, to one
        // decimal.
        Host.Wait(25f);
        Assert.Equal(second.YPos + ScreenMovement.BG_HIGH, first.YPos, 1);

        // Types 0 and the last CIRCLE_HP index get different colours, and every channel of the
        // low, middle and top types stays within 0 to 1.
        Color weak = Host.DropCircle(-4, 9, 0, 0).GetComponent<tk2dSprite>().color;
        Color strong = Host.DropCircle(4, 9, 0, LevelGenerator.CIRCLE_HP.Length - 1).GetComponent<tk2dSprite>().color;
        Color middle = Host.DropCircle(0, 9, 0, 23).GetComponent<tk2dSprite>().color;
        Assert.NotEqual(weak, strong);
        Assert.All(new[] { weak.r, weak.g, weak.b, strong.r, strong.g, strong.b, middle.r, middle.g, middle.b }, channel => Assert.InRange(channel, 0f, 1f));

        Transform cam = Camera.main.transform;
        // A long shake moves the camera, and while time is frozen it stays still. A 0.1 s shake
        // started afterwards has the camera back at zero 0.2 s later.
        EngineLoop.Do(() => CameraShake.Instance.Vibrate(1000, 0.3f));
        Host.Wait(0.2f);
        Assert.NotEqual(Vector3.zero, cam.localPosition);
        Time.timeScale = 0;
        Vector3 frozen = cam.localPosition;
        Host.Wait(0.2f);
        Assert.Equal(frozen, cam.localPosition);
        Time.timeScale = 1;
        EngineLoop.Do(() => CameraShake.Instance.Vibrate(0.1f, 0.3f));
        Host.Wait(0.2f);
        Assert.Equal(Vector3.zero, cam.localPosition);

        // A drag of 300 brings the camera's parent to x 0.5 within 2 s.
        Program.Drag(300);
        Host.Wait(2f);
        Assert.Equal(0.5f, cam.parent.position.x, 2);

        // Blink hides the object at once, shows it again by 0.35 s and leaves it shown after the 1
        // s blink ends.
        EngineLoop.Do(() => Blinker.Blink(Player.Instance.saw, 1f, 0.3f));
        Assert.False(Player.Instance.saw.activeSelf);
        Host.Wait(0.35f);
        Assert.True(Player.Instance.saw.activeSelf);
        Host.Wait(1.5f);
        Assert.True(Player.Instance.saw.activeSelf);

        GameObject effect = null;
        // The explosion effect still exists at 1.9 s and is destroyed by 2.1 s; Unity's == reports
        // destroyed objects as null.
        EngineLoop.Do(() => effect = TrashMan.spawn("PlayerParticleExplosion", Vector3.zero));
        Host.Wait(1.9f);
        Assert.True(effect != null);
        Host.Wait(0.2f);
        Assert.True(effect == null);
    }
}
