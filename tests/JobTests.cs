using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job of shared/JOBS.md (job 15 is in AssertionTests).</summary>
public class JobTests : GameTest
{
    /// <summary>Starts afresh with the prefs in a file, so that Host.Start(file) again is a new start of the program.</summary>
    static string StartWithPrefsFile(string name)
    {
        // Deleting the file first makes every run begin with no saved prefs; File.Delete does not
        // throw when the file is absent.
        var file = Path.Combine(Path.GetTempPath(), name + ".prefs");
        File.Delete(file);
        Host.Start(file);
        return file;
    }

    [Fact]
    public void LaunchShowsTheMenuWithLevelsMusicAndBanner()
    {
        // The menu is still hidden at 1.5 seconds and is shown by 1.7.
        Run("wait 1.5");
        Assert.False(Ui.StartUI.activeSelf);
        Run("wait 0.2");
        Assert.True(Ui.StartUI.activeSelf);
        // There are 12 level items and 2 group collectors, and calling reShowLevels again must
        // leave both counts unchanged.
        Assert.Equal(12, UIManager.Instance.allItems.Count);
        Assert.Equal(2, UIManager.Instance.allCollectors.Count);
        UIManager.Instance.reShowLevels();
        Assert.Equal(12, UIManager.Instance.allItems.Count);
        Assert.Equal(2, UIManager.Instance.allCollectors.Count);
        Assert.True(audioManager.Instance.background.isPlaying && audioManager.Instance.keyboard.isPlaying);
        Assert.Equal(1, Logged("ads: banner"));
        Assert.Equal(1, Logged("analytics: initialized"));
        Run("tap SkipIntro");
        Assert.True(Object.FindObjectOfType<cupAnimManager>().full.activeSelf);
        Assert.True(audioManager.Instance.clickSound.isPlaying);
    }

    [Fact]
    public void PlayLoadsTheReachedLevelAndMovesTheCameraIn()
    {
        PlayerPrefs.SetInt(Keys.currLevel, 1);
        // Tapping Skip 0.06 seconds into the move hides its button, but drawing only becomes
        // possible about a second later.
        Run("wait 2", "tap Play", "wait 0.06", "tap Skip");
        Assert.False(Ui.skipAnimationButton.activeSelf);
        Assert.False(drawer.Instance.canDraw);
        Run("wait 1.1");
        Assert.True(drawer.Instance.canDraw);
        Assert.Same(Resources.Load("LEVELS/1"), Level.currentLevel);
        Assert.NotNull(Level.currLevelObject);
        Assert.Equal(" << Level 2", Ui.skipText.text);
        Assert.True(audioManager.Instance.background.volume < 0.5f);
    }

    [Fact]
    public void ADragDrawsALineThatStartsTheMachine()
    {
        PlayLevel();
        DrawLine();
        var line = Lines.Single();
        Assert.Same(Level.currLevelObject.transform, line.transform.parent);
        Assert.NotNull(line.GetComponent<Rigidbody2D>());
        Assert.All(line.GetComponentsInChildren<BoxCollider2D>(), c => Assert.Equal("fixedTag", c.gameObject.tag));
        // The slider starts at 10 and loses the line's length of about 2, which leaves 8.
        Assert.Equal(8, Ui.lengthSlider.value, 2);
        Assert.True(Object.FindObjectOfType<coffeeGenerator>().started);
        Assert.Null(Object.FindObjectOfType<tutorial>());
        int firstDrawEnds = 0;
        // The handler is added after the first stroke, and the second line does not raise it.
        drawer.Instance.firstDrawEnd += () => firstDrawEnds++;
        Run("draw 348,800 540,800");
        Assert.Equal(2, Lines.Length);
        Assert.Equal(0, firstDrawEnds);
    }

    [Fact]
    public void PouredDropsFillTheCupAndWin()
    {
        PlayLevel();
        DrawLine();
        // Half of the 76 drops reads 50%, shown on the perText sorting layer; the level is won
        // only when all 76 are in.
        Run("pour 38");
        var cup = Object.FindObjectOfType<cupController>();
        Assert.Equal("50%", cup.myStatusShower.text);
        Assert.Equal("perText", cup.myStatusShower.GetComponent<Renderer>().sortingLayerName);
        Assert.False(Level.wined);
        Run("pour 38");
        Assert.Equal("100%", cup.myStatusShower.text);
        Assert.True(cup.finished && Level.wined);
        Run("wait 1.1");
        Assert.Single(Clones("smileGood"));
        Assert.Single(Clones("smoke"));
    }

