/*
 * Shows the UZO overlay sprite only in UZO view, choosing a day or night image from the sky light
 * intensity. In periscope view it leaves the renderer as it was.
 */
using UnityEngine;

public class UzoView : MonoBehaviour
{
	private  ViewStateManager _viewStateManager = null;
	private tk2dSprite _sprite = null;
	private Light _todSkyLight = null;
        
	// Use this for initialization
	void Start ()
    {
		_viewStateManager = GameObject.Find ("ViewStateManager").GetComponent <ViewStateManager>();
		_sprite = this.GetComponent<tk2dSprite>();
		_todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();
		
		// Stays hidden until Update sees the UZO view.
		gameObject.GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
		ViewStateManager.State viewState = _viewStateManager.getCurrentState();
		bool isUzoView = viewState == ViewStateManager.State.UZOView;
		bool isPeriscopeView = viewState == ViewStateManager.State.PeriscopeView;
		
		if (isPeriscopeView) {
			return;
		}
		
		if (isUzoView) {
			gameObject.GetComponent<Renderer>().enabled = true;
		} else {
			gameObject.GetComponent<Renderer>().enabled = false;
			return;
		}
		
        // At or below 0.2 intensity the night image is used.
        if (_todSkyLight.intensity > 0.2f) {
			_sprite.SetSprite ("uzo_view");
        } else {
			_sprite.SetSprite ("uzo_view_night");
        }
	}
}
