/*
 * Hides this object's renderer in the system view, and in the map view unless the submarine is in
 * its detail map; in every other case the renderer follows Globals._guiEnabled and is shown only
 * while it is true.
 */
using UnityEngine;

public class HideInMapMode : MonoBehaviour
{
	private Submarine _submarine;
	private ViewStateManager _viewStateManager;

	//---------------------------------------

	void Start ()
	{
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
	}

	//---------------------------------------

	void Update ()
	{
		ViewStateManager.State _viewState = _viewStateManager.getCurrentState();
		bool _mapView = (_viewState == ViewStateManager.State.MapView ? true : false);
		bool _systemView = (_viewState == ViewStateManager.State.SystemView ? true : false);
		bool _detailMap = _submarine.isInDetailMap();

		if ((_mapView == true && _detailMap == false) || _systemView == true)
		{
			GetComponent<Renderer>().enabled = false;
		}
		else
		{
      if (Globals._guiEnabled == false) // Toggle GUI With "G" Key
      {
          GetComponent<Renderer>().enabled = false;
          return;
      }
			GetComponent<Renderer>().enabled = true;
		}
	}
}
