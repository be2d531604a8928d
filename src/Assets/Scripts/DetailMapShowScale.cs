/*
 * Shows this object's renderer only while the map view is active and the submarine is in the
 * detail map, rechecking both each frame.
 */
using UnityEngine;

public class DetailMapShowScale : MonoBehaviour {

	private Submarine _submarine;
	private ViewStateManager _viewStateManager;

	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		// Starts hidden so it does not appear before the first Update checks the view state.
		gameObject.GetComponent<Renderer>().enabled = false;
    }
	
	// Update is called once per frame
	void Update () {
		ViewStateManager.State state = _viewStateManager.getCurrentState ();
		bool mapView = state == ViewStateManager.State.MapView;
		bool detailMap = _submarine.isInDetailMap ();

		if (mapView && detailMap) {
			gameObject.GetComponent<Renderer>().enabled = true;
		} else {
			gameObject.GetComponent<Renderer>().enabled = false;
		}
	}
}
