/*
 * Checks torpedo and periscope against the training battle's medium freighter, which these tests
 * take to lie dead ahead and broadside, 1255 yd off.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    /// <summary>
    /// First throws if no Medium Freighter is in the scene.
    /// </summary>
    static Ship Freighter() =>
        PlayerLoop.Objects().Select(go => go.GetComponent<Ship>()).First(s => s != null && s.getClass() == "Medium Freighter");

    [Fact]
    public void ATorpedoRunsIntoTheShipAheadAndHitsIt()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 2");
        Ship freighter = Freighter(); // dead ahead, broadside, 1255 yd off

        // 60 s leave the torpedo time to cover the 1255 yd.
        TestGame.Play("key T", "wait 60");

        // The hit counts on the ship and in the game's tally alike.
        Assert.Equal(1, freighter.getHitsCount());
        Assert.Equal(1, GameData._instance._hitTorpedos);
    }

    [Fact]
    public void ThePeriscopeOnAShipAcquiresItAsTarget()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 2", "key P", "wait 40");
        Submarine sub = TestGame.Find<Submarine>("us_balao");
        Assert.Null(sub.getTarget());

        // the freighter lies dead ahead: the periscope looks over the bow
        string info = TestGame.Play("key F5", "wait 7", "show Target Info");

        Assert.Same(Freighter().transform, sub.getTarget());
        Assert.True(sub.isFireSolutionReady());
        Assert.Contains("Medium Freighter, 1255yd", info);
        Assert.Contains("Target Lead Angle  sprite", TestGame.Play("show Target Lead Angle"));

        // Dragging the mouse for 9 s turns the periscope, and the lead angle then drops out.
        TestGame.Play("mouse 720 560", "press", "wait 9", "release"); // the periscope turned astern: the ship is behind it
        Assert.DoesNotContain("Target Lead Angle  sprite", TestGame.Play("show Target Lead Angle"));
    }
}
