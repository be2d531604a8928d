/*
 * Shows and toggles the music preference with a square button. Each frame it picks the on or off
 * sprite from Preferences._instance._musicOn. It highlights the sprite while a press that began
 * inside the ±35 design-unit square is held, and a release inside that square flips the flag and
 * saves preferences. Because the sprite is read from the preference every frame, it updates on the
 * next frame after a toggle and also follows changes made elsewhere.
 */
using UnityEngine;

public class DialogButtonOptionsMusic : MonoBehaviour {

    private Camera _tk2dCamera;
    private tk2dSprite _sprite;

    private bool _mousePressed;
    private float _mousePressedX;
    private float _mousePressedY;

    // Use this for initialization
    void Start() {
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _mousePressed = false;
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);
    }

    // Update is called once per frame
    void Update() {
        // The sprite choice comes from the shared preference, not from any state kept here.
        if (Preferences._instance._musicOn) {
            _sprite.SetSprite("button_music_on");
        } else {
            _sprite.SetSprite("button_music_off");
        }

        if (!_mousePressed && Input.GetMouseButton(0)) {
            _mousePressed = true;
            _mousePressedX = Input.mousePosition.x;
            _mousePressedY = Input.mousePosition.y;
        } else if (_mousePressed && Input.GetMouseButton(0)) {
            Vector3 center = _tk2dCamera.WorldToScreenPoint(transform.position);
            float unitToPixelRatio = Screen.height / Constants.SCREEN_Y;

            float correctedDownX = (_mousePressedX - center.x) / unitToPixelRatio;
            float correctedDownY = (_mousePressedY - center.y) / unitToPixelRatio;

            // Square hit box: ±35 design units both ways around the sprite's screen center.
            if (Mathf.Abs(correctedDownX) > 35.0f || Mathf.Abs(correctedDownY) > 35.0f) {
                return;
            }

            if (Preferences._instance._musicOn) {
                _sprite.SetSprite("button_music_on_p");
            } else {
                _sprite.SetSprite("button_music_off_p");
            }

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

            // Both ends of the click must be inside; a press that starts on the button and is
            // dragged off it cancels the toggle.
            if (Mathf.Abs(correctedUpPositionX) > 35.0f || Mathf.Abs(correctedUpPositionY) > 35.0f ||
                Mathf.Abs(correctedDownX) > 35.0f || Mathf.Abs(correctedDownY) > 35.0f) {
                return;
            }

            // save is called right after the flip rather than waiting for the dialog to be closed.
            Preferences._instance._musicOn = !Preferences._instance._musicOn;
            Preferences._instance.save(false);

        } else if (!Input.GetMouseButton(0)) {
            _mousePressed = false;
        }
    }
}
