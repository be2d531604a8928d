/*
 * Makes this sprite the confirm button of the in-menu exit dialog: Update tracks one left-button
 * press from down to release and quits the application when both ends of that press land inside
 * the button's box.
 */
using UnityEngine;

public class DialogInMenuButtonExitYes : MonoBehaviour
{
    private Camera _tk2dCamera;
    private DialogManagerInMenu _dialogManager;
    private Submarine _submarine;
    private tk2dSprite _sprite;
    /// <summary>
    /// True from the frame the button goes down until it is released; the press point is stored
    /// once, on the first frame.
    /// </summary>
    private bool _mousePressed;
    private float _mousePressedX;
    private float _mousePressedY;

    void Start()
    {
        _sprite = GetComponent<tk2dSprite>();

        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();

        _mousePressed = false;
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();

        _dialogManager = GameObject.Find("DialogManager").GetComponent<DialogManagerInMenu>();

        _sprite.color = new Color(1f, 1f, 1f, 0.8f);
    }

    void Update()
    {
        // Unpressed frame by default each frame, and the pressed frame only while a press that
        // started on the button is held.
        _sprite.SetSprite("button_dialog");

        if (!_mousePressed && Input.GetMouseButton(0))
        {
            _mousePressed = true;
            _mousePressedX = Input.mousePosition.x;
            _mousePressedY = Input.mousePosition.y;
        }
        else if (_mousePressed && Input.GetMouseButton(0))
        {
            Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);

            // Converts pixel offsets to reference units; for example, a ratio of 1.5 turns a 60 px
            // vertical offset into 40, which is outside the 35 limit.
            float screenProportion = Screen.height / Constants.SCREEN_Y;
            float difX = (_mousePressedX - pos.x) / screenProportion;
            float difY = (_mousePressedY - pos.y) / screenProportion;

            if (Mathf.Abs(difX) > 90f || Mathf.Abs(difY) > 35f)
                return;

            _sprite.SetSprite("button_dialog_p");
        }
        else if (_mousePressed && !Input.GetMouseButton(0))
        {
            _mousePressed = false;
            float posX = Input.mousePosition.x;
            float posY = Input.mousePosition.y;
            Vector3 pos = _tk2dCamera.WorldToScreenPoint(transform.position);

            float screenProportion = Screen.height / Constants.SCREEN_Y;
            float prePosX = (_mousePressedX - pos.x) / screenProportion;
            float prePosY = (_mousePressedY - pos.y) / screenProportion;

            float difX = (posX - pos.x) / screenProportion;
            float difY = (posY - pos.y) / screenProportion;

            // Checks the release point and the stored press point against the same box, so a drag
            // in either direction quits nothing.
            if (Mathf.Abs(difX) > 90f || Mathf.Abs(difY) > 35f || Mathf.Abs(prePosX) > 90f || Mathf.Abs(prePosY) > 35f)
                return;
            
            // Ends a built player; the editor ignores this call.
            Application.Quit();
        }
        else if (!Input.GetMouseButton(0))
        {
            _mousePressed = false;
        }
    }
}
