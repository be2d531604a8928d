/*
 * Enables this object's renderer only while the view state is GunView, polling the
 * ViewStateManager found in Start each frame.
 */
using UnityEngine;

public class ShowInGunView : MonoBehaviour {

	ViewStateManager _viewStateManager;

	void Start () 
	{
		_viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
	}
	
	void Update () 
	{
		ViewStateManager.State currentState = _viewStateManager.getCurrentState();
		
		bool inGun = currentState == ViewStateManager.State.GunView;
		
		if (!inGun)
		{
			gameObject.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			gameObject.GetComponent<Renderer>().enabled = true;
		}

	}
}
