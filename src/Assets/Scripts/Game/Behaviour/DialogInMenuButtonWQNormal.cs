/*
 * Handles the NORMAL option of the water-quality setting: the checked frame follows Preferences
 * each frame, and a left-button click that begins and ends inside a 35-unit box around the button
 * sets NORMAL and saves.
 */
using UnityEngine;

public class DialogInMenuButtonWQNormal : MonoBehaviour
{
    private Camera _tk2dCamera;
    private tk2dSprite _sprite;
    private bool _mousePressed;
    private float _mousePressedX;
    private float _mousePressedY;

    void Start()
    {
        _sprite = GetComponent<tk2dSprite>();

        _mousePressed = false;
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();

        _sprite.color = new Color(1f, 1f, 1f, 0.8f);
    }

    void Update()
    {
        // The sprite is chosen from the stored value, not from clicks, so a change made anywhere
        // shows here on the next frame.
        Preferences.WaterQuality waterQuality = Preferences._instance._waterQuality;

        if (waterQuality == Preferences.WaterQuality.NORMAL)
        {
            _sprite.SetSprite("button_radio_check_checked");
        }
        else
        {
            _sprite.SetSprite("button_radio_check");
        }

        // A press anywhere on screen starts tracking; whether it hit this button is decided later,
        // only from the stored point.
        if (!_mousePressed && Input.GetMouseButton(0))
        {
            _mousePressed = true;
            _mousePressedX = Input.mousePosition.x;
            _mousePressedY = Input.mousePosition.y;
        }
        else if (_mousePressed && Input.GetMouseButton(0))
        {
            Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);

            float screenProportion = Screen.height / Constants.SCREEN_Y;
            float difX = (_mousePressedX - pos.x) / screenProportion;
            float difY = (_mousePressedY - pos.y) / screenProportion;

            if (Mathf.Abs(difX) > 35f || Mathf.Abs(difY) > 35f)
                return;
        }
        else if (_mousePressed && !Input.GetMouseButton(0))
        {
            _mousePressed = false;
            float posX = Input.mousePosition.x;
            float posY = Input.mousePosition.y;
            Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);

            // For example, with a ratio of 2, a press at 30 px and a release at 60 px right of
            // centre give 15 and 30, both inside, so the click counts.
            float screenProportion = Screen.height / Constants.SCREEN_Y;
            float prePosX = (_mousePressedX - pos.x) / screenProportion;
            float prePosY = (_mousePressedY - pos.y) / screenProportion;

            float difX = (posX - pos.x) / screenProportion;
            float difY = (posY - pos.y) / screenProportion;

            // A miss returns here, leaving the stored value and the saved data unchanged.
            if (Mathf.Abs(difX) > 35f || Mathf.Abs(difY) > 35f || Mathf.Abs(prePosX) > 35f || Mathf.Abs(prePosY) > 35f)
                return;

            Preferences._instance._waterQuality = Preferences.WaterQuality.NORMAL;
            Preferences._instance.save(false);
        }
        else if (!Input.GetMouseButton(0))
        {
            _mousePressed = false;
        }
    }
}
