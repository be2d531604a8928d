/*
 * Shows the map scale graphic only while the map view is active and the submarine is not in the
 * detail map. Visibility is rechecked every frame.
 */
using UnityEngine;

public class MapShowScale : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;

    private void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();

        // Starts hidden, so nothing is drawn before the first Update decides visibility.
        gameObject.GetComponent<Renderer>().enabled = false;
    }

    private void Update()
    {
        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isMapView = viewState == ViewStateManager.State.MapView;
        bool isInDetailMap = _submarine.isInDetailMap();

        if (isMapView && !isInDetailMap)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
