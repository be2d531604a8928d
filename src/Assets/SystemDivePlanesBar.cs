/*
 * Draws a repair progress bar for the dive planes in the system view. Each frame it reads their
 * status and repair percent. While they are damaged or repairing, it shows the bar clipped to that
 * share of its width; for any other status or view it hides the renderer. Update relies on the
 * references that Start finds by name.
 */
using UnityEngine;

public class SystemDivePlanesBar : MonoBehaviour
{
  Submarine _submarine;
  ViewStateManager _viewStateManager;
  tk2dClippedSprite _sprite;
  Camera _tk2dCamera;
  bool _mousePressed;

  void Start ()
  {
    _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
    _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
    _sprite = GetComponent<tk2dClippedSprite>();
    // Zero width at start, so the bar reads empty before any percent has been applied.
    _sprite.clipTopRight = new Vector2(0, 1);
    _tk2dCamera = GameObject.Find("tk2dCamera").GetComponent<Camera>();
    _mousePressed = false;

    this.gameObject.GetComponent<Renderer>().enabled = false;
  }

  void Update ()
  {
    ViewStateManager.State state = _viewStateManager.getCurrentState();

    if (state == ViewStateManager.State.SystemView)
    {
      Systems.Status status = _submarine.getSystems().getDivePlanesStatus();
      float percent = _submarine.getSystems().getDivePlanesRepairPercent();

      switch (status)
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
          this.gameObject.GetComponent<Renderer>().enabled = true;
          _sprite.SetSprite("repairing-bar");
          // The percent runs from 0 to 100: 20 gives clipTopRight (0.2, 1), so only the left fifth
          // of the sprite shows, at full height.
          _sprite.clipTopRight = new Vector2(percent / 100.0f, 1);
          break;
        case Systems.Status.REPAIRING:
          this.gameObject.GetComponent<Renderer>().enabled = true;
          _sprite.SetSprite("repairing-bar");
          _sprite.clipTopRight = new Vector2(percent / 100.0f, 1);
          break;
      }
    }
    else
    {
      this.gameObject.GetComponent<Renderer>().enabled = false;
    }
  }
}
