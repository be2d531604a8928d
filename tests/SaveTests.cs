/*
 * Plays a patrol, quits through the pause dialog and continues from the menu, then compares the
 * restored game with what was recorded before quitting. Ships lists the class name of every Ship
 * component, sorted, so the comparison does not depend on the order in which ships are recreated.
 * The second test also resets the PlayerLoop and starts the program again between the quit and the
 * continue, so nothing survives in memory.
 */
using System.IO;
using Host;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static string[] Ships() =>
        PlayerLoop.Objects().Select(go => go.GetComponent<Ship>()).Where(s => s != null).Select(s => s.getClass()).OrderBy(c => c).ToArray();

    [Fact]
    public void AQuitPatrolWithShipsContinuesWhereItWasLeft()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 2");
        TestGame.Find<ShipsManager>("ShipsManager").createContact();
        TestGame.Play("key Alpha2", "hold DownArrow 3", "wait 2");
        Submarine sub = TestGame.Find<Submarine>("us_balao");
        string[] ships = Ships();
        float heading = sub.transform.eulerAngles.y;
        Vector2 map = sub.getMapPosition();

        // Damaged just before quitting so that the save is taken while a repair is in progress.
        sub.getSystems().setMidShipStatus(Systems.Status.DAMAGED);
        TestGame.Play("key Escape", "wait 1", "click Dialog Button Quit", "wait 2");
        // Read after the quit, so this is the set depth as it was saved, checked below to lie
        // between 20 and 200.
        float setDepth = GameData._instance._SubmarineSetDepth;

        Assert.Equal("menu", PlayerLoop.ActiveScene.name);
        Assert.True(File.Exists(Application.persistentDataPath + "/player.dat"));
        Assert.True(File.Exists(Application.persistentDataPath + "/ship0.dat"));
        Assert.InRange(setDepth, 20f, 200f);

        TestGame.Play("click Button Continue", "wait 1");
        sub = TestGame.Find<Submarine>("us_balao");
        sub.save();

        Assert.Equal(ships, Ships());
        // Key Alpha2 set the telegraph to 2 before the quit.
        Assert.Equal(2, sub.getTelegraph());
        Assert.Equal(heading, sub.transform.eulerAngles.y, 0.5f);
        Assert.True(Vector2.Distance(map, sub.getMapPosition()) < 0.01f);
        Assert.Equal(setDepth, GameData._instance._SubmarineSetDepth, 0.01f);
        float repaired = sub.getSystems().getMidShipRepairPercent(); // its repair goes on
        TestGame.Play("wait 5");
        // A rising percent shows that the damage came back as a repair that still runs, not as a
        // finished or stopped one.
        Assert.True(sub.getSystems().getMidShipRepairPercent() > repaired);
    }

    [Fact]
    public void AfterARestartAHitShipKeepsItsLostSpeedAndItsSmoke()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 20");
        ShipsManager manager = TestGame.Find<ShipsManager>("ShipsManager");
        manager.createContact();
        Ship ship = manager.getShipAtIndex(0);
        while (ship.transform.Find("_smokeOnDeck(Clone)") == null) // shelled till it smokes
            ship.setBulletHitPosition(ship.transform.position);
        // setMaxVelocity followed by getSetVelocity gives the top speed left to the hit ship,
        // which the restored ship must match.
        ship.setMaxVelocity();
        float speed = ship.getSetVelocity();
        TestGame.Play("key Escape", "wait 1", "click Dialog Button Quit", "wait 2");

        PlayerLoop.Reset(); // the game is started anew, its clock from 0
        Program.Start();
        TestGame.Play("wait 1", "click Button Continue", "wait 3");
        ship = TestGame.Find<ShipsManager>("ShipsManager").getShipAtIndex(0);

        // The smoke is found by its clone name, so the restored ship must have recreated it and
        // set it playing.
        Assert.True(ship.transform.Find("_smokeOnDeck(Clone)").GetComponent<ParticleSystem>().isPlaying);
        ship.setMaxVelocity();
        Assert.Equal(speed, ship.getSetVelocity(), 0.01f);
    }
}
