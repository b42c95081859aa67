using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>What a stroke keeps and what it drops.</summary>
public class DrawingTests : GameTest
{
    [Fact]
    public void AShortStrokeVanishesAndTheHandHidesOnlyWhileTouched()
    {
        PlayLevel();
        var hand = Object.FindObjectOfType<tutorial>().transform;
        // While the press is held, the tutorial hand is scaled to zero; after release it goes back
        // to half size.
        Input.Press(new Vector2(348, 710));
        drawer.Instance.OnClickDown();
        Run("wait 0.02");
        Assert.Equal(Vector3.zero, hand.localScale);
        Input.Move(new Vector2(400, 710));
        Run("wait 0.02");
        Input.Release();
        drawer.Instance.OnClickUp();
        Run("wait 0.02");
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), hand.localScale);
        Assert.Empty(Lines);
        Assert.False(Object.FindObjectOfType<coffeeGenerator>().started);
    }

    [Fact]
    public void ASegmentOverAnObstacleIsRedAndDropped()
    {
        PlayLevel();
        DrawLine();
        Input.Press(new Vector2(540, 600));
        drawer.Instance.OnClickDown();
        Run("wait 0.02");
        Input.Move(new Vector2(540, 820));
        Run("wait 0.02");
        var red = Object.FindObjectsOfType<SpriteRenderer>();
        Assert.Contains(red, r => r.gameObject.tag == "line" && r.color.g < 0.5f && r.GetComponent<BoxCollider2D>() == null);
        Input.Release();
        drawer.Instance.OnClickUp();
        Run("wait 0.02");
        Assert.Single(Lines);
        // Only the earlier DrawLine counts toward the length, about 2 units, so the red segment
        // adds nothing.
        Assert.Equal(2, Level.currLeng, 3);
    }

    [Fact]
    public void AStrokeStartingOnAColliderIsRefused()
    {
        PlayLevel();
        Run("draw 770,400 770,710 348,710");
        Assert.Empty(Lines);
        Assert.Equal(0, Level.currLeng);
    }
}
