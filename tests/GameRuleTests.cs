/*
 * Drives a running game through Host and EngineLoop to check game rules: a countdown clock under a
 * frozen time scale, what a weapon pickup does to bullet level, power and hp, the damage one shot
 * deals, and the spacing of a ten-bullet spread.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRuleTests
{
    private static string[] SpunTexts() => Object.FindObjectsOfType<SpinNumber>().Select(s => s.GetComponent<tk2dTextMesh>().text).ToArray();

    [Fact]
    public void CountdownCallsBackDownToZeroAndOnlyTheUnscaledOneRunsFrozen()
    {
        Host.Start("Home");
        var unscaled = new List<int>();
        var scaled = new List<int>();
        CountDownNumber clock = null;
        EngineLoop.Do(() =>
        {
            // At time scale zero only the clock made with true ticks: one tick every 0.5 s
            // counting down from 4, so 1.05 s gives 3 and 2.
            Time.timeScale = 0;
            clock = CountDownNumber.CreateClockInstance(true);
            clock.StartCount(0.5f, 4, unscaled.Add);
            CountDownNumber.CreateClockInstance(false).StartCount(0.5f, 4, scaled.Add);
        });
        Host.Wait(1.05f);
        Assert.Equal(new[] { 3, 2 }, unscaled);
        // While paused it still reports IsCounting; once resumed, one more second gives 1 and 0
        // and ends the count.
        clock.PauseCount();
        Host.Wait(1f);
        Assert.True(clock.IsCounting);
        clock.ResumeCount();
        Host.Wait(1f);
        Assert.Equal(new[] { 3, 2, 1, 0 }, unscaled);
        Assert.False(clock.IsCounting);
        Assert.Empty(scaled);
        // Back at scale 1, the scaled clock runs its four ticks in 2 s.
        Time.timeScale = 1;
        Host.Wait(2.05f);
        Assert.Equal(new[] { 3, 2, 1, 0 }, scaled);
        Assert.Equal(4, unscaled.Count);
    }

    [Fact]
    public void WeaponPickupStepsTheLevelCapsItAndLetsPowerTextWin()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        Player player = Player.Instance;
        player.currentBulletIndex = 5;
        Program.Drop(BonusType.Weapon);
        Host.Wait(0.6f);
        Assert.Equal(6, player.currentBulletIndex);
        Assert.Contains("+3HP", SpunTexts());

        player.currentBulletIndex = 19;
        PopupSystem.Instance.myData.power = 4;
        // The waits let earlier spun texts go, so each check sees only the texts of the next drop.
        Host.Wait(3f);
        Program.Drop(BonusType.Weapon);
        Host.Wait(0.6f);
        Assert.Equal(19, player.currentBulletIndex);
        Assert.Equal(new[] { "Power X5!" }, SpunTexts());

        player.hp = Player.MAX_HP - 1;
        Host.Wait(3f);
        Program.Drop(BonusType.Weapon);
        Host.Wait(0.6f);
        Assert.Equal(Player.MAX_HP, player.hp);
        Assert.Empty(SpunTexts());
    }

    [Fact]
    public void DamagePerShotFollowsTheMultiplierAndSlowdownTakesNone()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        Weapon gun = Player.Instance.randomRayWeapon;
        // Firing is stopped so that only the direct OnGetHit calls take hp.
        gun.StopFire();
        Circle circle = Host.DropCircle(0, 5, 0, 49);
        float start = circle.hp;
        circle.OnGetHit(gun);
        float single = start - circle.hp;
        Assert.Equal(WeaponManager.CalculateDamagePerShot(circle.initHP, gun.fireTime, gun.fireRate, gun.maxRays, 1), single, 3);
        gun.SetXDamageRatio(2);
        float before = circle.hp;
        circle.OnGetHit(gun);
        Assert.Equal(2 * single, before - circle.hp, 3);

        // With a 50 slowdown a hit deals no damage and halves the speed: 4 becomes 2.
        gun.SlowdownTargetSpeedBy(50);
        circle.ChangeSpeed(4);
        before = circle.hp;
        circle.OnGetHit(gun);
        Assert.Equal(before, circle.hp);
        Assert.Equal(2f, circle.speed);
    }

    [Fact]
    public void EvenSpreadKeepsOneGapBetweenNeighbours()
    {
        Host.StartSingleGame();
        CircleSpawner.Instance.StopSpawn();
        EngineLoop.Do(() => Player.Instance.ApplyBonus(BonusType.SuperFastBullet180));
        Host.Wait(EngineLoop.FrameTime);
        // Atan2(-x, y) of each bullet's up vector is its heading in degrees from straight up; once
        // sorted, every gap between neighbours must equal the first gap to one decimal.
        float[] angles = Object.FindObjectsOfType<Bullet>().Where(b => b.gameObject.tag == "WeaponDivide")
            .Select(b => Mathf.Atan2(-b.transform.up.x, b.transform.up.y) * Mathf.Rad2Deg).OrderBy(a => a).ToArray();
        Assert.Equal(10, angles.Length);
        Assert.All(angles.Zip(angles.Skip(1), (a, b) => b - a), gap => Assert.Equal(angles[1] - angles[0], gap, 1));
    }
}
