/*
 * Sub and ViewState look their objects up by name on every access, so they follow whatever scene
 * is loaded. Z reads the z rotation of named dials and needles, which the tests compare with
 * values computed from the submarine's state. Field and SetField reach private instance fields by
 * reflection, so a test can set resource levels directly. Every test begins through NewPatrol,
 * which starts the game anew, opens a new patrol and the log view, and then plays the test's own
 * commands.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using View = ViewStateManager.State;

// Steering and views, each played from the start of a new patrol with typed commands.
public class SteeringTests
{
    static Submarine Sub => TestGame.Find<Submarine>("us_balao");
    static View ViewState => TestGame.Find<ViewStateManager>("ViewStateManager").getCurrentState();

    static void NewPatrol(params string[] commands)
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 2");
        TestGame.Play(commands);
    }

    static float Z(string name) => GameObject.Find(name).transform.eulerAngles.z;

    /// <summary>
    /// With these flags GetField finds no private field of a base class, and a wrong name gives
    /// null, so the call throws; names must match exactly.
    /// </summary>
    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

    static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    [Fact]
    public void KeysAndButtonsSwitchTheViewAfterTheFadeAndDivingOrSurfacingLeavesViewsThatCannotBe()
    {
        NewPatrol("key F1");
        // The key alone does not switch yet: the view stays the bridge until the fade has run for
        // a second.
        Assert.Equal(View.BridgeView, ViewState);
        TestGame.Play("wait 1");
        Assert.Equal(View.MapView, ViewState);
        Assert.Contains("Map View  sprite=navigation_map", TestGame.Play("show Map View"));

        TestGame.Play("click Button System View", "wait 1");
        Assert.Equal(View.SystemView, ViewState);
        Assert.Contains("System View  sprite=statusschirm", TestGame.Play("show System View"));

        TestGame.Play("key F3", "wait 1");
        Assert.Equal(View.StandardView, ViewState);
        string shown = TestGame.Play("show View");
        Assert.DoesNotContain("statusschirm", shown);
        Assert.DoesNotContain("Deep View", shown); // the outer camera is above the water

        TestGame.Play("click Button Bridge View", "wait 1");
        Assert.Equal(View.BridgeView, ViewState);
        TestGame.Play("key F6", "wait 1");
        // F6 from the bridge opens the UZO view, shown with its own sprite.
        Assert.Contains("UZO View  sprite=uzo_view", TestGame.Play("show UZO View"));
        TestGame.Play("click Button Gun View", "wait 1");
        Assert.Equal(View.GunView, ViewState);
        TestGame.Play("click Button System View", "wait 1");
        Assert.Null(GameObject.Find("Gun Camera")); // the gun camera is off with the outer view's cameras
        TestGame.Play("click Button Gun View", "wait 1");

        // V hides the view buttons, and a second V shows them again.
        TestGame.Play("key V", "wait 1");
        Assert.DoesNotContain("Button Map View", TestGame.Play("show Button"));
        TestGame.Play("key V", "wait 1");
        Assert.Contains("Button Map View", TestGame.Play("show Button"));

        // Key P sets the periscope depth; once the boat is under, the gun view cannot stay and the
        // command center takes its place.
        TestGame.Play("key P", "wait 30");
        Assert.Equal(View.CommandCenterView, ViewState);
        TestGame.Play("key F5", "wait 2");
        Assert.Equal(View.PeriscopeView, ViewState);
        // Holding the up arrow surfaces the boat, and the periscope view gives way to the bridge.
        TestGame.Play("hold UpArrow 3", "wait 30");
        Assert.Equal(View.BridgeView, ViewState);
        // The exception count runs from the reset, so none of the switches in this test may throw.
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }

    // Drags the mouse 400 pixels down in steps of 25, then 25 more: 85 degrees of pitch at 5 a frame.
    static float PitchPast80(string camera)
    {
        TestGame.Play("mouse 640 630", "press");
        // y takes the values 605, 580 and on to 230: sixteen moves of 25 pixels, 400 in all from
        // the press at 630.
        for (int y = 605; y >= 230; y -= 25)
            TestGame.Play("mouse 640 " + y);
        // The last 25 pixels come as a second drag from 630 to 605, so the requested pitch passes
        // the 80 degree limit by one step.
        TestGame.Play("release", "mouse 640 630", "press", "mouse 640 605", "release");
        // The pitch is read from the object named after the camera with " Script" added;
        // eulerAngles reports it between 0 and 360.
        return GameObject.Find(camera + " Script").transform.eulerAngles.x;
    }

    [Fact]
    public void TheCamerasStopAtTheirPitchLimitsAndTheFreeCameraAtItsZoomLimit()
    {
        NewPatrol("wait 1"); // on the bridge
        Assert.Equal(View.BridgeView, ViewState);
        // The drag asks for 85 degrees, so a reading of 80 within 1 shows the clamp.
        Assert.Equal(80f, PitchPast80("Bridge Camera"), 1); // looking down
        TestGame.Play("key P", "wait 30");
        Assert.Equal(View.CommandCenterView, ViewState);
        Assert.Equal(80f, PitchPast80("Inner Camera"), 1);

        // Switched by a direct call, as no key is played for the free view.
        TestGame.Find<ViewStateManager>("ViewStateManager").switchToFreeView();
        TestGame.Play("wait 1");
        // Thirty wheel steps of -1 go far past the zoom limit; a local z that stays between -1.5
        // and 2.5 shows the clamp.
        for (int i = 0; i < 30; i++)
            TestGame.Play("wheel -1");
        Assert.InRange(GameObject.Find("Free Camera Script").transform.localPosition.z, -1.5f, 2.5f);
        // 280 is the 80 degree limit read as 360 minus 80, since eulerAngles reports a negative
        // pitch in the 0 to 360 range.
        Assert.Equal(280f, PitchPast80("Free Camera"), 1); // the free camera pitches the other way: up
    }

    [Fact]
    public void TheTelegraphByKeyOrLeverSetsTheSpeedOnDieselAboveAndBatteryBelow()
    {
        // Telegraph 5 held for 20 seconds brings the boat up to speed, with the telegraph arrow at
        // 210 degrees.
        NewPatrol("key Alpha5", "wait 20");
        Assert.Equal(5, Sub.getTelegraph());
        Assert.Equal(210f, Z("Engine Telegraph Arrow"), 1);
        Assert.InRange(Sub.getVelocity(), 15f, 25f);
        // The Speed Knots needle sweeps 260 degrees over a velocity of 0 to 25 and is compared
        // after a full turn is taken off: at 20, 130 - 260 * 20 / 25 = -78, so its z reads 282.
        Assert.Equal(130f - 260f * Sub.getVelocity() / 25f, Z("Speed Knots") - 360f, 1);
        Assert.Equal(Engine.OperationMode.DIESEL, Sub.getOperationMode());

        // Alpha8 sets the telegraph to -3; dragging the lever by (-100, 40) moves it one step to
        // -2, with the arrow at 60.
        TestGame.Play("key Alpha8", "wait 1");
        Assert.Equal(-3, Sub.getTelegraph());
        TestGame.Play("drag Engine Telegraph Lever -100 40", "wait 1");
        Assert.Equal(-2, Sub.getTelegraph());
        Assert.Equal(60f, Z("Engine Telegraph Arrow"), 1);

        // Alpha1 and the periscope depth take the boat under, and the engine changes from diesel
        // to battery.
        TestGame.Play("key Alpha1", "key P", "wait 20");
        Assert.Equal(Engine.OperationMode.BATTERY, Sub.getOperationMode());
    }

    [Fact]
    public void TheRudderByArrowsOrWheelTurnsTheSubmarineAndRightControlCentresIt()
    {
        // Holding the left arrow for two seconds turns the rudder dial to 90, and the boat swings
        // for 20 seconds before the heading is checked.
        NewPatrol("key Alpha5", "wait 10", "hold LeftArrow 2", "wait 20");
        Assert.Equal(90f, Z("Rudder"), 1);
        // The current rudder needle turns 85 degrees per unit of rudder: at 0.5 it reads 42.5.
        Assert.Equal(85f * Sub.getCurrentRudder(), Z("Rudder Current"), 1);
        // a Balao at flank speed with full rudder turns some 1.5 to 2 degrees a second
        Assert.InRange(Sub.getAngle(), 50f, 65f); // from 90
        // The wheel bearing text is the angle cast to int, which truncates: 57.8 shows as "57".
        Assert.Contains("text=\"" + (int)Sub.getAngle() + "\"", TestGame.Play("show Wheel Bearing"));

        // Right control puts the rudder dial back to 0, and within 10 seconds the current rudder
        // has followed to below 0.01.
        TestGame.Play("key RightControl", "wait 10");
        Assert.Equal(0f, Z("Rudder"), 1);
        Assert.InRange(Sub.getCurrentRudder(), 0f, 0.01f);

        // Dragging the rudder by (-60, 60) sets the dial to 45, and the current rudder follows
        // within a second.
        TestGame.Play("drag Rudder -60 60", "wait 1");
        Assert.Equal(45f, Z("Rudder"), 1);
        Assert.True(Sub.getCurrentRudder() > 0.1f);
    }

    [Fact]
    public void TheDepthDialArrowsAndPeriscopeKeySetTheDepthWhileAirAndBatteryDrainBelow()
    {
        NewPatrol("key Alpha2", "drag Depth Target -85 -31", "wait 30"); // the dial at 110 degrees: 80 feet
        Assert.True(Sub.isUnderWater());
        // The depth is negative below the surface; after 30 seconds it lies between -58 and -82.
        Assert.InRange(Sub.getCurrentDepth(), -82f, -58f);
        // The Depth Current needle turns half a degree per unit of depth from 150: at -70 it reads
        // 150 - 35 = 115.
        Assert.Equal(150f - Mathf.Abs(Sub.getCurrentDepth()) / 2f, Z("Depth Current"), 1);
        Assert.True(Sub.getAirPercent() < 100f && Sub.getBatteryPercent() < 100f);

        // Key P moves the target dial to 124 degrees at once, before any wait.
        TestGame.Play("key P");
        Assert.Equal(124f, Z("Depth Target"), 1);
        // Surfaced, the air level rises again within 5 seconds.
        TestGame.Play("hold UpArrow 3", "wait 30");
        Assert.False(Sub.isUnderWater());
        float air = Sub.getAirPercent();
        TestGame.Play("wait 5");
        Assert.True(Sub.getAirPercent() > air);

        TestGame.Play("key F1", "wait 2"); // on the map the time warp holds
        TestGame.Find<Session>("Session").setTimeWarp(32);
        TestGame.Play("key P", "wait 1");
        Sub.transform.Translate(0f, -0.5f, 0f); // carried 29 ft past the set depth, as a long frame can
        TestGame.Play("wait 0.1");
        // Within 0.1 seconds the boat is back between -54 and -58, so an overshoot taken in one
        // frame is pulled back, not kept.
        Assert.InRange(Sub.getCurrentDepth(), -58f, -54f);
        // a depth set during the map travel is where the boat is when the travel stops
        TestGame.Play("mouse 740 300", "press", "release", "wait 2", "key P", "wait 1", "key F3", "wait 1");
        // The same range after the map travel and the return to the outer view shows that the set
        // depth was kept.
        Assert.InRange(Sub.getCurrentDepth(), -58f, -54f);
    }

    [Fact]
    public void PeriscopeAndUzoTurnAndZoomWithTheirCompassClockAndOverlays()
    {
        // Dragging the UZO view 100 pixels left and clicking its zoom once turn and zoom the UZO
        // camera.
        NewPatrol("key F6", "wait 1", "drag UZO View -100 0", "click UZO Zoom");
        Camera uzo = TestGame.Find<Camera>("UZO Camera");
        Assert.Equal(160f, uzo.transform.localEulerAngles.y, 1);
        // With the boat heading 90 at the start of the patrol, the compass reads 360 - 90 - 160 =
        // 110, the same formula that is checked for the periscope below.
        Assert.Equal(110f, Z("Compass Periscope"), 1);
        // One click gives a field of view of 30 with the zoom 2 sprite.
        Assert.Equal(30f, uzo.fieldOfView);
        Assert.Contains("UZO Zoom  sprite=button_zoom_2", TestGame.Play("show UZO Zoom"));

        // Key P and 40 seconds take the boat to periscope depth before F5 opens the periscope, and
        // a drag of 100 pixels right turns it to 200.
        TestGame.Play("key P", "wait 40", "key F5", "wait 2", "drag Periscope View 100 0");
        Camera periscope = TestGame.Find<Camera>("Periscope Camera");
        Assert.Equal(200f, periscope.transform.localEulerAngles.y, 1);
        // Holding at x 560 for a second turns the periscope down by some 20 degrees, to between
        // 178 and 180.
        TestGame.Play("mouse 560 560", "press", "wait 1", "release");
        Assert.InRange(periscope.transform.localEulerAngles.y, 178f, 180f);
        // Holding at x 720 for two seconds turns it up by some 40 degrees, to about 220.
        TestGame.Play("mouse 720 560", "press", "wait 2", "release");
        Assert.InRange(periscope.transform.localEulerAngles.y, 219f, 221f);
        // The periscope compass takes both the boat's heading and the periscope's yaw off 360.
        Assert.Equal(360f - Sub.getAngle() - periscope.transform.localEulerAngles.y, Z("Compass Periscope"), 1);
        TestGame.Play("click Periscope Zoom", "click Periscope Zoom", "click Periscope Zoom");
        // Three clicks give 7.5 and the zoom 8 sprite; like 30 at zoom 2, this is 60 divided by
        // the factor on the sprite.
        Assert.Equal(7.5f, periscope.fieldOfView);
        // A bare show lists the whole scene, so one output covers the zoom sprite, the overlay,
        // the clock and the heading scale.
        string shown = TestGame.Play("show");
        Assert.Contains("Periscope Zoom  sprite=button_zoom_8", shown);
        Assert.Contains("Periscope Overlay", shown);
        Assert.Contains("Clock Hours", shown);
        Assert.Contains("Heading  sprite=skala360", shown);
    }

    [Fact]
    public void ResourceDigitsFallWithWarningsBelowThirtyPercentAndRunningOutEndsThePatrol()
    {
        // the levels are set just above the marks: used up in play they would take game hours
        NewPatrol("key Alpha5", "wait 2");
        // The engine is private to the submarine and is reached through its _engine field.
        object engine = Field(Sub, "_engine");
        SetField(engine, "_dieselOil", 132000100);
        string shown = TestGame.Play("wait 2", "show");
        // Two seconds of running after the level is set bring the display to 2 and 9.
        Assert.Contains("Diesel Left Digit  text=\"2\"", shown);
        Assert.Contains("Diesel Right Digit  text=\"9\"", shown);
        // The warning is found by its text among all objects; the null-conditional operator skips
        // objects without a text mesh.
        GameObject warning = PlayerLoop.Objects().Find(go => go.GetComponent<tk2dTextMesh>()?.text == "Sir, we're low on fuel!");
        // A screen point within the screen height shows that the warning is in view, not only
        // present in the scene.
        Assert.InRange(Host.Program.ScreenPoint(warning).y, 0f, Screen.height);

        // Diving puts the boat on battery and air, the two levels set next.
        TestGame.Play("hold DownArrow 10", "wait 30");
        // Both levels are set just over 30, so 3 seconds of use take them under, turning the left
        // digits to 2 and raising both warnings.
        SetField(engine, "_batteryPercent", 30.02f);
        SetField(Sub, "_airPercent", 30.001f);
        shown = TestGame.Play("wait 3", "show");
        Assert.Contains("Battery Left Digit  text=\"2\"", shown);
        Assert.Contains("Air Left Digit  text=\"2\"", shown);
        Assert.Contains("Sir, we're low on battery!", shown);
        Assert.Contains("Sir, we're low on compressed air!", shown);

        // Battery at 0.02 runs out within 5 seconds, and the StateManager moves to the patrol's
        // game over state.
        SetField(engine, "_batteryPercent", 0.02f);
        TestGame.Play("wait 5");
        Assert.True(Sub.ranOutOfResources());
        Assert.Equal(StateManager.State.GAME_PATROL_GAME_OVER, TestGame.Find<StateManager>("StateManager").getCurrentState());
    }
}
