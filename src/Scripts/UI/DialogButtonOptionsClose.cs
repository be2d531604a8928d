/*
 * Turns this sprite into a close button for the dialog: on a completed click it saves the
 * preferences and hides the dialog. It uses the same press, hold and release tracking as the other
 * dialog buttons, with a smaller hit box of ±90 by ±35 design units around the sprite's screen
 * center. Both the press and release points must fall inside that box.
 */
using UnityEngine;

public class DialogButtonOptionsClose : MonoBehaviour {

    private Camera _tk2dCamera;
    private DialogManager _dialogManager;
    private Submarine _submarine;
    private tk2dSprite _sprite;

    private bool _mousePressed;
    private float _mousePressedX;
    private float _mousePressedY;

    // Use this for initialization
    void Start() {
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _mousePressed = false;
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManager>();
        _sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
    }

    // Update is called once per frame
    void Update() {

        // Reset to the unpressed look every frame; only the held branch below swaps in the pressed
        // sprite.
        _sprite.SetSprite("button_dialog");

        // First frame of a press: remember where it started, without testing the hit box yet.
        if (!_mousePressed && Input.GetMouseButton(0)) {
            _mousePressed = true;
            _mousePressedX = Input.mousePosition.x;
            _mousePressedY = Input.mousePosition.y;
        } else if (_mousePressed && Input.GetMouseButton(0)) {
            Vector3 center = _tk2dCamera.WorldToScreenPoint(transform.position);
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedDownX = (_mousePressedX - center.x) / unitToPixelRatio;
            float correctedDownY = (_mousePressedY - center.y) / unitToPixelRatio;

            if (Mathf.Abs(correctedDownX) > 90.0f || Mathf.Abs(correctedDownY) > 35.0f) {
                return;
            }

            _sprite.SetSprite("button_dialog_p");

        } else if (_mousePressed && !Input.GetMouseButton(0)) {
            _mousePressed = false;

            // the mouse was released...
            float mouseX = Input.mousePosition.x;
            float mouseY = Input.mousePosition.y;

            Vector3 center = _tk2dCamera.WorldToScreenPoint(transform.position);
            // Pixel offsets are divided by this ratio so the ±90 by ±35 box is measured in design
            // units whatever the screen size.
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedDownX = (_mousePressedX - center.x) / unitToPixelRatio;
            float correctedDownY = (_mousePressedY - center.y) / unitToPixelRatio;

            float correctedUpPositionX = (mouseX - center.x) / unitToPixelRatio;
            float correctedUpPositionY = (mouseY - center.y) / unitToPixelRatio;

            if (Mathf.Abs(correctedUpPositionX) > 90.0f || Mathf.Abs(correctedUpPositionY) > 35.0f ||
                Mathf.Abs(correctedDownX) > 90.0f || Mathf.Abs(correctedDownY) > 35.0f) {
                return;
            }

            // Saves any option changes made by the music and sound buttons before the dialog goes
            // away.
            Preferences._instance.save(false);

            // Hiding the dialog this way also sets the DialogManager state back to NONE.
            _dialogManager.enableDialog(false);

        } else if (!Input.GetMouseButton(0)) {
            // Button up with no press being tracked; the flag stays cleared.
            _mousePressed = false;
        }
    }
}
