/*
 * Runs the navigation map during patrol play. Each frame it shows or hides the map sprite and a
 * scale bar according to game state and view, swaps day and night artwork, and places the Midway
 * object when the submarine is close to it. It also turns a fresh left click on the map into a new
 * target for the submarine. Start finds scene components by object name and builds the two
 * scale-bar lines once. Awake arms _initialCall so the first visible map frame ignores input.
 * Update fills _grid from the click, checkForIslandAndValidateCoordinate may rewrite it and
 * returns an island tag, and Update passes both to the submarine's setTargetSector.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class Map : MonoBehaviour {
    private Session _session;
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private DialogManager _dialogManager;
    /// <summary>
    /// Used for two things: Vectrosity projects the scale-bar lines through this camera, and Update
    /// parks it far below the scene whenever the map view is not shown.
    /// </summary>
    private Camera _tk2dCamera;
    private tk2dSprite _sprite;
    private StateManager _stateManager;

    /// <summary>
    /// Edge detector for the left button, so that one press sets at most one target. It must see a
    /// release, which sets it back to false, before the next press counts.
    /// </summary>
    private bool _mousePressed;

    private bool _initialCall;

    /// <summary>
    /// Scene object tagged "Midway". It is shown only while the submarine is within 4 map units of
    /// _midwayPosOnMap.
    /// </summary>
    private GameObject _midway;
    private Vector2 _midwayPosOnMap;

    /// <summary>
    /// Last click in reference-screen pixels relative to the map sprite's screen position.
    /// checkForIslandAndValidateCoordinate may overwrite it before it is handed to the submarine.
    /// </summary>
    private Vector2 _grid;

    /// <summary>
    /// Scale bar drawn at the bottom centre of the screen: a one-pixel outline plus a thick
    /// three-colour bar inside it.
    /// </summary>
    private VectorLine _scaleRect;
    private VectorLine _scaleLine;

    // Use this for initialization
    void Start () {
        // Each lookup is by exact object name. If an object is missing, Find returns null and the
        // GetComponent call throws.
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _session = GameObject.Find("Session").GetComponent<Session>();

        _sprite = GetComponent<tk2dSprite>();

        // Kept hidden until Update confirms the map view is active.
        gameObject.GetComponent<Renderer>().enabled = false;

        _midway = GameObject.FindWithTag("Midway");
        // Update measures the distance between this point and getMapPosition, so both must be in
        // the same map coordinate space.
        _midwayPosOnMap = new Vector2(Constants.MIDWAY_POSITION_X, Constants.MIDWAY_POSITION_Y);

        _stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();

        VectorLine.SetCamera3D(_tk2dCamera);
        Color32 black = new Color32(0, 0, 0, 255);
        // Sizes are authored for a screen Constants.SCREEN_Y pixels high and scaled to the real
        // height. For example, at twice that height, offset becomes 96 px, so the bar spans 192
        // px.
        float offset = 48.0f * Screen.height / Constants.SCREEN_Y;
        float offsetLine = 16.0f * Screen.height / Constants.SCREEN_Y;
        float scaleRectTop = 10.0f * Screen.height / Constants.SCREEN_Y;
        float scaleLineY = 12.0f * Screen.height / Constants.SCREEN_Y;
        float scaleRectBottom = 14.0f * Screen.height / Constants.SCREEN_Y;
        List<Vector3> points = new List<Vector3>();

        // Five points trace a closed rectangle because the last point repeats the first. It spans
        // centre ± offset horizontally, between scaleRectTop and scaleRectBottom measured up from
        // the screen bottom, at depth 3.2.
        _scaleRect = new VectorLine("Scale Rect", points, 1.0f, LineType.Continuous);
        _scaleRect.SetColor(black);
        // The world positions are fixed from the camera's pose at Start. Update returns the camera
        // to the origin while the map is shown, so the bar lines up with the screen only if the
        // camera is there at Start.
        _scaleRect.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f - offset, scaleRectTop,
            3.2f)));
        _scaleRect.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f + offset, scaleRectTop,
            3.2f)));
        _scaleRect.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f + offset, scaleRectBottom,
            3.2f)));
        _scaleRect.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f - offset, scaleRectBottom,
            3.2f)));
        _scaleRect.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f - offset, scaleRectTop,
            3.2f)));

        // Four points make three segments, and SetColors gives one colour per segment: black,
        // white, black. At reference height the segments run -48 to -16, -16 to 16, and 16 to 48
        // px, so each is 32 px. The depth of 3.25 places the bar just behind the outline.
        _scaleLine = new VectorLine("Scale Line", new List<Vector3>(), 5.0f, LineType.Continuous);
        List<Color32> colors = new List<Color32>();
        colors.Add(new Color32(0, 0, 0, 255));
        colors.Add(new Color32(255, 255, 255, 255));
        colors.Add(new Color32(0, 0, 0, 255));
        _scaleLine.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f - offset, scaleLineY,
            3.25f)));
        _scaleLine.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f - offsetLine, scaleLineY,
            3.25f)));
        _scaleLine.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f + offsetLine, scaleLineY,
            3.25f)));
        _scaleLine.points3.Add(_tk2dCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2.0f + offset, scaleLineY,
            3.25f)));
        _scaleLine.SetColors(colors);
    }

    private void Awake() {
        // Awake runs before Start, so both flags are set before the first Update.
        _mousePressed = false;
        //This variable is needed to prevent the following problem: When leaving the torpedo-,
        //the TDC- or the Bearing-View and entering the Map-View, the exit-mouseclick beeing registered
        //in the Map-View although the view is just getting visible. So we skip the mouse-check in the first 
        //view-update-call. The same effect occurs when setting the dive-depth and altitude-values with the
        //plus and minus buttons on the PeriscopeView.
        _initialCall = true;
    }

    void Update () {
        // Outside GAME_PATROL_ACTION the method returns before touching anything, so renderer,
        // lines and camera keep whatever state they had last frame.
        StateManager.State currentState = _stateManager.getCurrentState();

        if (currentState != StateManager.State.GAME_PATROL_ACTION) {
            return;
        }

        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isViewState = viewState == ViewStateManager.State.MapView;
        bool isDetailMapActive = _submarine.isInDetailMap();
        bool dialogActive = _dialogManager.showDialog();

        if (!isViewState) {
            // The camera is moved 1000 units down rather than disabled. _initialCall is re-armed
            // so the frame that next shows the map ignores the mouse.
            _tk2dCamera.transform.position = new Vector3(0.0f, -1000.0f, 0.0f);
            gameObject.GetComponent<Renderer>().enabled = false;
            _scaleLine.active = false;
            _scaleRect.active = false;
            _initialCall = true;
            return;
        }
        _tk2dCamera.transform.position = new Vector3(0.0f, 0.0f, 0.0f);

        // The detail map leaves the renderer as it was and only hides the scale bar. It also
        // re-arms _initialCall so the click that closed the detail map is not taken as a target.
        if (isDetailMapActive) {
            //We assume if we leave the DetailMap to the MapView, the pressed mouse button should
            //not be registered.
            _initialCall = true;
            _scaleLine.active = false;
            _scaleRect.active = false;
            return;
        }

        // Reached only in the plain map view with no detail map.
        gameObject.GetComponent<Renderer>().enabled = true;

        if (_session.isDay()) {
            _sprite.SetSprite("navigation_map");
        }
        else {
            _sprite.SetSprite("navigation_map_n");
        }

        //Mouse-Click should not be registered in the same view-update call where the Map-View is displayed.
        //This seems to happen when entering or leaving the Map-View.
        if (_initialCall) {
            _initialCall = false;

            //During the initialCall, we do not evaluate the mouse-click, but we need to assume the mouse hasn't
            //been released before, otherwise a new mouse-click would overwrite the existing _target-value.
            _mousePressed = true;
            // This early return also skips drawing the scale bar and updating Midway for this one
            // frame.
            return;
        }
        _scaleLine.active = true;
        _scaleRect.active = true;
        // Draw3D runs every visible frame so the lines are re-rendered through the camera at their
        // world positions.
        _scaleRect.Draw3D();

        _scaleLine.Draw3D();

        Vector2 subPos = _submarine.getMapPosition();
        // Both points are in map units, so the 4.0 threshold below is a map-unit radius.
        float distanceMidway = Vector2.Distance(subPos, _midwayPosOnMap);
        if (distanceMidway > 4.0f) {
            if (_midway.activeSelf) {
                _midway.SetActive(false);
            }
        }
        else {
            if (!(_midway.activeSelf)) {
                _midway.SetActive(true);
            }
            // Midway is repositioned only while time warp is above 1. At normal speed it keeps its
            // last world position.
            if (_session.getTimeWarp() > 1) {
                // Converts the map offset to world units: map pixels times MAP_KM_PER_PIXEL gives
                // km, times 1000 gives metres, and dividing by METER_PER_UNIT gives units. For
                // example, an offset of (2, 1) becomes (2000, 1000) * MAP_KM_PER_PIXEL /
                // METER_PER_UNIT, placed on the x/z plane at height 0.
                Vector2 mapStep = (_midwayPosOnMap - subPos)*1000.0f*Constants.MAP_KM_PER_PIXEL/Constants.METER_PER_UNIT;
                _midway.transform.position = new Vector3(mapStep.x, 0.0f, mapStep.y);
            }
        }

        // This return comes before both click branches, so while a dialog or a control has focus
        // neither a press nor a release is recorded.
        if (dialogActive || _submarine.isControlInFocus()) {
            return;
        }

        // _mousePressed is set before any bounds check. A click that is rejected below still has
        // to be released before another one counts.
        if (!_mousePressed && Input.GetMouseButton(0)) {
            _mousePressed = true;
            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;
            // Screen position of this map object's transform, which serves as the origin of _grid.
            Vector3 mapPosOnScreen = _tk2dCamera.WorldToScreenPoint(transform.position);
            float scale = Screen.height / Constants.SCREEN_Y;
            // The offset is divided by the height ratio to get back to reference pixels. For
            // example, with Screen.height twice SCREEN_Y, a click 100 px right of the map origin
            // gives _grid.x = 50.
            _grid = new Vector2((mouseX - mapPosOnScreen.x) / scale, (mouseY - mapPosOnScreen.y) / scale);

            // Wenn die X-Koordinate außerhalb der Navigationskarte liegt, dann keine Bewegung ausführen.
            // Die y-Koordinate prüfen wir in setTargetSector weil wir hier noch nicht alle y-Koordinaten
            // getrennt nach "Sektion" kennen        
            if (_grid.x < -470.0f || _grid.x > 470.0f) { 
                // Rejected clicks return without touching the submarine's waypoints or target.
                return;
            }

            // make sure that submarine does not "move" in the right hud bar
            if (_grid.x > 360.0f && _grid.y > 100.0f) {
                // Rejects the upper-right corner (x > 360 and y > 100), which is occupied by the
                // HUD bar.
                return;
            }
            // make sure that submarine does not "move" in the right hud bar
            if (_grid.y > 150.0f) {
                // Rejects any click higher than 150 reference pixels, whatever its x value.
                return;
            }

            // Must run before setTargetSector, because it can overwrite _grid and chooses the
            // island tag passed with it.
            Constants.ISLAND island = checkForIslandAndValidateCoordinate();
            // Existing waypoints are cleared, so the clicked point replaces the whole route.
            _submarine.removeAllWayPoints();
            // Time.time stamps when this target was set.
            _submarine.setTargetSector(_grid, island, Time.time);
        }
        else if (_mousePressed && !Input.GetMouseButton(0)) {
            // Releasing the button re-arms the press branch for the next click.
            _mousePressed = false;
        }
    }

    /// <summary>
    /// Tests _grid against one rectangle per island in a fixed order and acts only on the first
    /// rectangle that contains it. All bounds are strict, so a point exactly on an edge does not
    /// match. When a box matches, the method rewrites the _grid field in place and returns that
    /// island's tag. If no box matches, _grid is left untouched and NONE is returned.
    /// </summary>
    private Constants.ISLAND checkForIslandAndValidateCoordinate() {
        Constants.ISLAND retVal = Constants.ISLAND.NONE;

        // Wake is tested first. A point inside an overlap of two boxes is always assigned to the
        // earlier one.
        if (_grid.x > Constants.ISL_WAKE_X_MIN && _grid.x < Constants.ISL_WAKE_X_MAX && _grid.y > Constants.ISL_WAKE_Y_MIN && _grid.y < Constants.ISL_WAKE_Y_MAX) {
            if (_grid.x > Constants.ISL_WAKE_X_MIN) {
                _grid.x = Constants.ISL_WAKE_X_MIN;
            }
            if (_grid.x < Constants.ISL_WAKE_X_MAX) {
                _grid.x = Constants.ISL_WAKE_X_MAX;
            }
            if (_grid.y > Constants.ISL_WAKE_Y_MIN) {
                _grid.y = Constants.ISL_WAKE_Y_MIN;
            }
            if (_grid.y < Constants.ISL_WAKE_Y_MAX) {
                _grid.y = Constants.ISL_WAKE_Y_MAX;
            }
            // Only the tag is returned; the adjusted coordinate reaches the caller through _grid.
            retVal = Constants.ISLAND.WAKE;
        }
        else if (_grid.x > Constants.ISL_TARAWA_X_MIN && _grid.x < Constants.ISL_TARAWA_X_MAX && _grid.y > Constants.ISL_TARAWA_Y_MIN && _grid.y < Constants.ISL_TARAWA_Y_MAX) {
            if (_grid.x > Constants.ISL_TARAWA_X_MIN) {
                _grid.x = Constants.ISL_TARAWA_X_MIN;
            }
            if (_grid.x < Constants.ISL_TARAWA_X_MAX) {
                _grid.x = Constants.ISL_TARAWA_X_MAX;
            }
            if (_grid.y > Constants.ISL_TARAWA_Y_MIN) {
                _grid.y = Constants.ISL_TARAWA_Y_MIN;
            }
            if (_grid.y < Constants.ISL_TARAWA_Y_MAX) {
                _grid.y = Constants.ISL_TARAWA_Y_MAX;
            }
            retVal = Constants.ISLAND.TARAWA;
        }
        else if (_grid.x > Constants.ISL_MARCUS_X_MIN && _grid.x < Constants.ISL_MARCUS_X_MAX && _grid.y > Constants.ISL_MARCUS_Y_MIN && _grid.y < Constants.ISL_MARCUS_Y_MAX) {
            if (_grid.x > Constants.ISL_MARCUS_X_MIN) {
                _grid.x = Constants.ISL_MARCUS_X_MIN;
            }
            if (_grid.x < Constants.ISL_MARCUS_X_MAX) {
                _grid.x = Constants.ISL_MARCUS_X_MAX;
            }
            if (_grid.y > Constants.ISL_MARCUS_Y_MIN) {
                _grid.y = Constants.ISL_MARCUS_Y_MIN;
            }
            if (_grid.y < Constants.ISL_MARCUS_Y_MAX) {
                _grid.y = Constants.ISL_MARCUS_Y_MAX;
            }
            retVal = Constants.ISLAND.MARCUS;
        }
        else if (_grid.x > Constants.ISL_VOLCANO_X_MIN && _grid.x < Constants.ISL_VOLCANO_X_MAX && _grid.y > Constants.ISL_VOLCANO_Y_MIN && _grid.y < Constants.ISL_VOLCANO_Y_MAX) {
            if (_grid.x > Constants.ISL_VOLCANO_X_MIN) {
                _grid.x = Constants.ISL_VOLCANO_X_MIN;
            }
            if (_grid.x < Constants.ISL_VOLCANO_X_MAX) {
                _grid.x = Constants.ISL_VOLCANO_X_MAX;
            }
            if (_grid.y > Constants.ISL_VOLCANO_Y_MIN) {
                _grid.y = Constants.ISL_VOLCANO_Y_MIN;
            }
            if (_grid.y < Constants.ISL_VOLCANO_Y_MAX) {
                _grid.y = Constants.ISL_VOLCANO_Y_MAX;
            }
            retVal = Constants.ISLAND.VOLCANO;
        }
        else if (_grid.x > Constants.ISL_SAIPAN_X_MIN && _grid.x < Constants.ISL_SAIPAN_X_MAX && _grid.y > Constants.ISL_SAIPAN_Y_MIN && _grid.y < Constants.ISL_SAIPAN_Y_MAX) {
            if (_grid.x > Constants.ISL_SAIPAN_X_MIN) {
                _grid.x = Constants.ISL_SAIPAN_X_MIN;
            }
            if (_grid.x < Constants.ISL_SAIPAN_X_MAX) {
                _grid.x = Constants.ISL_SAIPAN_X_MAX;
            }
            if (_grid.y > Constants.ISL_SAIPAN_Y_MIN) {
                _grid.y = Constants.ISL_SAIPAN_Y_MIN;
            }
            if (_grid.y < Constants.ISL_SAIPAN_Y_MAX) {
                _grid.y = Constants.ISL_SAIPAN_Y_MAX;
            }
            retVal = Constants.ISLAND.SAIPAN;
        }
        else if (_grid.x > Constants.ISL_GUAM_X_MIN && _grid.x < Constants.ISL_GUAM_X_MAX && _grid.y > Constants.ISL_GUAM_Y_MIN && _grid.y < Constants.ISL_GUAM_Y_MAX) {
            if (_grid.x > Constants.ISL_GUAM_X_MIN) {
                _grid.x = Constants.ISL_GUAM_X_MIN;
            }
            if (_grid.x < Constants.ISL_GUAM_X_MAX) {
                _grid.x = Constants.ISL_GUAM_X_MAX;
            }
            if (_grid.y > Constants.ISL_GUAM_Y_MIN) {
                _grid.y = Constants.ISL_GUAM_Y_MIN;
            }
            if (_grid.y < Constants.ISL_GUAM_Y_MAX) {
                _grid.y = Constants.ISL_GUAM_Y_MAX;
            }
            retVal = Constants.ISLAND.GUAM;
        }
        else if (_grid.x > Constants.ISL_IWO_JIMA_X_MIN && _grid.x < Constants.ISL_IWO_JIMA_X_MAX && _grid.y > Constants.ISL_IWO_JIMA_Y_MIN && _grid.y < Constants.ISL_IWO_JIMA_Y_MAX) {
            if (_grid.x > Constants.ISL_IWO_JIMA_X_MIN) {
                _grid.x = Constants.ISL_IWO_JIMA_X_MIN;
            }
            if (_grid.x < Constants.ISL_IWO_JIMA_X_MAX) {
                _grid.x = Constants.ISL_IWO_JIMA_X_MAX;
            }
            if (_grid.y > Constants.ISL_IWO_JIMA_Y_MIN) {
                _grid.y = Constants.ISL_IWO_JIMA_Y_MIN;
            }
            if (_grid.y < Constants.ISL_IWO_JIMA_Y_MAX) {
                _grid.y = Constants.ISL_IWO_JIMA_Y_MAX;
            }
            retVal = Constants.ISLAND.IWO_JIMA;
        }
        else if (_grid.x > Constants.ISL_BONIN_X_MIN && _grid.x < Constants.ISL_BONIN_X_MAX && _grid.y > Constants.ISL_BONIN_Y_MIN && _grid.y < Constants.ISL_BONIN_Y_MAX) {
            if (_grid.x > Constants.ISL_BONIN_X_MIN) {
                _grid.x = Constants.ISL_BONIN_X_MIN;
            }
            if (_grid.x < Constants.ISL_BONIN_X_MAX) {
                _grid.x = Constants.ISL_BONIN_X_MAX;
            }
            if (_grid.y > Constants.ISL_BONIN_Y_MIN) {
                _grid.y = Constants.ISL_BONIN_Y_MIN;
            }
            if (_grid.y < Constants.ISL_BONIN_Y_MAX) {
                _grid.y = Constants.ISL_BONIN_Y_MAX;
            }
            retVal = Constants.ISLAND.BONIN;
        }
        else if (_grid.x > Constants.ISL_OKINAWA_X_MIN && _grid.x < Constants.ISL_OKINAWA_X_MAX && _grid.y > Constants.ISL_OKINAWA_Y_MIN && _grid.y < Constants.ISL_OKINAWA_Y_MAX) {
            if (_grid.x > Constants.ISL_OKINAWA_X_MIN) {
                _grid.x = Constants.ISL_OKINAWA_X_MIN;
            }
            if (_grid.x < Constants.ISL_OKINAWA_X_MAX) {
                _grid.x = Constants.ISL_OKINAWA_X_MAX;
            }
            if (_grid.y > Constants.ISL_OKINAWA_Y_MIN) {
                _grid.y = Constants.ISL_OKINAWA_Y_MIN;
            }
            if (_grid.y < Constants.ISL_OKINAWA_Y_MAX) {
                _grid.y = Constants.ISL_OKINAWA_Y_MAX;
            }
            retVal = Constants.ISLAND.OKINAWA;
        }
        else if (_grid.x > Constants.ISL_FORMOSA_X_MIN && _grid.x < Constants.ISL_FORMOSA_X_MAX && _grid.y > Constants.ISL_FORMOSA_Y_MIN && _grid.y < Constants.ISL_FORMOSA_Y_MAX) {
            if (_grid.x > Constants.ISL_FORMOSA_X_MIN) {
                _grid.x = Constants.ISL_FORMOSA_X_MIN;
            }
            if (_grid.x < Constants.ISL_FORMOSA_X_MAX) {
                _grid.x = Constants.ISL_FORMOSA_X_MAX;
            }
            if (_grid.y > Constants.ISL_FORMOSA_Y_MIN) {
                _grid.y = Constants.ISL_FORMOSA_Y_MIN;
            }
            if (_grid.y < Constants.ISL_FORMOSA_Y_MAX) {
                _grid.y = Constants.ISL_FORMOSA_Y_MAX;
            }
            retVal = Constants.ISLAND.FORMOSA;
        }
        else if (_grid.x > Constants.ISL_KYUSHU_X_MIN && _grid.x < Constants.ISL_KYUSHU_X_MAX && _grid.y > Constants.ISL_KYUSHU_Y_MIN && _grid.y < Constants.ISL_KYUSHU_Y_MAX) {
            if (_grid.x > Constants.ISL_KYUSHU_X_MIN) {
                _grid.x = Constants.ISL_KYUSHU_X_MIN;
            }
            if (_grid.x < Constants.ISL_KYUSHU_X_MAX) {
                _grid.x = Constants.ISL_KYUSHU_X_MAX;
            }
            if (_grid.y > Constants.ISL_KYUSHU_Y_MIN) {
                _grid.y = Constants.ISL_KYUSHU_Y_MIN;
            }
            if (_grid.y < Constants.ISL_KYUSHU_Y_MAX) {
                _grid.y = Constants.ISL_KYUSHU_Y_MAX;
            }
            retVal = Constants.ISLAND.KYUSHU;
        }
        else if (_grid.x > Constants.ISL_JAPAN_X_MIN && _grid.x < Constants.ISL_JAPAN_X_MAX && _grid.y > Constants.ISL_JAPAN_Y_MIN && _grid.y < Constants.ISL_JAPAN_Y_MAX) {
            if (_grid.x > Constants.ISL_JAPAN_X_MIN) {
                _grid.x = Constants.ISL_JAPAN_X_MIN;
            }
            if (_grid.x < Constants.ISL_JAPAN_X_MAX) {
                _grid.x = Constants.ISL_JAPAN_X_MAX;
            }
            if (_grid.y > Constants.ISL_JAPAN_Y_MIN) {
                _grid.y = Constants.ISL_JAPAN_Y_MIN;
            }
            if (_grid.y < Constants.ISL_JAPAN_Y_MAX) {
                _grid.y = Constants.ISL_JAPAN_Y_MAX;
            }
            retVal = Constants.ISLAND.JAPAN;
        }
        // NONE tells setTargetSector the click was in open water, with _grid unchanged.
        return retVal;
    }
}