    [Fact]
    public void AWinSavesProgressAndShowsTheWinScreen()
    {
        PlayLevel();
        WinLevel();
        // The short line earns 3 stars and stores 80 as the per cent for level index 0. currLevel
        // moves to 1 and the second level item unlocks.
        Assert.Equal(3, Pref(Keys.level_stat + 0));
        Assert.Equal(80, PlayerPrefs.GetFloat(Keys.level_persent + 0));
        Assert.Equal(1, Pref(Keys.currLevel));
        Assert.False(UIManager.Instance.allItems[1].locked);
        Assert.True(Ui.WinUI.activeSelf);
        Assert.Equal("2", Ui.nextButtonText.text);
        Assert.NotEmpty(Clones("salyut"));
        Assert.Contains(Object.FindObjectsOfType<SkeletonAnimation>(), s => s.name == "cool(Clone)" || s.name == "great(Clone)");
    }

    [Fact]
    public void TheWinScreenReplaysOrPlaysTheNextLevel()
    {
        PlayLevel();
        WinLevel();
        // Replay reloads level index 0 and clears the win state; winning again and tapping Next
        // loads index 1, ready for drawing.
        Run("tap Replay", "wait 1.2");
        Assert.Equal(0, Level.currLevelInt);
        Assert.False(Ui.WinUI.activeSelf || anManager.Instance.wining);
        WinLevel();
        Run("tap Next", "wait 1.2");
        Assert.Equal(1, Level.currLevelInt);
        Assert.True(drawer.Instance.canDraw);
    }

    [Fact]
    public void SpilledCoffeeRestartsTheLevel()
    {
        PlayLevel();
        DrawLine();
        // Spilling 30 drops restarts the level. The lines are cleared, the play count for index 0
        // reaches 2, the generator stops and the slider is back at 10. A new line starts the
        // generator again.
        Run("spill 30", "wait 9");
        Assert.Empty(Lines);
        Assert.Equal(2, Pref(Keys.level_playes_count + 0));
        Assert.False(Object.FindObjectOfType<coffeeGenerator>().started);
        Assert.Equal(10, Ui.lengthSlider.value);
        DrawLine();
        Assert.True(Object.FindObjectOfType<coffeeGenerator>().started);
    }

    [Fact]
    public void TheLevelWindowOpensGroupsAndPlaysALevel()
    {
        // Opening group 1 shows its level items in place of the collectors; Back returns first to
        // the groups, then to the menu.
        Run("wait 2", "tap Levels", "tap group1");
        Assert.True(UIManager.Instance.allItems[0].gameObject.activeSelf);
        Assert.False(UIManager.Instance.allCollectors[0].gameObject.activeSelf);
        Run("tap Back");
        Assert.True(UIManager.Instance.allCollectors[0].gameObject.activeSelf && Ui.levelsWindow.activeSelf);
        Run("tap Back");
        Assert.True(Ui.StartUI.activeSelf && !Ui.levelsWindow.activeSelf);
        // Level items are numbered from one, so item 1 loads LEVELS/0.
        Run("tap Levels", "tap group1", "tap 1", "wait 1.2");
        Assert.Same(Resources.Load("LEVELS/0"), Level.currentLevel);
        Assert.False(Ui.levelsWindow.activeSelf || Ui.StartUI.activeSelf);
        Assert.True(drawer.Instance.canDraw);
    }

    [Fact]
    public void TheLevelListKeepsItsScrollAndShowsTheMinima()
    {
        // The list scrolled to 300 is kept in the prefs file and restored on the relaunch; with
        // nothing won, every item's min object is active.
        var file = StartWithPrefsFile("scroll-test");
        Run("wait 2", "tap Levels");
        Assert.All(UIManager.Instance.allItems, i => Assert.True(i.min.activeSelf));
        Run("scroll 300", "tap Back");
        Host.Start(file);
        Run("wait 2", "tap Levels");
        // The file is deleted before the assert, so a failure leaves no file behind.
        File.Delete(file);
        Assert.Equal(300, UIManager.Instance.levelsTable.localPosition.y);
    }

