/*
 * Shows this renderer only while the view is map and the submarine reports it is in the detail
 * map, re-checked each frame. It starts hidden until the first Update.
 */
using UnityEngine;

public class ShowTimeWarp : MonoBehaviour
{
	private ViewStateManager _viewStateManager;
	private Submarine _submarine;
	
	void Start()
	{
		gameObject.GetComponent<Renderer>().enabled = false;
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
	}
	
	void Update()
	{
		ViewStateManager.State state = _viewStateManager.getCurrentState();
		bool isMapView = (state == ViewStateManager.State.MapView);
		// The overview map alone is not enough; both conditions must hold in the same frame.
		bool isDetailmap = _submarine.isInDetailMap();
		
		if (isMapView && isDetailmap)
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
