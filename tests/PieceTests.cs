/*
 * Plays the level that holds each piece and checks its effect. The pieces are magnets, delayed
 * collision callers, fading walls, trapdoors, switches, boxes that wake with the first line,
 * chimneys and pref-reading labels. Pieces are set off by collision messages, sent through the
 * host or straight to the component.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The level pieces and the small scene components.</summary>
public class PieceTests : GameTest
{
    static void PlayLevelNumber(int number)
    {
        // Level n is index n - 1; giving every level before it 3 stars opens the star-locked ones.
        PlayerPrefs.SetInt(Keys.currLevel, number - 1);
        for (int i = 0; i < number - 1; i++) PlayerPrefs.SetInt(Keys.level_stat + i, 3);
        PlayLevel();
    }

    [Fact]
    public void AMagnetPullsInAndDestroysOnlyItsTag()
    {
        PlayLevelNumber(5);
        DrawLine();
        var other = FreeDrop;
        // An Untagged drop leaves the magnet idle and survives. A tagged drop starts both effects,
        // turns the backdrop red channel to 0.45, is pulled closer within 0.2 seconds and is
        // destroyed by 0.5.
        other.tag = "Untagged";
        var magnet = Object.FindObjectOfType<ItemMagnet>();
        magnet.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other));
        Assert.False(magnet.firstEffect.isPlaying);
        Run("wait 0.1");
        var drop = FreeDrop;
        Run("send magnet OnCollisionEnter2D drop");
        Assert.True(magnet.firstEffect.isPlaying && magnet.effect.isPlaying);
        Assert.Equal(0.45f, magnet.backSp.color.r);
        var start = Vector3.Distance(drop.transform.position, magnet.transform.position);
        Run("wait 0.2");
        Assert.True(Vector3.Distance(drop.transform.position, magnet.transform.position) < start);
        Run("wait 0.3");
        Assert.True(drop == null);
        Assert.NotNull(other.GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void ACollisionCallerActsOnceAfterItsDelay()
    {
        PlayLevelNumber(6);
        DrawLine();
        // Hitting the table does nothing. Two drop hits restart the level once, between 0.4 and
        // 0.6 seconds, and clear the lines.
        Run("send spikes OnCollisionEnter2D table");
        Run("send spikes OnCollisionEnter2D drop", "send spikes OnCollisionEnter2D drop", "wait 0.4");
        Assert.Equal(1, Pref(Keys.level_playes_count + 5));
        Run("wait 0.2");
        Assert.Equal(2, Pref(Keys.level_playes_count + 5));
        Assert.Empty(Lines);
    }

    [Fact]
    public void CallersCanFadeAWallOrTakeACupOut()
    {
        PlayLevelNumber(10);
        DrawLine();
        var ghost = Object.FindObjectOfType<collCaller>().GetComponent<Animation>();
        // A drop hit plays the ghost wall's animation. On level 11 the trapdoor removes the
        // cupController but keeps the cup object.
        Run("send ghostWall OnCollisionEnter2D drop", "wait 0.6");
        Assert.True(ghost.isPlaying);
        Host.Start(null);
        PlayLevelNumber(11);
        DrawLine();
        var cup = Object.FindObjectOfType<cupController>().gameObject;
        Run("send trapdoor OnCollisionEnter2D drop", "wait 0.6");
        Assert.Null(cup.GetComponent<cupController>());
        Assert.True(cup != null);
    }

    [Fact]
    public void ASwitchStopsTheFanAndItsParticles()
    {
        PlayLevelNumber(9);
        DrawLine();
        // The switch removes the fan and all of its particle clones.
        Run("send switch OnCollisionEnter2D drop", "wait 0.6");
        Assert.Null(Object.FindObjectOfType<fan>());
        Assert.Empty(Clones("fanElement"));
    }

    [Fact]
    public void ABoxGetsPhysicsWithTheFirstLine()
    {
        PlayLevelNumber(7);
        var box = Object.FindObjectOfType<onDrawRigid>().GetComponent<Rigidbody2D>();
        Assert.True(box.isKinematic);
        DrawLine();
        Assert.False(box.isKinematic);
        Assert.Equal(2, box.mass);
    }

    [Fact]
    public void AChimneySmokesForFiveSeconds()
    {
        PlayLevelNumber(8);
        var chimney = Object.FindObjectOfType<smokeEffecter>().transform;
        var smoke = chimney.GetChild(0);
        // The smoke child starts 0.9 above the chimney at scale 3, lasts past 3 seconds and is
        // gone by 3.6.
        Assert.Equal(chimney.position.y + 0.9f, smoke.position.y, 3);
        Assert.Equal(3, smoke.localScale.x);
        Run("wait 3");
        Assert.True(smoke != null);
        Run("wait 0.6");
        Assert.Equal(0, chimney.childCount);
    }

    [Fact]
    public void APrefLabelReadsIntThenStringThenFloat()
    {
        Run("wait 0.1");
        var label = Named("Hint").GetComponent<dataFromPref>();
        PlayerPrefs.SetInt(label.key, 7);
        // Int is checked first, then string, then float, so switching a flag off shows the next
        // type's value.
        label.typeString = label.typeFloat = true;
        label.defString = "text";
        label.defFloat = 1.5f;
        label.UpdateStatus();
        Assert.Equal("7", label.ResultArea.text);
        label.typeInt = false;
        label.UpdateStatus();
        Assert.Equal("text", label.ResultArea.text);
        label.typeString = false;
        label.UpdateStatus();
        Assert.Equal("1.5", label.ResultArea.text);
    }
}
