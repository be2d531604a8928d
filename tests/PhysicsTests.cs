using System.Linq;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    static Ship Freighter() =>
        PlayerLoop.Objects().Select(go => go.GetComponent<Ship>()).First(s => s != null && s.getClass() == "Medium Freighter");

    [Fact]
    public void ATorpedoRunsIntoTheShipAheadAndHitsIt()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 2");
        Ship freighter = Freighter();
        freighter.transform.position = new Vector3(0f, freighter.transform.position.y, -20f);
        freighter.transform.eulerAngles = new Vector3(0f, 90f, 0f);

        TestGame.Play("key T", "wait 20");

        Assert.Equal(1, freighter.getHitsCount());
        Assert.Equal(1, GameData._instance._hitTorpedos);
    }

    [Fact]
    public void ThePeriscopeTurnedOnAShipAcquiresItAsTarget()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 2", "key P", "wait 40", "key F5", "wait 3");
        Submarine sub = TestGame.Find<Submarine>("us_balao");
        Assert.Null(sub.getTarget());

        // the freighter lies abeam to port: turn the periscope 90 degrees
        string info = TestGame.Play("drag Periscope View 200 0", "drag Periscope View 250 0", "wait 4", "show Target Info");

        Assert.Same(Freighter().transform, sub.getTarget());
        Assert.True(sub.isFireSolutionReady());
        Assert.Contains("Medium Freighter, 1255yd", info);
    }
}
