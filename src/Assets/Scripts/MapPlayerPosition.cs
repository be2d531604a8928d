/*
 * Shows the player icon only in the map view. Each frame it is placed at the submarine's map
 * position, or at zero offset from its anchor while the submarine is in the detail map. It stays
 * visible at any velocity.
 */
using UnityEngine;

public class MapPlayerPosition : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private tk2dCameraAnchor _anchor;

    private void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _anchor = GameObject.Find("Map Player Position").GetComponent<tk2dCameraAnchor>();

        Vector2 submarinePosition = _submarine.getMapPosition();

        // Set once at start so the icon is already in place before the first Update.
        _anchor.AnchorOffsetPixels = new Vector2(submarinePosition.x, submarinePosition.y);
    }

    private void Update()
    {
        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isMapView = viewState == ViewStateManager.State.MapView;

        if (!isMapView)
        {
            gameObject.GetComponent<Renderer>().enabled = false;
            return;
        }

        gameObject.GetComponent<Renderer>().enabled = true;

        // Adjust position of the player icon
        if (_submarine.isInDetailMap())
        {
            // In the detail map the icon sits exactly on the anchor point.
            _anchor.AnchorOffsetPixels = new Vector2(0f, 0f);
        }
        else
        {
            Vector2 submarinePosition = _submarine.getMapPosition();

            _anchor.AnchorOffsetPixels = new Vector2(submarinePosition.x, submarinePosition.y);
        }
    }
}
