/*
 * Plays battles through the test host: each test restarts the game, drives it with scripts of
 * clicks, keys and waits, and checks either live objects or the text that show commands return.
 * Damage and enemy behaviour are mostly forced by calling game methods directly, such as dropping
 * a charge, setting a system status, spawning a shell or moving a ship, and the waits that follow
 * let the game react. The helpers re-find the submarine on each use, read the live status messages
 * and place ships relative to the submarine.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Damage and repair, enemy ships, the in-game menu and the status messages, played through the host.
public class BattleTests
{
    /// <summary>
    /// Looked up again on each use, so after the second TestGame.Start in the destroyer test it
    /// yields the new game's submarine.
    /// </summary>
    static Submarine Sub => TestGame.Find<Submarine>("us_balao");

    /// <summary>
    /// Texts come in the order PlayerLoop.Objects yields the clones, which the stacking test
    /// compares with the order the messages were raised.
    /// </summary>
    static string[] StatusMessages() => PlayerLoop.Objects().Where(go => go.name == "Status Message(Clone)")
        .Select(go => go.GetComponent<tk2dTextMesh>().shownText).ToArray();

    /// <summary>
    /// Signed smallest turn in degrees, from -180 up to under 180; adding 540 keeps the dividend
    /// positive because C# % keeps its sign. From 350 to 10: (10 - 350 + 540) % 360 - 180 = 20, and
    /// from 10 to 350 it is -20.
    /// </summary>
    static float Turned(float from, float to) => (to - from + 540f) % 360f - 180f;

    // Places the ship at a point of the world (its map position follows).
    static void PlaceAt(Ship ship, Vector2 world) =>
        ship.setMapPosition(Utils.localToMapCoordinates(world - Sub.getLocalPositionXY(), Sub.getMapPosition()));

    [Fact]
    public void DepthChargeDamageShowsPerSystemAndTheClickedSystemIsRepairedFirstIn180Seconds()
    {
        TestGame.Start();
        string gauges = TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 1", "show Gauge", "show Water Temperature");
        Assert.Equal(4, gauges.Split('\n').Count(l => l.Contains(" rot=")));
        TestGame.Play("key F2", "wait 1");
        string view = "";
        // The loop has no cap: it ends only when a damaged system appears, and the hull check in
        // each pass fails the test if the boat sinks first.
        while (!view.Contains(" Text  sprite=damaged-text")) // till a damaged system waits for its repair
        {
            // a charge bursting 40 ft down, 40 m off the submarine
            Sub.addDepthCharge(new Vector2(Sub.transform.position.x + 2f, Sub.transform.position.z), 40f);
            view = TestGame.Play("wait 6", "show System", "show Hull");
            Assert.True(Sub.getHullPercent() > 0f);
        }
        // The readout shows the percent cut to a whole number, so 73.6 is shown as 73%.
        Assert.Contains("Hull  text=\"" + (int)Sub.getHullPercent() + "%\"", view);
        Assert.Contains("System FWD Torpedos Amount  text=\"16\"", view);
        string waiting = view.Split('\n').First(l => l.Contains(" Text  sprite=damaged-text"));
        // The object name is what precedes the two spaces before sprite, so "X Text
        // sprite=damaged-text" gives "X Text" for the click and show commands.
        string text = waiting.Substring(0, waiting.IndexOf("  sprite"));

        string clicked = TestGame.Play("click " + text, "wait 1.5", "show " + text);
        Assert.Contains(text + "  sprite=repairing-text", clicked);
        Assert.Contains(StatusMessages(), m => m.EndsWith(" now, aye captain!"));

        // About 177.5 s after the click it is still repairing; 3 s later, past 180 s, show finds
        // nothing, so the repaired system's text is gone.
        Assert.Contains(text + "  sprite=repairing-text", TestGame.Play("wait 176", "show " + text));
        Assert.Equal("", TestGame.Play("wait 3", "show " + text));
        Assert.Contains(StatusMessages(), m => m.EndsWith(" has been repaired and is operational again!"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    /// <summary>
    /// Checks how new hits change a status: flooding replaces a pending damage, a hit during repair
    /// still lets it finish, and a flooded system stays flooded.
    /// </summary>
    [Fact]
    public void ASystemHitAgainIsRepairedOnceWhileAFloodedOneStaysLost()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 1");
        Systems systems = Sub.getSystems();
        systems.setElectricEngineStatus(Systems.Status.DAMAGED);
        systems.setElectricEngineStatus(Systems.Status.FLOODED); // flooded while it waits for its repair
        systems.setMidShipStatus(Systems.Status.DAMAGED);
        TestGame.Play("wait 1");
        systems.setMidShipStatus(Systems.Status.DAMAGED); // hit again under repair
        systems.setBatteriesStatus(Systems.Status.FLOODED);
        systems.setBatteriesStatus(Systems.Status.DAMAGED); // a flooded system hit again

        // 185 s outlasts one 180 s repair, so mid-ship must be done while both flooded systems
        // stay flooded.
        TestGame.Play("wait 185");
        Assert.Equal(Systems.Status.REPAIRED, systems.getMidShipStatus());
        Assert.Equal(Systems.Status.FLOODED, systems.getElectricEngineStatus());
        Assert.Equal(Systems.Status.FLOODED, systems.getBatteriesStatus());
    }

    [Fact]
    public void TheDestroyerShellsASurfacedSubmarineAndDepthChargesASubmergedOneAndAHitMerchantZigZags()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 1");
        // a shell falling 10 units (191 m) off the boat's beam reports how far off it splashed
        Object.Instantiate(Resources.Load("Destroyer Bullet"), Sub.transform.position + new Vector3(0f, 1f, 10f), Quaternion.identity);
        TestGame.Play("wait 2");
        Assert.InRange(Sub.getLastDestroyerBulletDistanceFromSub(), 185, 197);

        IJNDestroyer destroyer = TestGame.Find<IJNDestroyer>("IJN Destroyer(Clone)");
        // the training battle's destroyer lies 22 km off: bring it 1.5 km ahead, bow on
        destroyer.setMapPosition(Sub.getMapPosition() + Utils.localToMapCoordinates(new Vector2(0f, -1500f / Constants.UNIT_TO_YARD), Vector2.zero));

        float highestShell = 0f;
        for (int s = 0; s < 60 && Sub.getHullPercent() == 100f; s++)
        {
            TestGame.Play("wait 1");
            // Append carries the highest height so far into each pass and keeps Max from throwing
            // when no shell is in flight.
            highestShell = PlayerLoop.Objects().Where(go => go.name == "Destroyer Bullet(Clone)")
                .Select(go => go.transform.position.y).Append(highestShell).Max();
        }
        Assert.True(destroyer.isHuntingSubmarine());
        Assert.True(highestShell > 1f); // its guns lob the shells
        float shelled = Sub.getHullPercent();
        Assert.True(shelled < 100f);

        // Holding DownArrow for 3 s takes the boat down, so the destroyer turns from shells to
        // depth charges.
        TestGame.Play("hold DownArrow 3");
        for (int s = 0; s < 150 && !StatusMessages().Contains("Captain, depth charges dropped!"); s++)
            TestGame.Play("wait 1");
        Assert.Contains("Captain, depth charges dropped!", StatusMessages());
        Assert.NotNull(destroyer.GetComponent<AudioSource>().lastOneShot); // its sonar pinged
        TestGame.Play("wait 10");
        Assert.True(Sub.getHullPercent() < shelled);

        // once it hears the submerged boat, then lies beyond its hydrophones' reach, it loses it again
        EstimatedSubmarinePosition estimate = Sub.getEstimatedPosition();
        Sub.setFirstTorpedoHitFlag();
        // Waits at most 300 × 0.03 s = 9 s of game time for the estimate to report the boat
        // spotted.
        for (int f = 0; f < 300 && !estimate.isSpotted(); f++)
            TestGame.Play("wait 0.03");
        Assert.True(estimate.isSpotted());
        // Moves the destroyer 30000 yd ahead and gives the estimate the same distance, so one
        // second later the contact is lost.
        destroyer.setMapPosition(Sub.getMapPosition() + Utils.localToMapCoordinates(new Vector2(0f, -30000f / Constants.UNIT_TO_YARD), Vector2.zero));
        estimate.setDistanceFromDestroyer(30000);
        TestGame.Play("wait 1");
        Assert.False(estimate.isSpotted());

        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 1");
        Ship merchant = null;
        // No cap: contacts are created until one holds a ship that is not a warship.
        while (merchant == null) // a contact with a merchant in it
        {
            TestGame.Find<ShipsManager>("ShipsManager").createContact();
            merchant = PlayerLoop.Objects().Select(go => go.GetComponent<Ship>()).FirstOrDefault(s => s != null && !s.isWarShip());
        }
        float heading = merchant.getAngle();
        merchant.setBulletHitPosition(merchant.transform.position);
        TestGame.Play("wait 12");
        float firstLeg = Turned(heading, merchant.getAngle());
        TestGame.Play("wait 40");
        // The second leg is measured from the end of the first: a first turn of +20° and a total
        // of -10° give a second leg of -30°, which passes as a zig-zag.
        float secondLeg = Turned(heading, merchant.getAngle()) - firstLeg;
        Assert.True(Mathf.Abs(firstLeg) > 5f && Mathf.Abs(secondLeg) > 5f && Mathf.Sign(firstLeg) != Mathf.Sign(secondLeg));
    }

    [Fact]
    public void TheDestroyerTurnsBackToItsCourseAfterItsAttackRunsAndHuntsAgainFromThereOnTheDetailMap()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 1", "key F1", "wait 1", "key Alpha7");
        for (int i = 0; i < 5; i++) // the boat backs off the world's origin, some 500 m
            TestGame.Play("click Button Time Warp Plus");
        TestGame.Play("wait 5", "click Button Time Warp Reset");
        IJNDestroyer destroyer = TestGame.Find<IJNDestroyer>("IJN Destroyer(Clone)");
        PlaceAt(destroyer, Sub.getLocalPositionXY() + new Vector2(0f, -40f));
        TestGame.Play("wait 1");
        Assert.True(destroyer.isHuntingSubmarine());
        Vector2 pivot = destroyer.getOrgPosition();

        // its last attack run done 1.5 km from where its hunt began, it turns back though it still sees the boat
        PlaceAt(destroyer, Sub.getLocalPositionXY() + new Vector2(0f, 40f));
        FieldInfo runs = typeof(IJNDestroyer).GetField("_currentNumberOfAttackRuns", BindingFlags.NonPublic | BindingFlags.Instance);
        // Sets the private run counter by reflection; if the field name stops matching, GetField
        // returns null and SetValue throws.
        runs.SetValue(destroyer, 5);
        TestGame.Play("wait 1");
        Assert.False(destroyer.isHuntingSubmarine());

        // back at its pivot, reckoned in the world though the detail map is shown, it takes up the hunt again
        PlaceAt(destroyer, pivot);
        TestGame.Play("wait 1");
        Assert.True(destroyer.isHuntingSubmarine());
    }

    [Fact]
    public void TheInGameMenuResumesTogglesMusicAndSoundAndQuitSavesAndReturnsToTheMenu()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 1");

        Assert.Contains("Dialog Button Resume", TestGame.Play("key Escape", "wait 1", "show Dialog"));
        Assert.Equal("", TestGame.Play("click Dialog Button Resume", "wait 1", "show Dialog"));
        string options = TestGame.Play("click Button Menu", "wait 1", "click Dialog Button Options", "wait 1",
            "click Dialog Button Music", "click Dialog Button Sound", "wait 1", "show Dialog Button");
        Assert.Contains("sprite=button_music_off", options);
        Assert.Contains("sprite=button_sound_off", options);
        // The prefs are read right after the clicks, so the toggles must already be on disk.
        string prefs = File.ReadAllText(Application.persistentDataPath + "/prefs.dat");
        Assert.Contains("\"_musicOn\":false", prefs);
        Assert.Contains("\"_soundsOn\":false", prefs);
        Assert.True(AudioListener.pause);
        Assert.Equal("", TestGame.Play("click Dialog Button Options Close", "wait 1", "show Dialog"));

        TestGame.Play("key Escape", "wait 1", "click Dialog Button Quit", "wait 3");
        Assert.Equal("menu", PlayerLoop.ActiveScene.name);
        Assert.True(File.Exists(Application.persistentDataPath + "/player.dat"));
        Assert.Contains("Button Continue", TestGame.Play("show Button"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void StatusMessagesAppearOneASecondStackedAndFadeAfterTenSeconds()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 2", "key Alpha1", "key Alpha2", "key Alpha3");

        Assert.Single(StatusMessages());
        string shown = TestGame.Play("wait 2", "show Status");
        Assert.Equal(new[] { "Engines 1/3 ahead, aye captain!", "Engines 2/3 ahead, aye captain!", "Engines stand ahead, aye captain!" }, StatusMessages());
        // 336 and 284 are two steps apart, so each stacked message sits 26 px below the one
        // before.
        Assert.Contains("text=\"Engines 1/3 ahead, aye captain!\"  at (20, 336)", shown);
        Assert.Contains("text=\"Engines stand ahead, aye captain!\"  at (20, 284)", shown);

        // Seven more seconds make the first message 9 s old and the third about 7 s, so only the
        // first has begun to fade.
        TestGame.Play("wait 7");
        float[] alphas = PlayerLoop.Objects().Where(go => go.name == "Status Message(Clone)").Select(go => go.GetComponent<tk2dTextMesh>().color.a).ToArray();
        Assert.True(alphas[0] < 1f && alphas[2] == 1f);
        // At 10 s the first message is gone, leaving two.
        TestGame.Play("wait 1");
        Assert.Equal(2, StatusMessages().Length);
    }
}
