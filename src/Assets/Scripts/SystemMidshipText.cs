/*
 * Shows a damaged or repairing label for the midship on the system screen, and lets a click on it
 * give the midship repair priority. Each frame, in system view only, it reads the midship status
 * from the submarine's Systems and shows the label only for DAMAGED and REPAIRING. A click is read
 * as a press followed by a release and is then hit-tested against a box around the object.
 */
using UnityEngine;

public class SystemMidshipText : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private tk2dSprite _sprite;
    private Camera _tk2dCamera;
    private bool _mousePressed;

    void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _sprite = GetComponent<tk2dSprite>();
        _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
        _mousePressed = false;
        gameObject.GetComponent<Renderer>().enabled = false;
    }

    void Update()
    {
        ViewStateManager.State state = _viewStateManager.getCurrentState();
        bool systemView = (state == ViewStateManager.State.SystemView);

        if (systemView)
        {
            Systems.Status status = _submarine.getSystems().getMidShipStatus();

            switch (status)
            {
                case Systems.Status.OK: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.REPAIRED: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.WRECKED: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.FLOODED: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.DAMAGED: gameObject.GetComponent<Renderer>().enabled = true; _sprite.SetSprite("damaged-text"); break;
                case Systems.Status.REPAIRING: gameObject.GetComponent<Renderer>().enabled = true; _sprite.SetSprite("repairing-text"); break;
            }


            // The latch makes the request fire once per click, on the frame the button is
            // released, rather than on every frame it is held.
            if (!_mousePressed && Input.GetMouseButton(0))
            {
                _mousePressed = true;
            }
            else if (_mousePressed && !Input.GetMouseButton(0))
            {
                _mousePressed = false;

                //rect is 140x60 centered on this object
                //check if mouse is inside the area
                Vector3 pos = _tk2dCamera.WorldToScreenPoint(this.transform.position); //not tk2dCamera.worldToPixel due to difference in y coordinate
                // Dividing by this scale turns pixel offsets into layout units, so the box keeps
                // its size across resolutions; e.g. with scale 1.5, a cursor 90 px left gives
                // x=-60, which is inside the 70 half-width.
                float scale = Screen.height / Constants.SCREEN_Y;
                float x = (Input.mousePosition.x - pos.x) / scale;
                float y = (Input.mousePosition.y - pos.y) / scale;

                // No bridge-mode check is made here, unlike the deck gun label, so any click
                // inside the box sets the priority.
                if (Mathf.Abs(x) < 140f/2f && Mathf.Abs(y) < 60f/2f)
                {
                    _submarine.getSystems().setMidShipRepairPriority();
                }
            }
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
