/*
 * Shows the diesel engines' background sprite in the system view, picked each frame from the
 * engines' status: wrecked, flooded, or one damaged image shared by damaged and repairing. The
 * renderer is hidden for OK, for repaired and in any other view. Update depends on the submarine
 * and view manager that Start finds by name.
 */
using UnityEngine;

public class SystemDieselEnginesBackground : MonoBehaviour
{
  Submarine _submarine;
  ViewStateManager _viewStateManager;
  tk2dSprite _sprite;
  Camera _tk2dCamera;
  bool _mousePressed;

  void Start ()
  {
    _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
    _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
    _sprite = GetComponent<tk2dSprite>();
    _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
    _mousePressed = false;

    // Hidden until Update picks a sprite, so the default image never shows.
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
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("wrecked");
            break;
          }
        case Systems.Status.FLOODED:
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("flooded");
            break;
          }
        case Systems.Status.DAMAGED:
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("damaged-back");
            break;
          }
        // Repairing keeps the damaged background, so this object alone does not separate the two
        // states.
        case Systems.Status.REPAIRING:
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("damaged-back");
            break;
          }
      }
    }
    else
    {
      this.gameObject.GetComponent<Renderer>().enabled = false;
    }
  }
}
