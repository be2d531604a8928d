// The "game" scene, built in code: the submarine, the sea, sky and islands, the cameras of each view, the game's
// managers, and the HUD (2D Toolkit sprites and texts anchored to the HUD camera, x, y pixels from the centre
// of the 1280 x 720 screen). Art and sound are blank placeholders.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class GameScene
    {
        /// <summary>
        /// Steps run in this order because later ones look objects up by name with GameObject.Find,
        /// which returns null for anything not yet made and for inactive objects. Managers needs
        /// us_balao from World. Views needs the cameras and ViewStateManager from Managers and
        /// Islands from World. Buttons needs Heading from Views and Compass Periscope from
        /// Instruments. SystemPanel needs System View from Views. A reordered step throws a
        /// NullReferenceException when it reads the missing object. FillBlanks runs after all the
        /// others.
        /// </summary>
        public static void Build()
        {
            World();
            Managers();
            Views();
            Instruments();
            Buttons();
            SystemPanel();
            Dialogs();
            FillBlanks();
        }

        // The sea, the sky, the islands and the submarine.
        static void World()
        {
            GameObject sky = Obj("Sky Dome", null, typeof(TOD_Sky), typeof(TOD_Time)).Tagged("Sky Dome");
            // The time-of-day cycle starts at hour 10 of its first day; the Cycle object is
            // replaced whole, so any field not named here keeps the value a new
            // TOD_CycleParameters starts with.
            sky.Get<TOD_Sky>().Cycle = new TOD_CycleParameters { Hour = 10f, Day = 1, Month = 1, Year = 1942 };
            Obj("Sky Dome Light", null, typeof(Light)).Tagged("Sky Dome Light");
            Obj("Ocean", null, typeof(Ceto.Ocean), typeof(Ceto.WaveSpectrum));
            Obj("Water", null, typeof(MeshRenderer), typeof(Water));
            Obj("Water Below", null, typeof(MeshRenderer), typeof(WaterBelow));
            Obj("Water Transition Periscope", null, typeof(ripplePeriscope));
            Obj("Rain", null, typeof(ParticleSystem));
            Obj("Midway", null, typeof(MeshRenderer)).Tagged("Midway").At(0f, 0f, 40f);
            Obj("American Airplane", null, typeof(AmericanAirplane)).At(0f, 3f, 60f);
            // Made inactive at z -500, so GameObject.Find cannot reach it by name until something
            // activates it.
            Obj("Japanese Airplane", null, typeof(JapaneseAirplane)).At(0f, 3f, -500f).Inactive();

            // The islands are made as children of the IslandsManager object, which Views later
            // gives its map icon.
            GameObject islands = Obj("Islands", null, typeof(IslandsManager));
            Island("Island Wake", Constants.ISLAND.WAKE, new Vector2(Constants.WAKE_POSITION_X, Constants.WAKE_POSITION_Y), islands.transform);
            Island("Island Marcus", Constants.ISLAND.MARCUS, new Vector2(Constants.ISL_MARCUS_X, Constants.ISL_MARCUS_Y), islands.transform);

            // A hair below y = 0; gravity is off on its body, so physics alone will not move it up
            // or down.
            GameObject sub = Obj("us_balao", null, typeof(Rigidbody), typeof(BoxCollider)).Tagged("Player").At(0f, -0.01f, 0f);
            sub.transform.eulerAngles = new Vector3(0f, 90f, 0f); // the bow (-forward) to world -x, the map's +x: the training merchant dead ahead
            // The collider is long along local z (5.4, so ±2.7), which holds the two end nodes set
            // to ±2.5 below.
            sub.Get<BoxCollider>().size = new Vector3(0.55f, 0.6f, 5.4f);
            Rigidbody body = sub.Get<Rigidbody>();
            body.useGravity = false;
            body.mass = 1000f;
            body.inertia = 180f; // tuned: full rudder at flank turns about 1.7 degrees a second, a turning circle near 700 m
            body.angularDrag = 2f;
            // Path is called for each of these hierarchy paths. The transform.Find calls just
            // below, the Bridge, UZO, Gun and Periscope cameras in Managers, and Heading's cannon
            // in Buttons all look these paths up. transform.Find gives null for a path that does
            // not exist, so renaming one here breaks those lookups.
            foreach (string part in new[] { "ROOT/schraube1", "ROOT/schraube2", "ROOT/bug", "ROOT/kanone", "ROOT/turm", "periskope",
                "ROOT/aufbauten", "ROOT/heck", "ROOT/radar", "ROOT/tiefenruderl", "ROOT/tiefenruderr", "ROOT/rudder",
                "ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen/us_balao_kanone_gabel/ROOT/auf/us_balao_kanone_verschluss/ROOT/rohr/us_balao_kanone_rohr/ROOT/schuss" })
                sub.Path(part);
            // ROOT/bug and ROOT/heck go to the two ends of the hull, 2.5 either side of the
            // centre; by the yaw comment above, -z is the bow end, so ROOT/bug sits at the bow.
            sub.transform.Find("ROOT/bug").localPosition = new Vector3(0f, 0f, -2.5f);
            sub.transform.Find("ROOT/heck").localPosition = new Vector3(0f, 0f, 2.5f);
            // ROOT/turm and ROOT/kanone sit on the bow half, raised 0.35 and 0.2. The Bridge and
            // UZO cameras hang on turm and the Gun camera on kanone, so moving these nodes moves
            // those views.
            sub.transform.Find("ROOT/turm").localPosition = new Vector3(0f, 0.35f, -0.3f);
            sub.transform.Find("ROOT/kanone").localPosition = new Vector3(0f, 0.2f, -1.0f);
            // These are children of the submarine, so they move and turn with it.
            Obj("Hide Particles Plane", sub.transform, typeof(HideParticlesPlane));
            Obj("Submarine Mesh", sub.transform, typeof(MeshRenderer));
            Obj("Sub Cannon Mesh 1", sub.transform, typeof(MeshRenderer));
            Obj("Sub Cannon Mesh 2", sub.transform, typeof(MeshRenderer));
            // Submarine is added last, after body, collider and nodes are in place; its camera,
            // light, foam trail and depth target fields are filled later, in Managers and
            // Instruments.
            sub.Add<Submarine>();
        }

        /// <summary>
        /// The mesh is made a child of the island, so it moves along when IslandsManager places the
        /// island; _pos carries the map x, y as a Vector2, apart from the far-off world position.
        /// </summary>
        static void Island(string name, Constants.ISLAND which, Vector2 pos, Transform parent)
        {
            // out of the way until IslandsManager places it near the submarine
            GameObject island = Obj(name, parent, typeof(Island)).At(0f, 0f, 100000f);
            island.Get<Island>()._island = which;
            island.Get<Island>()._pos = pos;
            GameObject mesh = Obj("Island Mesh", island.transform, typeof(MeshCollider), typeof(MeshRenderer));
            mesh.Get<MeshCollider>().size = new Vector3(170f, 10f, 170f);
        }

        static void Managers()
        {
            HudCamera();
            Obj("Session", null, typeof(Session));
            Obj("StateManager", null, typeof(StateManager));
            Obj("ViewStateManager", null, typeof(ViewStateManager));
            Obj("DialogManager", null, typeof(DialogManager));
            // Only the empty object is made here. Its ShipsManager component is added at the end
            // of this method, directly before its twelve prefab fields are filled.
            GameObject ships = Obj("ShipsManager");
            Obj("Weather", null, typeof(Weather));
            Obj("Patrol Area", null, typeof(PatrolArea));
            Obj("StatusMessageList", null, typeof(StatusMessageList));
            Obj("KeyboardHandler", null, typeof(KeyboardHandler));
            Obj("Game Over Music", null, typeof(AudioSource));
            Obj("Results Music", null, typeof(AudioSource));
            // Each sound gets its own object, named "Audio " plus the sound, e.g. "Audio Dive
            // Siren".
            foreach (string name in new[] { "E Machine Start", "Inside Diesel Loop", "Inside Ambient Loop", "Torpedo Launch Bridge",
                "Torpedo Launch", "Periscope Up Down", "Under Water Ambient", "Surfaced Ambient", "Fire Gun", "Gun Reload",
                "Outside Diesel Loop", "Torpedo Switch", "Change Depth", "Dive Siren", "To Surface", "Engine Telegraph",
                "Incoming Shell", "Rain", "Negative Flooding", "Secure From Battle Stations", "New Attack Run",
                "Silent Running", "Depth Charge", "Periscope Turn", "Periscope Turn Click" })
                Audio("Audio " + name);

            // The cameras of the 3D views and the scripts that move them: the outer and free cameras on rigs that
            // follow the submarine, the others on the submarine itself, turned by their own scripts.
            Transform sub = GameObject.Find("us_balao").transform;
            // With a null parent the rig stays at the scene root; the offset puts the camera 1 up
            // and 6 back along the script holder's local axes.
            Rig("Main Camera", typeof(MainCamera), null, new Vector3(0f, 1f, -6f));
            // the outer camera looks from astern and above, as MainCamera's limits (pitch 300..60, pivot at 180) expect
            GameObject.Find("Main Camera Pivot").transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            // Pitching the holder 20 degrees down turns the offset with it: (0, 1, -6) becomes
            // about (0, 3.0, -5.3), so the camera sits some 3 above and 5.3 behind the pivot and
            // looks 20 degrees downward. 20 lies inside MainCamera's 300..60 band.
            GameObject.Find("Main Camera Script").transform.localEulerAngles = new Vector3(20f, 0f, 0f);
            // The free camera has the same rig shape and offset but keeps pivot and pitch at zero.
            Rig("Free Camera", typeof(FreeCamera), null, new Vector3(0f, 1f, -6f));
            // Parented to ROOT/turm with no offset, so the bridge view starts at that node and
            // rides with the hull.
            Rig("Bridge Camera", typeof(BridgeCamera), sub.Find("ROOT/turm"), Vector3.zero);
            Rig("Inner Camera", typeof(InnerCamera), sub.Find("ROOT/aufbauten"), Vector3.zero);
            // Heights are above each node: 0.6 over periskope, 0.2 over ROOT/turm for the UZO, and
            // 0.1 over ROOT/kanone for the gun.
            OnSubmarine("Periscope Camera", typeof(PeriscopeCamera), sub.Find("periskope"), 0.6f);
            OnSubmarine("UZO Camera", typeof(UzoCamera), sub.Find("ROOT/turm"), 0.2f);
            OnSubmarine("Gun Camera", typeof(GunCamera), sub.Find("ROOT/kanone"), 0.1f);
            // Tagged only after Rig has made it; the other rigs' script holders get no tag.
            GameObject.Find("Main Camera Script").Tagged("Main Camera Script");
            Cameras cameras = Obj("Cameras", null, typeof(Cameras)).Get<Cameras>();
            // The rig parts carry " Rig", " Pivot" and " Script" suffixes, so these names find the
            // camera objects themselves.
            cameras._mainCamera = GameObject.Find("Main Camera");
            cameras._bridgeCamera = GameObject.Find("Bridge Camera");
            cameras._periscopeCamera = GameObject.Find("Periscope Camera");
            cameras._uzoCamera = GameObject.Find("UZO Camera");
            cameras._gunCamera = GameObject.Find("Gun Camera");
            cameras._innerCamera = GameObject.Find("Inner Camera");
            cameras._freeCamera = GameObject.Find("Free Camera");
            // The Submarine component was added at the end of World, so this Get finds it.
            Submarine submarine = sub.gameObject.Get<Submarine>();
            submarine._mainCamera = GameObject.Find("Main Camera").Get<Camera>();
            submarine._periscopeCamera = GameObject.Find("Periscope Camera").Get<Camera>();
            // The light is a child of the submarine; the three foam trails stay at the scene root.
            submarine._subLight = Obj("Sub Light", sub, typeof(Light));
            submarine._foamTrailOverlay = Obj("Foam Trail", null, typeof(Ceto.AddFoamTrail));
            submarine._foamTowerTrailOverlay = Obj("Foam Tower Trail", null, typeof(Ceto.AddFoamTrail));
            submarine._foamPeriscopeTrailOverlay = Obj("Foam Periscope Trail", null, typeof(Ceto.AddFoamTrail));

            ShipsManager manager = ships.Add<ShipsManager>();
            manager._ijnBattleship = Prefabs.Ship("IJN Battleship");
            manager._ijnCarrier = Prefabs.Ship("IJN Carrier");
            manager._ijnDestroyer = Prefabs.Ship("IJN Destroyer");
            manager._ijnFishingBoatA = Prefabs.Ship("IJN Fishing Boat A");
            manager._ijnGunboat = Prefabs.Ship("IJN Gunboat");
            manager._ijnHeavyCruiser = Prefabs.Ship("IJN Heavy Cruiser");
            manager._ijnKaidaiSubmarine = Prefabs.Ship("IJN Kaidai Submarine");
            manager._ijnLightCruiser = Prefabs.Ship("IJN Light Cruiser");
            manager._ijnMediumFreighterA = Prefabs.Ship("IJN Medium Freighter A");
            manager._ijnSmallFreighterB = Prefabs.Ship("IJN Small Freighter B");
            manager._ijnTankerA = Prefabs.Ship("IJN Tanker A");
            manager._ijnTroopTransporter = Prefabs.Ship("IJN Troop Transporter");
        }

        /// <summary>
        /// Every view camera is tagged MainCamera and given the fog and time-of-day camera
        /// components. Setting parent keeps the world position, so the callers then set
        /// localPosition to place the camera against its parent.
        /// </summary>
        static GameObject ViewCamera(string name, Transform parent, System.Type script)
        {
            GameObject camera = Host.Build.ViewCamera(name).Tagged("MainCamera");
            camera.transform.parent = parent;
            camera.Add<DynamicFogAndMist.DynamicFog>();
            camera.Add<TOD_Camera>();
            return camera;
        }

        // A camera on a rig (rig, pivot, script, camera) that its script turns and moves.
        static void Rig(string name, System.Type script, Transform parent, Vector3 offset)
        {
            Transform rig = Obj(name + " Rig", parent).transform;
            rig.localPosition = Vector3.zero;
            Transform pivot = Obj(name + " Pivot", rig).transform;
            pivot.localPosition = Vector3.zero;
            GameObject holder = Obj(name + " Script", pivot);
            holder.transform.localPosition = Vector3.zero;
            GameObject camera = ViewCamera(name, holder.transform, script);
            camera.transform.localPosition = offset;
            // The script is added first so that GetComponent can find it by its type name; its
            // public _camera field is then set by reflection. A script type with no public field
            // named _camera makes GetField return null and this line throw.
            holder.AddComponent(script);
            script.GetField("_camera").SetValue(holder.GetComponent(script.Name), camera.Get<Camera>());
        }

        // A camera on the submarine that its own script turns: it looks over the bow at a local yaw of 180.
        static void OnSubmarine(string name, System.Type script, Transform parent, float height)
        {
            GameObject camera = ViewCamera(name, parent, script);
            camera.transform.localPosition = new Vector3(0f, height, 0f);
            camera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            // Unlike Rig, the script goes on the camera object itself, which sits straight on the
            // node; it is wired to _camera by the same reflection, with the same need for a public
            // _camera field.
            camera.AddComponent(script);
            script.GetField("_camera").SetValue(camera.GetComponent(script.Name), camera.Get<Camera>());
        }

        // The full-screen views and overlays of the HUD.
        static void Views()
        {
            // The detail map, markers and scales below are parented to Map View, so they move with
            // it and are shown or hidden with it; the other views are top-level.
            GameObject map = Sprite("Map View", 0f, 0f, null, typeof(ScreenShaker), typeof(Map));
            // Resources.Load gives null when no asset of that name exists, and that leaves
            // _circleText null.
            Sprite("Map Detail View", 0f, 0f, map.transform, typeof(MapDetail)).Get<MapDetail>()._circleText =
                (GameObject)UnityEngine.Resources.Load("Detail Map Circle Text");
            Sprite("System View", 0f, 0f, null, typeof(ScreenShaker), typeof(SystemView), typeof(ShowSystemOverlay));
            Sprite("Command Center View", 0f, 0f, null, typeof(CommandCenterView));
            Sprite("Periscope View", 0f, 0f, null, typeof(PeriscopeView));
            Sprite("UZO View", 0f, 0f, null, typeof(UzoView));
            // Two DeepView objects are each told a different camera: this one the outer Main
            // Camera, the next one the Free Camera.
            Sprite("Deep View", 0f, 0f, null, typeof(DeepView)).Get<DeepView>()._mainCamera = GameObject.Find("Main Camera").Get<Camera>();
            Sprite("Deep View Free", 0f, 0f, null, typeof(DeepView)).Get<DeepView>()._mainCamera = GameObject.Find("Free Camera").Get<Camera>();
            Sprite("Log View", 0f, 0f, null, typeof(LogView));
            Text("Log View Text", -300f, 200f, null, typeof(LogViewText));
            Sprite("FaderBack", 0f, 0f, null, typeof(FaderBack));
            Sprite("FaderFront", 0f, 0f, null, typeof(FaderFront));
            // The faders are handed to ViewStateManager only after both exist.
            ViewStateManager views = GameObject.Find("ViewStateManager").Get<ViewStateManager>();
            views._faderBack = GameObject.Find("FaderBack").Get<FaderBack>();
            views._faderFront = GameObject.Find("FaderFront").Get<FaderFront>();

            Sprite("Periscope Overlay", 0f, 0f, null, typeof(ShowPeriscopeOverlay));
            Sprite("Periscope Not UZO Overlay", 0f, 0f, null, typeof(ShowPeriscopeNotUzoOverlay));
            Sprite("Gun View Overlay", 0f, 0f, null, typeof(ShowInGunView));
            Sprite("Gun Crosshair", 0f, 0f, null, typeof(GunCrosshair));
            // The gun load bar and its ammunition text share the row y = -280, with the text 80 to
            // the right.
            Sprite("Gun Load Bar", 0f, -280f, null, typeof(GunLoadBar));
            Text("Gun Ammunition", 80f, -280f, null, typeof(GunAmmunition));
            Text("Target Info", 0f, 200f, null, typeof(TargetInfo));
            Sprite("Target Lead Angle", 0f, 160f, null, typeof(TargetLeadAngle));
            Sprite("Target Lead Angle Line", 0f, 0f, null, typeof(TargetLeadAngleLine));
            // Heading sits near the top edge (the screen's half height is 360); its cameras and
            // cannon are given to it in Buttons.
            Clipped("Heading", 0f, 330f, null, typeof(Heading));

            Sprite("Map Player Position", 0f, 0f, map.transform, typeof(MapPlayerPosition));
            Sprite("Map Player Course", 0f, 0f, map.transform, typeof(MapPlayerCourse));
            Sprite("Map Target Sector", 0f, 0f, map.transform, typeof(MapTargetSector));
            Text("Map Target Text", 0f, -300f, map.transform, typeof(MapTargetText));
            Sprite("Map Show Scale", 0f, -250f, map.transform, typeof(MapShowScale));
            Sprite("Detail Map Current Target", 0f, 0f, map.transform, typeof(DetailMapCurrentTarget));
            // There are five DetailMapShowScale objects in all: this one and four numbered 0 to 3,
            // all at y = 290.
            Sprite("Detail Map Show Scale", 0f, 290f, map.transform, typeof(DetailMapShowScale));
            for (int i = 0; i < 4; i++)
                Sprite("Detail Map Scale " + i, 0f, 290f, map.transform, typeof(DetailMapShowScale));
            // Its renderer is turned off, so the sprite only marks a position; IslandsManager gets
            // it as its map icon position.
            Sprite("Map Island Position", 0f, 0f, map.transform).Get<MeshRenderer>().enabled = false;
            GameObject.Find("Islands").Get<IslandsManager>()._mapIconPosition = GameObject.Find("Map Island Position");
            Sprite("Wheel In Detail Map", 450f, -200f, null, typeof(ShowWheelInDetailMap));
            Sprite("Hide In Map Mode", 0f, -300f, null, typeof(HideInMapMode));
            Obj("Status Messages Anchor");
        }

        // Clock, calendar, compasses, gauges and digits.
        static void Instruments()
        {
            // The clock hands are children of the clock and share its centre (-100, 100); the
            // AM/PM text sits 30 below.
            GameObject clock = Sprite("Clock", -100f, 100f, null, typeof(ShowClock));
            Sprite("Clock Hours", -100f, 100f, clock.transform, typeof(ClockHours));
            Sprite("Clock Minutes", -100f, 100f, clock.transform, typeof(ClockMinutes));
            Sprite("Clock Seconds", -100f, 100f, clock.transform, typeof(ClockSeconds));
            Text("Clock AM PM", -100f, 70f, clock.transform, typeof(ClockAMPM));
            GameObject calendar = Sprite("Calendar", 480f, 280f, null, typeof(ShowCalendarAndTimeWarp));
            // Calendar digits come in pairs 15 apart (420/435, 460/475, 500/515). The row at y =
            // 280 holds day, month and year; the row 30 below holds hours and minutes.
            Text("Clock Day Left Digit", 420f, 280f, calendar.transform, typeof(ClockDayLeftDigit));
            Text("Clock Day Right Digit", 435f, 280f, calendar.transform, typeof(ClockDayRightDigit));
            Text("Clock Month Left Digit", 460f, 280f, calendar.transform, typeof(ClockMonthLeftDigit));
            Text("Clock Month Right Digit", 475f, 280f, calendar.transform, typeof(ClockMonthRightDigit));
            Text("Clock Year Left Digit", 500f, 280f, calendar.transform, typeof(ClockYearLeftDigit));
            Text("Clock Year Right Digit", 515f, 280f, calendar.transform, typeof(ClockYearRightDigit));
            Text("Clock Hours Left Digit", 420f, 250f, calendar.transform, typeof(ClockHoursLeftDigit));
            Text("Clock Hours Right Digit", 435f, 250f, calendar.transform, typeof(ClockHoursRightDigit));
            Text("Clock Minutes Left Digit", 460f, 250f, calendar.transform, typeof(ClockMinutesLeftDigit));
            Text("Clock Minutes Right Digit", 475f, 250f, calendar.transform, typeof(ClockMinutesRightDigit));
            Sprite("Time Warp", 560f, 280f, null, typeof(ShowTimeWarp));
            Text("Clock Time Warp Text", 560f, 250f, null, typeof(ClockTimeWarpText));

            Sprite("Compass", 300f, 300f, null, typeof(Compass));
            Sprite("Compass Periscope", 0f, 300f, null, typeof(CompassPeriscope));
            Sprite("Compass Ship", 300f, 300f, null, typeof(CompassShip));
            Text("Wheel Bearing", 0f, 270f, null, typeof(WheelBearing));
            Sprite("Depth Current", -150f, -200f, null, typeof(DepthCurrent));
            Sprite("Depth Target", -150f, -200f, null, typeof(DepthTarget)).Get<DepthTarget>()._camera = Hud;
            // Found by name right after it is made; us_balao comes from World.
            GameObject.Find("us_balao").Get<Submarine>()._depthTarget = GameObject.Find("Depth Target").Get<DepthTarget>();
            Sprite("Engine Telegraph Lever", 460f, -180f, null, typeof(EngineTelegraph)).Get<EngineTelegraph>()._camera = Hud;
            // Lever and arrow share one point, as do Rudder and Rudder Current, and Depth Current
            // and Depth Target.
            Sprite("Engine Telegraph Arrow", 460f, -180f, null, typeof(EngineTelegraphArrow));
            Text("Speed Knots", 460f, -60f, null, typeof(SpeedKnots));
            Sprite("Rudder", 150f, -200f, null, typeof(Rudder)).Get<Rudder>()._camera = Hud;
            Sprite("Rudder Current", 150f, -200f, null, typeof(RudderCurrent));
            Sprite("Air Gauge", -600f, 200f, null, typeof(SystemAir));
            // Each gauge has its left and right digits 30 below it, at x -610 and -595.
            Text("Air Left Digit", -610f, 170f, null, typeof(AirLeftDigit));
            Text("Air Right Digit", -595f, 170f, null, typeof(AirRightDigit));
            Sprite("Battery Gauge", -600f, 120f, null, typeof(SystemBattery));
            Text("Battery Left Digit", -610f, 90f, null, typeof(BatteryLeftDigit));
            Text("Battery Right Digit", -595f, 90f, null, typeof(BatteryRightDigit));
            Sprite("Fuel Gauge", -600f, 40f, null, typeof(SystemFuel));
            Text("Diesel Left Digit", -610f, 10f, null, typeof(DieselLeftDigit));
            Text("Diesel Right Digit", -595f, 10f, null, typeof(DieselRightDigit));
            Text("Hull", -600f, -20f, null, typeof(SystemHull));
            Sprite("Water Temperature", -600f, -60f, null, typeof(SystemWaterTemp));
            Text("FPSText", -560f, 340f, null, typeof(FPSText));

            // FWD stop watches: x = -620 + 40 i for i = 1..6 gives -580 to -380 at y = 330, with
            // each red and black pair on the same spot.
            for (int i = 1; i <= 6; i++)
            {
                Sprite("Stop Watch Red FWD " + i, -620f + 40f * i, 330f, null, typeof(StopWatch), typeof(StopWatchRed));
                Sprite("Stop Watch Black FWD " + i, -620f + 40f * i, 330f, null, typeof(StopWatchBlack));
            }
            // The AFT stop watches continue past them: -360 + 40 i gives -320 to -200.
            for (int i = 1; i <= 4; i++)
            {
                Sprite("Stop Watch Red AFT " + i, -360f + 40f * i, 330f, null, typeof(StopWatch), typeof(StopWatchRed));
                Sprite("Stop Watch Black AFT " + i, -360f + 40f * i, 330f, null, typeof(StopWatchBlack));
            }
            System.Type[] fwd = { typeof(TorpedoPanelFWD1), typeof(TorpedoPanelFWD2), typeof(TorpedoPanelFWD3),
                typeof(TorpedoPanelFWD4), typeof(TorpedoPanelFWD5), typeof(TorpedoPanelFWD6) };
            // Panels use i + 1, so each sits 30 below the stop watch with the same number: panel
            // FWD 1 at (-580, 300) lies under Stop Watch FWD 1 at (-580, 330).
            for (int i = 0; i < fwd.Length; i++)
                Sprite("Torpedo Panel FWD " + (i + 1), -620f + 40f * (i + 1), 300f, null, fwd[i]);
            System.Type[] aft = { typeof(TorpedoPanelAFT1), typeof(TorpedoPanelAFT2), typeof(TorpedoPanelAFT3), typeof(TorpedoPanelAFT4) };
            for (int i = 0; i < aft.Length; i++)
                Sprite("Torpedo Panel AFT " + (i + 1), -360f + 40f * (i + 1), 300f, null, aft[i]);
            Obj("Status Messages");
        }

        // The buttons of the HUD, each where its hit box meets no other.
        static void Buttons()
        {
            // The view buttons run along y = -330, 80 apart from -560 to -80; the menu button is
            // at the far right, x 600.
            Sprite("Button Map View", -560f, -330f, null, typeof(ButtonMapView));
            Sprite("Button System View", -480f, -330f, null, typeof(ButtonSystemView));
            Sprite("Button Outer View", -400f, -330f, null, typeof(ButtonOuterView));
            Sprite("Button Bridge View", -320f, -330f, null, typeof(ButtonBridgeView));
            Sprite("Button Periscope View", -240f, -330f, null, typeof(ButtonPeriscopeView));
            Sprite("Button UZO View", -160f, -330f, null, typeof(ButtonUzoView));
            Sprite("Button Gun View", -80f, -330f, null, typeof(ButtonGunView));
            Sprite("Button Menu", 600f, -330f, null, typeof(ButtonMenu));
            Sprite("Button Periscope Depth", -560f, -240f, null, typeof(ButtonPeriscopeDepth));
            Sprite("Button Map Zoom", -560f, -150f, null, typeof(ButtonMapZoom));
            Sprite("Button Map Add Point", -480f, -150f, null, typeof(ButtonMapAddPoint));
            Sprite("Button Map Undo", -400f, -150f, null, typeof(ButtonMapUndo));
            // The time warp buttons sit 60 apart at y = 320, above the calendar and Time Warp
            // sprites at y = 280.
            Sprite("Button Time Warp Minus", 460f, 320f, null, typeof(ButtonTimeWarpMinus));
            Sprite("Button Time Warp Reset", 520f, 320f, null, typeof(ButtonTimeWarpReset));
            Sprite("Button Time Warp Plus", 580f, 320f, null, typeof(ButtonTimeWarpPlus));
            Sprite("Button Gun Fire", 300f, 80f, null, typeof(ButtonGunFire));
            Sprite("Torpedo Fire Button", -420f, -20f, null, typeof(TorpedoFireButton)).Get<TorpedoFireButton>()._camera = Hud;
            Sprite("Torpedo Switch", -420f, 80f, null, typeof(TorpedoSwitch)).Get<TorpedoSwitch>()._camera = Hud;
            // Both cameras come from Managers by name; the zoom, turn, heading and compass
            // controls below all share these two.
            Camera periscope = GameObject.Find("Periscope Camera").Get<Camera>(), uzo = GameObject.Find("UZO Camera").Get<Camera>();
            PeriscopeZoom zoom = Sprite("Periscope Zoom", 560f, 150f, null, typeof(PeriscopeZoom)).Get<PeriscopeZoom>();
            zoom._camera = Hud;
            zoom._periscopeCamera = periscope;
            UzoZoom uzoZoom = Sprite("UZO Zoom", 560f, 60f, null, typeof(UzoZoom)).Get<UzoZoom>();
            uzoZoom._camera = Hud;
            uzoZoom._uzoCamera = uzo;
            ButtonPeriscopeLeft left = Sprite("Button Periscope Left", -100f, 200f, null, typeof(ButtonPeriscopeLeft)).Get<ButtonPeriscopeLeft>();
            left._camera = Hud;
            left._periscopeCamera = periscope;
            ButtonPeriscopeRight right = Sprite("Button Periscope Right", 100f, 200f, null, typeof(ButtonPeriscopeRight)).Get<ButtonPeriscopeRight>();
            right._camera = Hud;
            right._periscopeCamera = periscope;
            // Heading and Compass Periscope are looked up by name, so Views and Instruments must
            // already have run.
            Heading heading = GameObject.Find("Heading").Get<Heading>();
            heading._periscopeCamera = periscope;
            heading._uzoCamera = uzo;
            // This path is a prefix of the long cannon path set up in World; if the two differ,
            // Find gives null here.
            heading._cannon = GameObject.Find("us_balao").transform.Find("ROOT/kanone/us_balao_kanone_fuss/ROOT/drehen");
            CompassPeriscope compass = GameObject.Find("Compass Periscope").Get<CompassPeriscope>();
            compass._periscopeCamera = periscope;
            compass._uzoCamera = uzo;
            Sprite("Log View Button Engage Yes", -150f, -250f, null, typeof(LogViewButtonEngageYes));
            Sprite("Log View Button Engage No", 150f, -250f, null, typeof(LogViewButtonEngageNo));
        }

        // The System view's panel: for each system its background, bar and text.
        static void SystemPanel()
        {
            // Every system row is a child of the System View sprite made in Views.
            Transform panel = GameObject.Find("System View").transform;
            (string name, System.Type background, System.Type bar, System.Type text)[] systems =
            {
                ("FWD Torpedos", typeof(SystemFWDTorpedosBackground), typeof(SystemFWDTorpedosBar), typeof(SystemFWDTorpedosText)),
                ("AFT Torpedos", typeof(SystemAFTTorpedosBackground), typeof(SystemAFTTorpedosBar), typeof(SystemAFTTorpedosText)),
                ("Gun", typeof(SystemGunBackground), typeof(SystemGunBar), typeof(SystemGunText)),
                ("Midship", typeof(SystemMidshipBackground), typeof(SystemMidshipBar), typeof(SystemMidshipText)),
                ("Conning Tower", typeof(SystemConningTowerBackground), typeof(SystemConningTowerBar), typeof(SystemConningTowerText)),
                ("Electric Engine", typeof(SystemElectricEngineBackground), typeof(SystemElectricEngineBar), typeof(SystemElectricEngineText)),
                ("Diesel Engines", typeof(SystemDieselEnginesBackground), typeof(SystemDieselEnginesBar), typeof(SystemDieselEnginesText)),
                ("Batteries", typeof(SystemBatteriesBackground), typeof(SystemBatteriesBar), typeof(SystemBatteriesText)),
                ("Fuel Tank", typeof(SystemFuelTankBackground), typeof(SystemFuelTankBar), typeof(SystemFuelTankText)),
                ("Dive Planes", typeof(SystemDivePlanesBackground), typeof(SystemDivePlanesBar), typeof(SystemDivePlanesText)),
            };
            // Row i sits at y = 270 - 60 i: FWD Torpedos at 270, AFT at 210, down to Dive Planes
            // at -270 on the tenth row. The bar is Clipped and centred, with its label 200 to the
            // left.
            for (int i = 0; i < systems.Length; i++)
            {
                float y = 270f - 60f * i;
                Sprite("System " + systems[i].name + " Background", 0f, y, panel, systems[i].background);
                Clipped("System " + systems[i].name + " Bar", 0f, y, panel, systems[i].bar);
                Sprite("System " + systems[i].name + " Text", -200f, y, panel, systems[i].text);
            }
            // The amount texts sit on the first two rows, at 270 and 210, 200 to the right.
            Text("System FWD Torpedos Amount", 200f, 270f, panel, typeof(SystemFWDTorpedosAmountText));
            Text("System AFT Torpedos Amount", 200f, 210f, panel, typeof(SystemAFTTorpedosAmountText));
            // The four diesel sprites go at x 260, 300, 340 and 380 on y = -90, the row of Diesel
            // Engines (i = 6: 270 - 360).
            System.Type[] diesels = { typeof(SystemDiesel1), typeof(SystemDiesel2), typeof(SystemDiesel3), typeof(SystemDiesel4) };
            for (int i = 0; i < diesels.Length; i++)
                Sprite("System Diesel " + (i + 1), 260f + 40f * i, -90f, panel, diesels[i]);
        }

        // The in-game dialogs: menu, options and leave battle.
        static void Dialogs()
        {
            // All three dialogs are children of Dialog View: the in-game menu, the options and the
            // leave-battle confirmation.
            Transform view = Sprite("Dialog View", 0f, 0f, null, typeof(DialogView)).transform;
            Transform menu = Sprite("Menu in game", 0f, 0f, view).transform;
            Sprite("Dialog Button Resume", 0f, 100f, menu, typeof(DialogButtonResume));
            Sprite("Dialog Button Options", 0f, 0f, menu, typeof(DialogButtonOptions));
            Sprite("Dialog Button Quit", 0f, -100f, menu, typeof(DialogButtonQuit));
            Transform options = Sprite("Options in game", 0f, 0f, view).transform;
            Sprite("Dialog Button Music", -100f, 50f, options, typeof(DialogButtonOptionsMusic));
            Sprite("Dialog Button Sound", 100f, 50f, options, typeof(DialogButtonOptionsSound));
            Sprite("Dialog Button Options Close", 0f, -100f, options, typeof(DialogButtonOptionsClose));
            Transform leave = Sprite("Leave Battle", 0f, 0f, view).transform;
            // OK and Cancel sit 120 either side of centre, 100 below it.
            Sprite("Dialog Button Leave Battle OK", -120f, -100f, leave, typeof(DialogButtonLeaveBattleOK));
            Sprite("Dialog Button Leave Battle Cancel", 120f, -100f, leave, typeof(DialogButtonLeaveBattleCancel));
        }
    }
}
