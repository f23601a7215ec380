using UnityEngine;
using Xunit;

public class SingleGameTests
{
    [Fact]
    public void StartCountsDownWithTimeFrozenThenPlays()
    {
        Host.Start("Game");
        var countdown = Program.Find("[PopupSystem]/Countdown").GetComponent<UILabel>();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("3", countdown.text);
        Host.Wait(0.55f);
        Assert.Equal("2", countdown.text);
        Host.Wait(1f);
        Assert.Equal("Ready!", countdown.text);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Host.Wait(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(countdown.gameObject.activeSelf);
        Assert.NotNull(SoundManager.Instance.CurrentMusic);
        Host.Wait(3f);
        Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());
        Assert.NotEmpty(Object.FindObjectsOfType<Circle>());
        Assert.Equal("00:03", Host.Text("HUD/Clock"));
        Assert.Empty(EngineLoop.Errors);
    }
}
