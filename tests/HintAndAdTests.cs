/*
 * Checks hint spending and the video dialog that offers a hint when none are left. Also covers the
 * free hint that comes after a day, interstitials, the video dialog on restarts, the remove-ads
 * pref and the rate dialog. Prefs are set before the first Run, because that command runs the
 * game's first frame. Host.Start(null) between phases starts the game afresh.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Hints, the free hint's timer, ads and the rate dialog.</summary>
public class HintAndAdTests : GameTest
{
    static Text WatchLabel => UIManager.Instance.watchButton.GetComponentInChildren<Text>();

    [Fact]
    public void TheFirstLevelHasNoHint()
    {
        PlayLevel();
        Run("tap Hint");
        Assert.False(Level.hintOpened);
        // Level index 0 has no hint, so the count, read with a default of 3, is left at 3.
        Assert.Equal(3, Pref(Keys.myHintsCount, 3));
    }

    [Fact]
    public void WithNoHintsLeftTheVideoDialogOpensAndWaitsForAVideo()
    {
        PlayerPrefs.SetInt(Keys.currLevel, 1);
        PlayerPrefs.SetInt(Keys.myHintsCount, 0);
        AdManager.Instance.videoReady = false;
        PlayLevel();
        Run("tap Hint");
        Assert.True(Ui.watchDialog.activeSelf && !drawer.Instance.canDraw);
        Assert.False(Level.hintOpened);
        Assert.Equal("loading", WatchLabel.text);
        Assert.False(UIManager.Instance.watchButton.interactable);
        // With no video, the label still reads loading after 2.1 seconds; once videoReady is true,
        // the next 2 seconds switch it to watch.
        Run("wait 2.1");
        Assert.Equal("loading", WatchLabel.text);
        AdManager.Instance.videoReady = true;
        Run("wait 2");
        Assert.Equal("watch", WatchLabel.text);
        // Watching opens the hint without spending one, so the count stays 0, and drawing resumes.
        Run("tap Watch");
        Assert.True(Level.hintOpened && Level.hints[0].activeSelf);
        Assert.Equal(0, Pref(Keys.myHintsCount));
        Assert.False(Ui.watchDialog.activeSelf);
        Assert.True(drawer.Instance.canDraw);
    }

    [Fact]
    public void NoThanksClosesTheVideoDialog()
    {
        PlayerPrefs.SetInt(Keys.currLevel, 1);
        PlayerPrefs.SetInt(Keys.myHintsCount, 0);
        PlayLevel();
        Run("tap Hint", "tap NoThanks");
        Assert.False(Ui.watchDialog.activeSelf || Level.hintOpened);
        Assert.True(drawer.Instance.canDraw);
    }

    [Fact]
    public void AnOpenHintStaysOpenOnRestart()
    {
        PlayerPrefs.SetInt(Keys.currLevel, 1);
        PlayLevel();
        Run("tap Hint");
        // After the restart the hint is open again, parented to the rebuilt level object.
        Level.restartLevel();
        Run("wait 0.1");
        Assert.True(Level.hintOpened);
        Assert.True(Level.hints[0].activeSelf);
        Assert.Same(Level.currLevelObject.transform, Level.hints[0].transform.parent);
    }

    [Fact]
    public void AFreeHintComesOnlyAfterMoreThanADay()
    {
        int now = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerHour);
        string saved = Keys.saved_time + Keys.idTimeOfNewHint;
        // With no saved time, the first frame stores the current hour and shows no free hint.
        Run("wait 0.1");
        Assert.Equal(now, Pref(saved));
        Assert.False(Ui.newHintWindow.activeSelf);
        Host.Start(null);
        // Exactly 24 hours ago is not enough. At 25 hours the count goes from 2 to 3 and the saved
        // time is reset to now.
        PlayerPrefs.SetInt(saved, now - 24);
        Run("wait 0.1");
        Assert.False(Ui.newHintWindow.activeSelf);
        Host.Start(null);
        PlayerPrefs.SetInt(saved, now - 25);
        PlayerPrefs.SetInt(Keys.myHintsCount, 2);
        Run("wait 0.1");
        Assert.True(Ui.newHintWindow.activeSelf);
        Assert.Equal(3, Pref(Keys.myHintsCount));
        Assert.Equal("3", Named("HintCount").GetComponent<Text>().text);
        Assert.Equal(now, Pref(saved));
        Host.Start(null);
        // After a fresh start the label reads 4, which is one more than the count of 3 read on
        // level one with no count saved.
        PlayerPrefs.SetInt(saved, now - 25);
        Run("wait 0.1");
        Assert.Equal("4", Named("HintCount").GetComponent<Text>().text);
    }

    [Fact]
    public void EveryThirdAdCallShowsAnInterstitial()
    {
        Run("wait 2", "tap Play");
        Assert.Equal(0, Logged("ads: interstitial"));
        // Play alone logs no interstitial; after Home and opening a level group, one has been
        // logged.
        Run("tap Home", "wait 3", "tap Levels", "tap group1");
        Assert.Equal(1, Logged("ads: interstitial"));
    }

    [Fact]
    public void EveryThirdRestartOpensTheVideoDialog()
    {
        // PlayLevel counts one play, and three restarts bring the count to 4; only the third
        // restart opens the video dialog.
        PlayLevel();
        Level.restartLevel();
        Level.restartLevel();
        Assert.False(Ui.watchDialog.activeSelf);
        Level.restartLevel();
        Assert.True(Ui.watchDialog.activeSelf);
        Assert.Equal(4, Pref(Keys.level_playes_count + 0));
    }

    [Fact]
    public void RemovedAdsShowNoAdsNorTheVideoDialog()
    {
        // With the remove-ads pref set, neither three restarts nor a Hint tap with no hints left
        // opens the dialog or logs any ad.
        PlayerPrefs.SetInt(UiReferences.KEY_REMOVE_ADS, 1);
        PlayerPrefs.SetInt(Keys.currLevel, 1);
        PlayerPrefs.SetInt(Keys.myHintsCount, 0);
        PlayLevel();
        for (int i = 0; i < 3; i++) Level.restartLevel();
        Run("tap Hint");
        Assert.False(Ui.watchDialog.activeSelf);
        Assert.Equal(0, Logged("ads: "));
    }

    [Fact]
    public void TheRateDialogComesOnTheThirdWinUnlessRated()
    {
        PlayLevel();
        // Space forces a win, and the win screen is up 2.2 seconds later; the rate dialog waits
        // for the third such win.
        Run("key space", "wait 2.2");
        Assert.True(Ui.WinUI.activeSelf);
        Run("key space", "wait 2.2");
        Assert.False(Ui.rateDialog.activeSelf);
        Run("key space", "wait 2.2");
        Assert.True(Ui.rateDialog.activeSelf);
        Run("tap RateNow");
        Assert.False(Ui.rateDialog.activeSelf);
        Host.Start(null);
        PlayLevel();
        // Tapping Rate in the menu after a fresh start also keeps the dialog away through three
        // more wins.
        Run("tap Home", "wait 3", "tap Rate", "tap Play", "wait 1.5");
        for (int i = 0; i < 3; i++) Run("key space", "wait 2.2");
        Assert.False(Ui.rateDialog.activeSelf);
    }
}
