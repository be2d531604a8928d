/*
 * Makes this sprite a press-and-release button that switches the DialogManager to the in-game
 * options state. Each frame it shows the normal sprite, then follows the left mouse button through
 * press, hold and release. It tests the pointer against a box around the sprite's screen center,
 * and the click counts only if both the press point and the release point lie inside that box.
 */
using UnityEngine;

public class DialogButtonOptions : MonoBehaviour {

    private Camera _tk2dCamera;
    private DialogManager _dialogManager;
    private tk2dSprite _sprite;

    private bool _mousePressed;
    /// <summary>
    /// Screen-pixel position where the current press began; both the held-state highlight and the
    /// release test measure from it.
    /// </summary>
    private float _mousePressedX;
    private float _mousePressedY;

    // Use this for initialization
    void Start() {
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _mousePressed = false;
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
    }

    // Update is called once per frame
    void Update() {

        _sprite.SetSprite("button_clear");

        if (!_mousePressed && Input.GetMouseButton(0)) {
            _mousePressed = true;
            _mousePressedX = Input.mousePosition.x;
            _mousePressedY = Input.mousePosition.y;
        } else if (_mousePressed && Input.GetMouseButton(0)) {
            Vector3 center = _tk2dCamera.WorldToScreenPoint(transform.position);
            // Converts pixels to design units so the box size holds at any screen height; if
            // Screen.height were twice Constants.SCREEN_Y, a press 200 pixels right of center
            // would give 100, inside the 128 limit.
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedDownX = (_mousePressedX - center.x) / unitToPixelRatio;
            float correctedDownY = (_mousePressedY - center.y) / unitToPixelRatio;

            // Only the press point is tested while held, so the highlight stays on even if the
            // pointer drifts out of the box.
            if (Mathf.Abs(correctedDownX) > 128.0f || Mathf.Abs(correctedDownY) > 50.0f) {
                return;
            }

            _sprite.SetSprite("button_clear_p");

        } else if (_mousePressed && !Input.GetMouseButton(0)) {
            _mousePressed = false;

            // the mouse was released...
            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;

            Vector3 center = _tk2dCamera.WorldToScreenPoint(transform.position);
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedDownX = (_mousePressedX - center.x) / unitToPixelRatio;
            float correctedDownY = (_mousePressedY - center.y) / unitToPixelRatio;

            float correctedUpPositionX = (mouseX - center.x) / unitToPixelRatio;
            float correctedUpPositionY = (mouseY - center.y) / unitToPixelRatio;

            // The box is ±128 by ±50 design units; a release outside it, or a press that began
            // outside it, does nothing.
            if (Mathf.Abs(correctedUpPositionX) > 128.0f || Mathf.Abs(correctedUpPositionY) > 50.0f ||
                Mathf.Abs(correctedDownX) > 128.0f || Mathf.Abs(correctedDownY) > 50.0f) {
                return;
            }

            // requestState makes DialogView swap the visible sub-dialog straight away.
            _dialogManager.requestState(DialogManager.State.MENU_IN_GAME_OPTIONS);
        } else if (!Input.GetMouseButton(0)) {
            _mousePressed = false;
        }
    }
}
