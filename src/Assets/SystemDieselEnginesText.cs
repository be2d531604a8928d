/*
 * Shows a damaged or repairing text label for the diesel engines in the system view, and hides it
 * for every other status or view. Each frame it also watches the left mouse button. On a release
 * inside a box around the label, it asks the submarine's systems to give the diesel engines repair
 * priority.
 */
using UnityEngine;

public class SystemDieselEnginesText : MonoBehaviour
{
  Submarine _submarine;
  ViewStateManager _viewStateManager;
  tk2dSprite _sprite;
  Camera _tk2dCamera;
  /// <summary>
  /// True from the frame the left button goes down until the frame it is released; only the release
  /// triggers the request.
  /// </summary>
  bool _mousePressed;

  void Start ()
  {
    _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
    _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
    _sprite = GetComponent<tk2dSprite>();
    _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
    _mousePressed = false;

    // Starts hidden, so nothing shows until Update has chosen a label.
    this.gameObject.GetComponent<Renderer>().enabled = false;
  }

  void Update ()
  {
    ViewStateManager.State state = _viewStateManager.getCurrentState();

    if (state == ViewStateManager.State.SystemView)
    {
      switch (_submarine.getSystems().getDieselEnginesStatus())
      {
        case Systems.Status.OK:
          this.gameObject.GetComponent<Renderer>().enabled = false;
          break;
        case Systems.Status.REPAIRED:
          this.gameObject.GetComponent<Renderer>().enabled = false;
          break;
        case Systems.Status.WRECKED:
          this.gameObject.GetComponent<Renderer>().enabled = false;
          break;
        case Systems.Status.FLOODED:
          this.gameObject.GetComponent<Renderer>().enabled = false;
          break;
        case Systems.Status.DAMAGED:
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("damaged-text");
            break;
          }
        case Systems.Status.REPAIRING:
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("repairing-text");
            break;
          }
      }

      if (!_mousePressed && Input.GetMouseButton(0))
      {
        _mousePressed = true;
      }
      else if (_mousePressed && !Input.GetMouseButton(0))
      {
        _mousePressed = false;

        Vector3 center = _tk2dCamera.WorldToScreenPoint (this.transform.position);
        // Converts screen pixels to layout units, so the hit box keeps its layout size at any
        // resolution. If the ratio is 2, a release 60 pixels above the label gives dy 30.
        float ratio = Screen.height / Constants.SCREEN_Y;

        float dx = (Input.mousePosition.x - center.x) / ratio;
        float dy = (Input.mousePosition.y - center.y) / ratio;

        // The hit box is 140 by 60 layout units centred on the label; values exactly on the edge,
        // such as dy 30, fall outside.
        if (Mathf.Abs(dx) < 70 && Mathf.Abs(dy) < 30)
        {
          _submarine.getSystems().setDieselEnginesRepairPriority();
        }
      }
    }
    else
    {
      this.gameObject.GetComponent<Renderer>().enabled = false;
    }
  }
}
