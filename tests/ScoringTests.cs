/*
 * Checks scoring: stars lost as the drawn length grows, the length cap, keeping the best result,
 * staying on the last level, and the star totals that unlock level 10 and group 2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stars, results, progress and what unlocks the levels.</summary>
public class ScoringTests : GameTest
{
    [Fact]
    public void StarsAreLostPastTwentyEightFiftyAndNinetyPerCentOfTheLine()
    {
        PlayLevel();
        // Stars are lost past 2.8, 5 and 9 of the 10 units, and the first lost star plays StarOne.
        Level.currLeng = 2.79f;
        Assert.Equal(3, Level.currStarCount);
        Level.currLeng = 2.81f;
        Assert.Equal(2, Level.currStarCount);
        Assert.True(Ui.StarOne.isPlaying && !Ui.StarTwo.isPlaying);
        Level.currLeng = 5.01f;
        Assert.Equal(1, Level.currStarCount);
        Level.currLeng = 9.01f;
        Assert.Equal(0, Level.currStarCount);
        // The slider shows the remaining length: 10 - 9.01 = 0.99.
        Assert.Equal(0.99f, Ui.lengthSlider.value, 3);
    }

    [Fact]
    public void OneLongStrokeLosesAllStarsAndStopsAtTheLengthCap()
    {
        PlayLevel();
        // A stroke out at y 710 and back at 900 is far longer than 10 units, so it stops near the
        // cap as one line with no stars.
        var there = Enumerable.Range(0, 9).Select(i => (100 + 110 * i) + ",710");
        var back = Enumerable.Range(0, 9).Select(i => (980 - 110 * i) + ",900");
        Run("draw " + string.Join(" ", there.Concat(back)));
        Assert.Equal(0, Level.currStarCount);
        Assert.InRange(Level.currLeng, 9.5f, 10);
        Assert.Single(Lines);
    }

    [Fact]
    public void AWinKeepsTheBestStarsAndPerCent()
    {
        PlayLevel();
        WinLevel();
        // A replay that earns 2 stars keeps the saved 3 stars and 80.
        Run("tap Replay", "wait 1.2", "draw 100,710 980,710", "pour 76", "wait 6");
        Assert.Equal(2, Level.currStarCount);
        Assert.Equal(3, Pref(Keys.level_stat + 0));
        Assert.Equal(80, PlayerPrefs.GetFloat(Keys.level_persent + 0));
        Assert.Equal(1, Pref(Keys.currLevel));
    }

    [Fact]
    public void WinningTheLastLevelKeepsProgressOnIt()
    {
        PlayerPrefs.SetInt(Keys.currLevel, 11);
        PlayLevel();
        Run("draw 348,710 732,710", "pour 76 1", "pour 76 2");
        Assert.True(Level.wined);
        Assert.Equal(11, Pref(Keys.currLevel));
    }

    [Fact]
    public void TheTenthLevelWaitsForTwentyFiveStars()
    {
        // With no stars, Play at index 10 opens the level window and loads nothing; nine 3-star
        // levels, 27 stars, let it load.
        PlayerPrefs.SetInt(Keys.currLevel, 10);
        Run("wait 2", "tap Play");
        Assert.True(Ui.levelsWindow.activeSelf);
        Assert.Null(Level.currentLevel);
        Host.Start(null);
        PlayerPrefs.SetInt(Keys.currLevel, 10);
        for (int i = 0; i < 9; i++) PlayerPrefs.SetInt(Keys.level_stat + i, 3);
        Run("wait 2", "tap Play");
        Assert.False(Ui.levelsWindow.activeSelf);
        Assert.Equal(10, Level.currLevelInt);
    }

    [Fact]
    public void AGroupUnlocksAtTwentyFiveStarsAndALevelWhenTheOneBeforeIsWon()
    {
        for (int i = 0; i < 8; i++) PlayerPrefs.SetInt(Keys.level_stat + i, 3);
        Run("wait 2");
        Assert.True(UIManager.Instance.allCollectors[1].locked);
        // Eight 3-star levels give 24 of the 25 stars group 2 needs. Item 8 opens because level
        // index 7 was won.
        Assert.Equal("24 / 25", UIManager.Instance.allCollectors[1].sliderText.text);
        Assert.False(UIManager.Instance.allItems[8].locked);
        Assert.True(UIManager.Instance.allItems[9].locked);
        Run("tap Levels", "tap group1", "tap 10");
        Assert.Null(Level.currentLevel);
        Host.Start(null);
        // Eight 3s and a 1 make 25, which opens group 2.
        for (int i = 0; i < 9; i++) PlayerPrefs.SetInt(Keys.level_stat + i, i == 8 ? 1 : 3);
        Run("wait 2");
        Assert.False(UIManager.Instance.allCollectors[1].locked);
        Run("tap Levels", "tap group2");
        Assert.True(UIManager.Instance.allItems[10].gameObject.activeSelf);
    }
}
