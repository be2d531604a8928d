/*
 * Shows the clock in the periscope, UZO and map views and hides it elsewhere, moving its camera
 * anchor. The periscope and UZO views pin it at offset (-100, 100), while map view sets (-100,
 * 280) once on entry. _firstCall marks that the map offset still has to be applied. Only the scope
 * views re-arm it.
 */
using UnityEngine;

public class ShowClock : MonoBehaviour
{
    private ViewStateManager _viewStateManager;
    private tk2dCameraAnchor _anchor;

    /// <summary>
    /// The last map offset written to the anchor.
    /// </summary>
    private float _x;
    private float _y;

    private Vector3 _center;

    private bool _firstCall;

    void Start()
    {
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _anchor = GameObject.Find("Clock").GetComponent<tk2dCameraAnchor>();
        gameObject.GetComponent<Renderer>().enabled = false;
        _x = -100f;
        _y = 100f;
        
        _firstCall = true;
    }

    void Update()
    {
        ViewStateManager.State state = _viewStateManager.getCurrentState();
        bool isMapView = (state == ViewStateManager.State.MapView);
        bool isPeriscopeView = (state == ViewStateManager.State.PeriscopeView);
        bool isUZOView = (state == ViewStateManager.State.UZOView);

        if (isPeriscopeView || isUZOView)
        {
            gameObject.GetComponent<Renderer>().enabled = true;

            _anchor.AnchorOffsetPixels = new Vector2(-100f, 100f);
            _firstCall = true;
        }
        else if (isMapView)
        {
            gameObject.GetComponent<Renderer>().enabled = true;

            // Only the first map frame after a scope view writes the offset; returning to the map
            // through any other view leaves the anchor as it was.
            if (_firstCall)
            {
                _firstCall = false;

                _x = -100f;
                _y = 280f;
                _anchor.AnchorOffsetPixels = new Vector2(_x, _y);
            }
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
