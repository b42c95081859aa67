/*
 * Checks pouring and lost coffee. It covers counting full cups, the spill thresholds that shock
 * and restart, the drop speed cap, restarts when the cup's table falls away, Home during a win and
 * the music fade.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Drops, cups, the coffee count and what restarts a level.</summary>
public class PouringTests : GameTest
{
    [Fact]
    public void ACupIsCountedFullOnceAndTheLevelWinsWhenEveryCupIs()
    {
        // Level index 3 has two cups. Pouring 85 drops into cup 1 shows 100% and counts it once;
        // the win needs cup 2 full too.
        PlayerPrefs.SetInt(Keys.currLevel, 3);
        PlayLevel();
        DrawLine();
        Run("pour 80 1", "pour 5 1");
        var cups = Object.FindObjectsOfType<cupController>();
        Assert.Equal("100%", cups[0].myStatusShower.text);
        Assert.Equal(85, cups[0].inside.Count);
        Assert.Equal(1, Level.readyCups);
        Assert.False(Level.wined);
        Run("pour 76 2");
        Assert.True(Level.wined);
    }

    [Fact]
    public void CoffeeLeftAtNinetyShocksAndAtSeventyFiveRestarts()
    {
        PlayLevel();
        DrawLine();
        // Spilling 10 drops shows the shocked smile, and 25 the bad one; the restart follows about
        // 3.6 seconds later.
        Run("spill 10", "wait 4.5");
        Assert.Single(Clones("smileShocked"));
        Assert.Empty(Clones("smileBad"));
        Run("spill 15", "wait 0.1");
        Assert.Single(Clones("smileBad"));
        Run("wait 3.3");
        Assert.NotEmpty(Lines);
        Run("wait 0.3");
        Assert.Empty(Lines);
        Assert.Equal(2, Pref(Keys.level_playes_count + 0));
    }

    [Fact]
    public void DropsAreCappedAtFiveUnitsASecond()
    {
        PlayLevel();
        DrawLine();
        var fast = FreeDrop.GetComponent<Rigidbody2D>();
        // A velocity of (30, 40) has magnitude 50 and is scaled to 5 with its direction kept, so x
        // becomes 3. A slower (0, -4) is left alone.
        fast.velocity = new Vector2(30, 40);
        Run("wait 0.02");
        Assert.Equal(5, fast.velocity.magnitude, 3);
        Assert.Equal(3, fast.velocity.x, 3);
        fast.velocity = new Vector2(0, -4);
        Run("wait 0.02");
        Assert.Equal(-4, fast.velocity.y, 3);
    }

    [Fact]
    public void ACupsTableLeavingTheScreenRestartsOnceALineIsDrawn()
    {
        PlayLevel();
        // Before any line, the table falling off the screen does not restart the level; after it
        // is moved back and a line is drawn, it does.
        Run("move table 0,-20", "wait 0.5");
        Assert.Equal(1, Pref(Keys.level_playes_count + 0));
        Run("move table 1.2,-3.5");
        DrawLine();
        Run("move table 0,-20", "wait 0.3");
        Assert.Equal(2, Pref(Keys.level_playes_count + 0));
    }

    [Fact]
    public void HomeDoesNothingWhileAWinIsUnderWay()
    {
        PlayLevel();
        // After 76 drops a win is under way, so Home is ignored and the win screen still comes up.
        Run("draw 348,710 732,710", "pour 76", "tap Home", "wait 6");
        Assert.True(Ui.WinUI.activeSelf);
        Assert.False(Ui.StartUI.activeSelf);
    }

    [Fact]
    public void TheMusicFadesDownForPlayAndBackUpForTheMenu()
    {
        PlayLevel();
        Run("wait 2");
        var music = audioManager.Instance.background;
        Assert.InRange(music.volume, 0.29f, 0.3f);
        Run("tap Home", "wait 4");
        Assert.InRange(music.volume, 1, 1.011f);
        Assert.True(audioManager.Instance.keyboard.isPlaying);
    }
}