    [Fact]
    public void AHintIsSpentAndAStrokeOverItSwapsInTheSolution()
    {
        PlayerPrefs.SetInt(Keys.currLevel, 1);
        PlayLevel();
        // Tapping Hint spends one of the default 3 hints and updates the HintCount label.
        Run("tap Hint");
        Assert.Equal(2, Pref(Keys.myHintsCount));
        Assert.Equal("2", Named("HintCount").GetComponent<UnityEngine.UI.Text>().text);
        // A half stroke leaves the hint up and keeps its line. After a restart, the full DrawLine
        // shows the level's first child, hides the hint and keeps no line.
        Run("draw 348,710 540,710");
        Assert.True(Level.hints.Single().activeSelf);
        Assert.Single(Lines);
        Level.restartLevel();
        var hint = Level.hints.Single();
        Assert.True(hint.activeSelf);
        DrawLine();
        Assert.True(Level.currLevelObject.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(hint.activeSelf);
        Assert.Empty(Lines);
    }

    [Fact]
    public void HomeStopsTheLevelAndReturnsToTheMenu()
    {
        PlayLevel();
        DrawLine();
        Run("wait 0.5");
        // The drop is taken before Home to check that Home strips its body; the coffee count then
        // holds for 3 seconds, so nothing new spawns.
        var drop = FreeDrop;
        Run("tap Home");
        Assert.False(drawer.Instance.canDraw);
        Assert.Empty(Object.FindObjectsOfType<coffeeGenerator>());
        Assert.Null(drop.GetComponent<Rigidbody2D>());
        var drops = GameObject.FindGameObjectsWithTag("coffee").Length;
        Run("wait 3");
        Assert.Equal(drops, GameObject.FindGameObjectsWithTag("coffee").Length);
        Assert.True(Ui.StartUI.activeSelf && Ui.menuDetials.activeSelf);
        Assert.True(audioManager.Instance.background.volume > 0.9f);
    }

    [Fact]
    public void SoundSettingsAreRememberedAcrossStarts()
    {
        var file = StartWithPrefsFile("settings-test");
        // Music and sound turned off are saved to the file. After the relaunch, no music plays,
        // tapping Share plays no click, and both On buttons stay hidden.
        Run("wait 2", "tap MusicOn", "tap SoundOn");
        Assert.False(audioManager.Instance.background.isPlaying);
        Host.Start(file);
        Run("wait 2", "tap Share");
        File.Delete(file);
        Assert.False(audioManager.Instance.background.isPlaying || audioManager.Instance.keyboard.isPlaying);
        Assert.False(audioManager.Instance.clickSound.isPlaying);
        Assert.False(Named("MusicOn").activeSelf || Named("SoundOn").activeSelf);
        // MusicOff starts the music again, shows MusicOn and saves music as 0.
        Run("tap MusicOff");
        Assert.True(audioManager.Instance.background.isPlaying && Named("MusicOn").activeSelf);
        Assert.Equal(0, Pref(Keys.music));
    }

    [Fact]
    public void RateShareMoreGamesAndLinksGoOut()
    {
        // Rate sets the skip pref, and each of the four taps logs exactly one outgoing line.
        Run("wait 2", "tap Rate", "tap Share", "tap MoreGames", "tap Privacy");
        Assert.Equal(1, Pref(UiReferences.KEY_RATE_SKIP));
        Assert.Equal(1, Logged("open url: https://play.google.com/store/apps/details"));
        Assert.Equal(1, Logged("share: Check out"));
        Assert.Equal(1, Logged("open url: https://play.google.com/store/apps/dev"));
        Assert.Equal(1, Logged("open url: https://example.com/privacy"));
    }

    [Fact]
    public void AFanPushesAndAJumperThrowsTaggedDrops()
    {
        // Level index 8 holds both a fan and a jumper.
        PlayerPrefs.SetInt(Keys.currLevel, 8);
        PlayLevel();
        DrawLine();
        Run("wait 0.1");
        var drop = FreeDrop.GetComponent<Rigidbody2D>();
        Run("send fan OnTriggerEnter2D drop");
        // The fan sets the x velocity to 2, and the jumper lowers y by 3, from -0.5 to -3.5.
        Assert.Equal(2, drop.velocity.x, 3);
        drop.velocity = new Vector2(0, -0.5f);
        Run("send jumper OnCollisionExit2D drop");
        Assert.Equal(-3.5f, drop.velocity.y, 3);
        Assert.NotEmpty(Clones("fanElement"));
        // Retagged as line, the drop is ignored by its own trigger, the fan and the jumper, so its
        // velocity stays at (0, -1).
        drop.gameObject.tag = "line";
        drop.velocity = new Vector2(0, -1);
        drop.gameObject.SendMessage("OnTriggerEnter2D", null);
        Object.FindObjectOfType<fan>().gameObject.SendMessage("OnTriggerEnter2D", drop.GetComponent<Collider2D>());
        Object.FindObjectOfType<jumper>().OnCollisionExit2D(new Collision2D(drop.gameObject));
        Assert.Equal(-1, drop.velocity.y);
        Assert.Equal(0, drop.velocity.x);
    }

    [Fact]
    public void SpaceForcesTheWinScreen()
    {
        PlayLevel();
        // A forced win shows the screen but leaves currLevel at 0.
        Run("key space", "wait 2.2");
        Assert.True(Ui.WinUI.activeSelf);
        Assert.Equal(0, Pref(Keys.currLevel));
    }
}
