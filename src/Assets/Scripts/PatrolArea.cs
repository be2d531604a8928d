/*
 * Outlines the patrol area on the map as a pulsing rectangle, drawn with a Vectrosity line through
 * the tk2d camera. The line is destroyed and rebuilt every frame from _patrolStartXY, which other
 * code can move through setPatrolStart. It is only deactivated while the map is hidden, the detail
 * map is open or a dialog is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class PatrolArea : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private DialogManager _dialogManager;
    private Camera _tk2dcamera;
    private VectorLine _line;
    /// <summary>
    /// Patrol area origin in grid units. Each unit moves the rectangle 100 reference pixels right
    /// and 103 down.
    /// </summary>
    private Vector2 _patrolStartXY;

    public void setPatrolStart(Vector2 patrolStartXY)
    {
        _patrolStartXY = patrolStartXY;
    }

    public Vector2 getPatrolStart()
    {
        return _patrolStartXY;
    }

    private void Start()
    {
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _tk2dcamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();

        VectorLine.SetCamera3D(_tk2dcamera);

        // Any value passed to setPatrolStart before Start runs is replaced by this default.
        _patrolStartXY = new Vector2(3f, 3f);
    }

    private void Update()
    {
        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isMapView = viewState == ViewStateManager.State.MapView;
        bool isInDetailMap = _submarine.isInDetailMap();
        bool showDialog = _dialogManager.showDialog();

        if (!isMapView || isInDetailMap || showDialog)
        {
            if (_line != null)
            {
                _line.active = false;
            }

            return;
        }

        // We are on map. Draw target sector line

        VectorLine.Destroy(ref _line);
        // The previous frame's line is destroyed before a new empty one takes its place, so only
        // one exists at a time.
        _line = new VectorLine("Patrol Area", new List<Vector3>(), 2.0f, LineType.Continuous);

        // Calculate color
        int miliSeconds = ((int)(Time.time * 1000)) % 1000;
        // Alpha pulses once per second. The millisecond fraction maps to 0 to 180 degrees, and its
        // sine is scaled to 0 to 0.25. Alpha therefore runs from 191 up to 255 at 500 ms and back.
        float angle = 360f * (miliSeconds / 1000f) / 2f;
        float pulse = Mathf.Sin((angle * Mathf.PI) / 180f) / 4f;
        byte colorComponent = (byte)(255 * (0.75f + pulse));

        if (_line != null)
        {
            _line.points3.Clear();
            // Corners are in reference pixels scaled by Screen.height / Constants.SCREEN_Y, with x
            // relative to the screen centre. The box is 300 wide and 206 high; origin (3,3) gives
            // x from -140 to 160 and y from -3 to 203, projected at depth 3.2.
            _line.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + (-440f + _patrolStartXY.x * 100f) * Screen.height / Constants.SCREEN_Y, (306f - _patrolStartXY.y * 103f) * Screen.height / Constants.SCREEN_Y, 3.2f)));  //bottom left
            _line.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + (-140f + _patrolStartXY.x * 100f) * Screen.height / Constants.SCREEN_Y, (306f - _patrolStartXY.y * 103f) * Screen.height / Constants.SCREEN_Y, 3.2f)));  //bottom right
            _line.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + (-140f + _patrolStartXY.x * 100f) * Screen.height / Constants.SCREEN_Y, (512f - _patrolStartXY.y * 103f) * Screen.height / Constants.SCREEN_Y, 3.2f)));  //top right
            _line.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + (-440f + _patrolStartXY.x * 100f) * Screen.height / Constants.SCREEN_Y, (512f - _patrolStartXY.y * 103f) * Screen.height / Constants.SCREEN_Y, 3.2f)));  //top left 
            // Repeating the first corner closes the outline.
            _line.points3.Add(_tk2dcamera.ScreenToWorldPoint(new Vector3(Screen.width / 2f + (-440f + _patrolStartXY.x * 100f) * Screen.height / Constants.SCREEN_Y, (306f - _patrolStartXY.y * 103f) * Screen.height / Constants.SCREEN_Y, 3.2f)));  //bottom left

            _line.SetColor(new Color32(0, 0, 0, colorComponent));
            _line.Draw3D();
        }
    }


}
