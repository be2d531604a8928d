/*
 * Marks diesel engine 2 in the system view. Each frame it reads that engine's status and shows the
 * wrecked, flooded, damaged or repairing sprite to match, hiding the renderer for OK, for
 * repaired, or outside the system view. The submarine and view manager come from the by-name
 * lookups in Start; a missing object there makes the chained GetComponent throw.
 */
using UnityEngine;

public class SystemDiesel2 : MonoBehaviour
{
  Submarine _submarine;
  ViewStateManager _viewStateManager;
  tk2dSprite _sprite;

  void Start ()
  {
    _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
    _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
    _sprite = GetComponent<tk2dSprite>();

    // Hidden from the outset, so the default sprite never shows before Update picks one.
    this.gameObject.GetComponent<Renderer>().enabled = false;
  }

  void Update ()
  {
    ViewStateManager.State state = _viewStateManager.getCurrentState();

    if (state == ViewStateManager.State.SystemView)
    {
      switch (_submarine.getSystems().getDiesel2Status())
      {
        case Systems.Status.OK:
          this.gameObject.GetComponent<Renderer>().enabled = false;
          break;
        // Repaired is drawn the same as OK: no marker at all.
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
            _sprite.SetSprite("damaged");
            break;
          }
        case Systems.Status.REPAIRING:
          {
            this.gameObject.GetComponent<Renderer>().enabled = true;
            _sprite.SetSprite("repairing");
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
