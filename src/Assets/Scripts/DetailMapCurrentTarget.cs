/*
 * Each frame, places a marker on the detail map at the submarine's current detail map point,
 * scaled by the map's zoom, and hides it outside the map view, outside the detail map, or when no
 * point is set.
 */
using UnityEngine;

public class DetailMapCurrentTarget : MonoBehaviour {

	private Submarine _submarine;
	private ViewStateManager _viewStateManager;
	private tk2dCameraAnchor _anchor;
	private MapDetail _detailMap;

	// Use this for initialization
	void Start () {
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
		_anchor = GameObject.Find("Detail Map Current Target").GetComponent<tk2dCameraAnchor>();
		GameObject obj = GameObject.Find("Map Detail View");
		_detailMap = obj.GetComponent<MapDetail>();
	}
	
	// Update is called once per frame
	void Update () {
		ViewStateManager.State state = _viewStateManager.getCurrentState ();
		bool mapView = state == ViewStateManager.State.MapView;
		bool detailMap = _submarine.isInDetailMap();
		// The unset check runs on the scaled value: the cleared point (-2000, -2000) at zoom 2
		// becomes -4000 and still falls below -1000.
		Vector2 detailMapPoint = _detailMap.getZoom() * _submarine.getCurrentDetailMapPoint();
		if (!mapView || !detailMap || detailMapPoint.x < -1000) {
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		} else {
			gameObject.GetComponent<Renderer>().enabled = true;
		}

		_anchor.AnchorOffsetPixels = new Vector2(detailMapPoint.x,detailMapPoint.y);
	}
}
