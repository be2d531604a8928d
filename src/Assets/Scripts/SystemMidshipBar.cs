/*
 * Draws the midship repair progress bar on the system screen by clipping a sprite horizontally to
 * the repair percent. Each frame, in system view only, it reads the midship status and repair
 * percent from the submarine's Systems. DAMAGED and REPAIRING show the bar, and the other statuses
 * hide it.
 */
using UnityEngine;

public class SystemMidshipBar : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private tk2dClippedSprite _sprite;
    private Camera _tk2dCamera;
    private bool _mousePressed;

    void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _sprite = GetComponent<tk2dClippedSprite>();
        // A clip x of 0 shows none of the sprite's width, so the bar starts empty before the first
        // update.
        _sprite.clipTopRight = new Vector2(0, 1);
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
            float repairedPercent = _submarine.getSystems().getMidShipRepairPercent();

            switch (status)
            {
                case Systems.Status.OK: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.REPAIRED: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.WRECKED: gameObject.GetComponent<Renderer>().enabled = false; break;
                case Systems.Status.FLOODED: gameObject.GetComponent<Renderer>().enabled = false; break;
                // The percent is scaled to the 0 to 1 clip range; e.g. 40 gives 0.4 and shows the
                // left 40% of the bar. REPAIRING does the same on the next line.
                case Systems.Status.DAMAGED: gameObject.GetComponent<Renderer>().enabled = true; _sprite.SetSprite("repairing-bar"); _sprite.clipTopRight = new Vector2(repairedPercent / 100.0f, 1); break;
                case Systems.Status.REPAIRING: gameObject.GetComponent<Renderer>().enabled = true; _sprite.SetSprite("repairing-bar"); _sprite.clipTopRight = new Vector2(repairedPercent / 100.0f, 1); break;
            }
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
