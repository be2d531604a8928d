/*
 * Plays patrols from the main menu through the host and checks the state machine, map, time warp,
 * weather and results. Most tests begin with OnTheMap, which starts a patrol and dismisses its
 * welcome, or Attack, which also sails to a contact and engages it. WaitFor polls the state once
 * per second of game time and fails with an assertion when the time runs out, and At reads screen
 * positions out of show output. Objects are found again on each property access, so they belong to
 * whichever game TestGame.Start last began.
 */
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The patrol played from the start: welcome, map travel, contacts, attack results, detail map, time warp,
// weather, game over and leaving a battle.
public class PatrolTests
{
    static StateManager States => TestGame.Find<StateManager>("StateManager");
    static Submarine Sub => TestGame.Find<Submarine>("us_balao");
    static Session Clock => TestGame.Find<Session>("Session");
    static ShipsManager Ships => TestGame.Find<ShipsManager>("ShipsManager");

    // A new patrol, its welcome dismissed, on the strategic map.
    static void OnTheMap()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 2", "key F1", "wait 2");
    }

    /// <summary>
    /// Checks before each wait, so it returns at once if the state is already reached; the closing
    /// Assert turns a timeout into a failure.
    /// </summary>
    static void WaitFor(StateManager.State state, int seconds = 90)
    {
        for (int i = 0; i < seconds && States.getCurrentState() != state; i++)
            TestGame.Play("wait 1");
        Assert.Equal(state, States.getCurrentState());
    }

    // Sets course to a far sector (100, -60 on the map) and sails on until a contact is reported.
    static void SailToAContact()
    {
        TestGame.Play("mouse 740 300", "press", "release");
        WaitFor(StateManager.State.GAME_PATROL_SHIP_SPOTTED);
    }

    static void Attack()
    {
        OnTheMap();
        SailToAContact();
        TestGame.Play("click Log View Button Engage Yes", "wait 2");
    }

    // Where the screen shows an object.
    static Vector2 At(string name)
    {
        // The name is escaped because names carry spaces and parentheses such as (Clone); the
        // coordinates may be negative whole numbers.
        Match m = Regex.Match(TestGame.Play("show " + name), Regex.Escape(name) + @" .*at \((-?\d+), (-?\d+)\)");
        Assert.True(m.Success, name + " is not shown");
        return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
    }

    /// <summary>
    /// First throws if no object has the name.
    /// </summary>
    static GameObject Any(string name) => PlayerLoop.Objects().First(go => go.name == name);

    [Fact]
    public void AClickOnTheWelcomeScreenStartsThePatrolInARandomArea()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3");
        Assert.Equal(StateManager.State.GAME_PATROL_WELCOME, States.getCurrentState());
        Assert.Contains("Welcome aboard captain", TestGame.Play("show Log View Text"));
        PatrolArea area = TestGame.Find<PatrolArea>("Patrol Area");
        // (-1, -1) lies outside the ranges checked below, so passing shows the click drew a new
        // start.
        area.setPatrolStart(new Vector2(-1f, -1f));

        TestGame.Play("click Log View", "wait 2");

        Assert.Equal(StateManager.State.GAME_PATROL_ACTION, States.getCurrentState());
        Assert.DoesNotContain("Log View", TestGame.Play("show Log"));
        Vector2 start = area.getPatrolStart();
        Assert.InRange(start.x, 0f, 5f);
        Assert.InRange(start.y, 0f, 3f);
    }

    [Fact]
    public void TheAmericanAirplaneIsGoneWhileMidwayIsAndFliesAgainWhenMidwayIsBack()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 2");
        GameObject midway = Any("Midway"), airplane = Any("American Airplane");

        midway.SetActive(false); // as out at sea
        TestGame.Play("wait 1");
        // Either hiding the airplane or parking it below -100 passes.
        Assert.True(!airplane.activeSelf || airplane.transform.position.y < -100f);
        midway.SetActive(true); // as back at Midway
        TestGame.Play("wait 1");

        Assert.True(airplane.activeSelf && airplane.transform.position.y > 0f);
    }

    [Fact]
    public void AClickOnASectorSetsTheCourseAndTheSubmarineTravelsUnderTimeWarpUntilAContactAwayFromMidwayAndWake()
    {
        OnTheMap();
        Vector2 before = At("Map Player Position");

        TestGame.Play("mouse 740 300", "press", "release", "wait 2");

        Assert.Equal(new Vector2(100f, -60f), Sub.getTargetSector());
        Assert.Contains("setting new course to sector 150°E, 20°N!", TestGame.Play("show Map Target Text"));
        // Sailing to a far sector runs at 5000x, which the clock shows as 5Tx.
        Assert.Equal(5000, Clock.getTimeWarp());
        Assert.Contains("text=\"5Tx\"", TestGame.Play("show Clock Time Warp Text"));
        // Within 2 s the marker has moved more than 10 px left, and the course marker sits on it.
        Assert.True(At("Map Player Position").x < before.x - 10f);
        Assert.Equal(At("Map Player Position"), At("Map Player Course"));
        Assert.Equal("", TestGame.Play("wait 8", "show Map Target Text")); // faded out
        Assert.Contains("setting new course to Midway Home Base!", // once away from Midway, then on to the far sector
            TestGame.Play("mouse 1070 342", "press", "release", "wait 1", "show Map Target Text"));
        TestGame.Play("mouse 740 300", "press", "release");

        WaitFor(StateManager.State.GAME_PATROL_SHIP_SPOTTED);

        Vector2 contact = Sub.getMapPosition();
        // On at least one axis the contact must lie more than 100 map units from each base.
        Assert.True(Mathf.Abs(contact.x - Constants.MIDWAY_POSITION_X) > 100f || Mathf.Abs(contact.y - Constants.MIDWAY_POSITION_Y) > 100f);
        Assert.True(Mathf.Abs(contact.x - Constants.WAKE_POSITION_X) > 100f || Mathf.Abs(contact.y - Constants.WAKE_POSITION_Y) > 100f);
        // A contact drops the time warp back to 1.
        Assert.Equal(1, Clock.getTimeWarp());
        Assert.NotEmpty(Ships.getShipsList());
    }

    [Fact]
    public void TheContactReportDescribesTheContactAndEngageNoSailsOnWhileEngageYesBeginsTheAttack()
    {
        OnTheMap();
        SailToAContact();
        string report = TestGame.Play("show Log View Text");
        Assert.Contains("We have visual contact with a " + Ships.getContactTypeString() + " target", report);
        Assert.Contains("Visibility is " + TestGame.Find<Weather>("Weather").getVisibilityText(), report);
        Assert.Contains("ENGAGE?", report);

        TestGame.Play("click Log View Button Engage No", "wait 2");

        Assert.Equal(StateManager.State.GAME_PATROL_ACTION, States.getCurrentState());
        // Declining clears the contact's ships, restores the 5000x warp and keeps the strategic
        // map.
        Assert.Empty(Ships.getShipsList());
        Assert.Equal(5000, Clock.getTimeWarp());
        Assert.False(Sub.isInDetailMap());

        WaitFor(StateManager.State.GAME_PATROL_SHIP_SPOTTED);
        TestGame.Play("click Log View Button Engage Yes", "wait 2");

        Assert.Equal(StateManager.State.GAME_PATROL_ACTION, States.getCurrentState());
        Assert.True(Sub.isInDetailMap());
        // Engaging puts the boat on the detail map at one-third ahead.
        Assert.Equal((int)Constants.TELEGRAPH.THIRD, Sub.getTelegraph());
        Ship ship = Ships.getShipAtIndex(0);
        // Units become metres at 19.13 per unit, so the ship must lie 5 to 20 km off.
        Assert.InRange(Vector3.Distance(ship.transform.position, Sub.transform.position) * 19.13f, 5000f, 20000f);
        // The difference is wrapped into 0–360, so a ship at 5° with a reported 355° gives 10° and
        // passes; 340–360 covers misses the other way.
        float off = (Utils.Angle(ship.getMapPosition() - Sub.getMapPosition()) - Ships.getBearingLastContact() + 360f) % 360f;
        Assert.True(off < 20f || off > 340f, "the ship lies " + off + "° off the reported bearing");
        Assert.Contains("Map Ship Position(Clone)", TestGame.Play("show Map Ship"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void WhenNoShipIsLeftTheResultsListEachShipSunkAndTheTonnageAndAClickReturnsToThePatrol()
    {
        Attack();
        // The ship data is read before sinking so every name can be looked for in the results.
        ArrayList data = Ships.getShipsData();

        Ships.sinkShips();
        WaitFor(StateManager.State.GAME_PATROL_ATTACK_RESULTS);

        string results = TestGame.Play("show Log View Text");
        foreach (ShipData ship in data)
            Assert.Matches(Regex.Escape(ship._name) + " +SUNK", results);
        // Both the sunk tonnage and the total must start with a non-zero digit.
        Assert.Matches(@"tonnage: [1-9]\d*/[1-9]", results);

        TestGame.Play("click Log View", "wait 2");

        Assert.Equal(StateManager.State.GAME_PATROL_ACTION, States.getCurrentState());
        // A click on the results closes the log.
        Assert.DoesNotContain("Log View Text", TestGame.Play("show Log View Text"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void WhenAllShipsAreFarTheyEscape()
    {
        Attack();

        // Moving the ships 5000 away puts them far enough off to escape.
        Ships.relocateAllShips(5000f, 0f);
        WaitFor(StateManager.State.GAME_PATROL_ATTACK_RESULTS);

        Assert.Empty(Ships.getShipsList());
        Assert.Contains("ESCAPED", TestGame.Play("show Log View Text"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void OnTheDetailMapTheZoomAndWheelZoomAClickedPointBecomesAWaypointThatTheSubmarineSteersTo()
    {
        Attack();
        MapDetail map = TestGame.Find<MapDetail>("Map Detail View");
        // The detail map opens with a 4 sm circle and scale 3.
        Assert.Contains("text=\"4sm\"", TestGame.Play("show Detail Map Circle Text"));
        Assert.Contains("Detail Map Scale 3", TestGame.Play("show Detail Map Scale"));

        // The zoom button toggles between the detail map and the strategic map.
        TestGame.Play("click Button Map Zoom", "wait 1");
        Assert.False(Sub.isInDetailMap());
        Assert.DoesNotContain("Detail Map Scale", TestGame.Play("show Detail Map"));
        TestGame.Play("click Button Map Zoom", "wait 1", "wheel 1", "wait 2");
        Assert.True(Sub.isInDetailMap());
        Assert.True(map.getZoom() > 0.4f);

        TestGame.Play("mouse 740 460", "press", "release", "press", "release");
        // The picked point is (100, 100) divided by the zoom, e.g. (200, 200) at zoom 0.5.
        Assert.True(Vector2.Distance(new Vector2(100f, 100f) / map.getZoom(), Sub.getCurrentDetailMapPoint()) < 0.01f);
        TestGame.Play("click Button Map Add Point", "click Button Map Undo");
        Assert.Empty(Sub.getWayPoints());
        TestGame.Play("mouse 740 460", "press", "release", "press", "release", "click Button Map Add Point");
        Vector2 target = ((WayPoint)Sub.getWayPoints()[0])._position;
        Assert.Contains("WayPoint(Clone)", TestGame.Play("show WayPoint"));
        float before = Vector2.Distance(Sub.getMapPosition(), target);

        // Five steps put the warp at 32x, the detail map's cap, so 30 s cover enough ground.
        for (int i = 0; i < 5; i++)
            TestGame.Play("click Button Time Warp Plus");
        TestGame.Play("wait 30");

        // The boat must have closed on the waypoint by at least 0.3 map units.
        Assert.True(Vector2.Distance(Sub.getMapPosition(), target) < before - 0.3f);
    }

    [Fact]
    public void TimeWarpStepsOnTheDetailMapIsCappedWhileTorpedoesRunAndTheClockFollows()
    {
        Attack();
        int[] steps = new int[6];
        for (int i = 0; i < 6; i++)
        {
            TestGame.Play("click Button Time Warp Plus");
            steps[i] = Clock.getTimeWarp();
        }
        // Each step doubles the warp, and the sixth stays at 32, the cap on the detail map.
        Assert.Equal(new[] { 2, 4, 8, 16, 32, 32 }, steps);
        int seconds = Clock.getClockHours() * 3600 + Clock.getClockMinutes() * 60 + Clock.getClockSeconds();

        TestGame.Play("wait 10");

        int passed = Clock.getClockHours() * 3600 + Clock.getClockMinutes() * 60 + Clock.getClockSeconds() - seconds;
        // Ten seconds at 32x are 320 game seconds; the range allows for frames at either end.
        Assert.InRange(passed, 310, 330);
        Assert.Contains("text=\"32x\"", TestGame.Play("show Clock Time Warp Text"));
        TestGame.Play("click Button Time Warp Minus");
        Assert.Equal(16, Clock.getTimeWarp());

        Sub.increaseTorpedosRunning();
        TestGame.Play("wait 0.1", "click Button Time Warp Plus");
        // With a torpedo running, a step from 16 gives 4, so the cap falls to 4.
        Assert.Equal(4, Clock.getTimeWarp());
        Sub.decreaseTorpedosRunning();
        TestGame.Play("wait 0.1", "click Button Time Warp Plus");
        // With none running again, 4 doubles to 8.
        Assert.Equal(8, Clock.getTimeWarp());
        TestGame.Play("click Button Time Warp Reset");
        Assert.Equal(1, Clock.getTimeWarp());
    }

    [Fact]
    public void EachNewCourseChangesTheWeatherAndTheFogAndRainFollow()
    {
        OnTheMap();
        Weather weather = TestGame.Find<Weather>("Weather");
        var seen = new System.Collections.Generic.HashSet<string>();
        var fog = new System.Collections.Generic.Dictionary<Weather.Visibility, DynamicFogAndMist.FOG_PRESET>
        {
            [Weather.Visibility.poor] = DynamicFogAndMist.FOG_PRESET.HeavyFog,
            [Weather.Visibility.fair] = DynamicFogAndMist.FOG_PRESET.Fog,
            [Weather.Visibility.good] = DynamicFogAndMist.FOG_PRESET.Mist,
            [Weather.Visibility.superb] = DynamicFogAndMist.FOG_PRESET.Clear,
        };
        // Four clicks at y 300, 310, 320 and 330 each set a new course and so redraw the weather.
        for (int y = 300; y < 340; y += 10)
        {
            TestGame.Play("mouse 740 " + y, "press", "release", "wait 0.5");
            seen.Add(weather.getVisibility() + " " + weather.isRaining());
            // Each visibility has its own fog preset on the bridge camera, and the rain object is
            // active exactly when it rains.
            Assert.Equal(fog[weather.getVisibility()], Any("Bridge Camera").GetComponent<DynamicFogAndMist.DynamicFog>().preset);
            Assert.Equal(weather.isRaining(), Any("Rain").activeSelf);
        }
        // More than one weather must turn up over the four courses.
        Assert.True(seen.Count > 1);

        WaitFor(StateManager.State.GAME_PATROL_SHIP_SPOTTED);

        Assert.Contains("Visibility is " + weather.getVisibilityText(), TestGame.Play("show Log View Text"));
    }

    [Fact]
    public void May1945EndsThePatrolWithItsLetterAndAClickGoesBackToTheMenu()
    {
        OnTheMap();
        // The sky's date is set to the last moment of 30 April 1945, so the day rolls into 1 May
        // within seconds.
        TOD_CycleParameters day = GameObject.FindWithTag("Sky Dome").GetComponent<TOD_Sky>().Cycle;
        day.Year = 1945;
        day.Month = 4;
        day.Day = 30;
        day.Hour = 23.999f;

        WaitFor(StateManager.State.GAME_PATROL_GAME_OVER, 10);

        string letter = TestGame.Play("show Log View Text");
        // The letter gives the date month first.
        Assert.Contains("5/1/1945", letter);
        Assert.Contains("The war is over", letter);
        Assert.Contains("SIGNED, Base Commander", letter);

        TestGame.Play("click Log View", "wait 3");

        Assert.Equal("menu", PlayerLoop.ActiveScene.name);
        Assert.Contains("Button New Patrol", TestGame.Play("show Button"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    [Fact]
    public void AFarSectorDuringAnAttackAsksToLeaveTheBattleCancelKeepsItAndOkEndsItWithItsResults()
    {
        Attack();
        // Zooming out and clicking far away during the attack asks to leave the battle.
        TestGame.Play("click Button Map Zoom", "wait 1", "mouse 400 300", "press", "release", "wait 1");
        Assert.Equal(DialogManager.State.LEAVE_BATTLE, TestGame.Find<DialogManager>("DialogManager").getCurrentState());
        Assert.Contains("Dialog Button Leave Battle OK", TestGame.Play("show Leave Battle"));

        TestGame.Play("click Dialog Button Leave Battle Cancel", "wait 1");

        Assert.False(TestGame.Find<DialogManager>("DialogManager").showDialog());
        // Cancel sets the target sector back to the boat's own sector.
        Assert.Equal(Utils.sectorToMapCoordinates(Sub.getCurrentSector()), Sub.getTargetSector());
        Assert.NotEmpty(Ships.getShipsList());

        // OK ends the battle, and its results list the ships as escaped.
        TestGame.Play("mouse 400 300", "press", "release", "wait 1", "click Dialog Button Leave Battle OK");
        WaitFor(StateManager.State.GAME_PATROL_ATTACK_RESULTS, 5);

        Assert.Contains("ESCAPED", TestGame.Play("show Log View Text"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }
}
