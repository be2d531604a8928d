/*
 * Cycles the periscope zoom through four levels when the zoom button is clicked in the periscope
 * view. It applies the matching field of view and button sprite, and publishes the level in
 * Globals._periscopeZoom for other code. An open dialog or the map view suspends it.
 */
using UnityEngine;

public class PeriscopeZoom : MonoBehaviour
{
    public Camera _camera;
    public Camera _periscopeCamera;
    private ViewStateManager _viewStateManager;
    private DialogManager _dialogManager;
    private tk2dSprite _sprite;
    /// <summary>
    /// Set on a handled press, so holding the button steps the zoom only once until it is released.
    /// </summary>
    private bool _mousePressed;
    private int _currentZoom;

    private void Start()
    {
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _sprite = GetComponent<tk2dSprite>();

        _mousePressed = false;
        _currentZoom = 1;
        Globals._periscopeZoom = _currentZoom;
    }

    private void Update()
    {
        // Check pause state
        if (_dialogManager.showDialog())
        {
            return;
        }

        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isPeriscopeView = viewState == ViewStateManager.State.PeriscopeView;
        bool isMapView = viewState == ViewStateManager.State.MapView;

        if (isMapView)
        {
            return;
        }

        if (isPeriscopeView && !_mousePressed && Input.GetMouseButton(0))
        {
            _mousePressed = true;

            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;
            Vector3 position = _camera.WorldToScreenPoint(this.transform.position);
            float scaleFactor = Screen.height / Constants.SCREEN_Y;
            float pivotX = (mouseX - position.x) / scaleFactor;
            float pivotY = (mouseY - position.y) / scaleFactor;

            // A click more than 35 reference pixels from the button's screen position, in x or y,
            // is ignored but still counts as the press. Dragging onto the button therefore does
            // not zoom.
            if (Mathf.Abs(pivotX) > 35f || Mathf.Abs(pivotY) > 35f)
            {
                return;
            }

            // Levels run from 1 to 4 and wrap back to 1.
            _currentZoom++;
            if (_currentZoom > 4)
            {
                _currentZoom = 1;
            }

            Globals._periscopeZoom = _currentZoom;
        }
        else if (!Input.GetMouseButton(0))
        {
            _mousePressed = false;
        }

        // Apply zoom
        if (isPeriscopeView)
        {
            // Each level halves the field of view: 60, 30, 15 and 7.5 degrees, shown with sprites
            // button_zoom_1, _2, _4 and _8.
            switch (_currentZoom)
            {
                case 1: _periscopeCamera.fieldOfView = 60f; _sprite.SetSprite("button_zoom_1"); break;
                case 2: _periscopeCamera.fieldOfView = 30f; _sprite.SetSprite("button_zoom_2"); break;
                case 3: _periscopeCamera.fieldOfView = 15f; _sprite.SetSprite("button_zoom_4"); break;
                case 4: _periscopeCamera.fieldOfView = 7.5f; _sprite.SetSprite("button_zoom_8"); break;
            }
        }
    }
}
