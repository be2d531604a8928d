/*
 * Shows the periscope frame image only in the periscope view. Each frame it picks the day or night
 * sprite from the sky light intensity.
 */
using UnityEngine;

public class PeriscopeView : MonoBehaviour
{
    private ViewStateManager _viewStateManager;
    private tk2dSprite _sprite;
    private Light _todSkyLight;

    private void Start()
    {
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _sprite = GetComponent<tk2dSprite>();
        _todSkyLight = GameObject.FindWithTag("Sky Dome Light").GetComponent<Light>();

        // Hide periscope view holder image by default
        gameObject.GetComponent<Renderer>().enabled = false;
    }

    private void Update()
    {
        ViewStateManager.State viewState = _viewStateManager.getCurrentState();
        bool isPeriscopeView = viewState == ViewStateManager.State.PeriscopeView;

        // Set to visible if we are on periscope view
        if (isPeriscopeView)
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<Renderer>().enabled = false;
            // Returning here skips the sprite choice while the image is hidden.
            return;
        }

        // Set image for periscope view
        if (_todSkyLight.intensity > 0.2f)
        {
            // Intensity above 0.2 selects the day frame, and 0.2 or less the night one; 0.5 gives
            // day and 0.1 gives night.
            _sprite.SetSprite("periscopeview");
        }
        else
        {
            _sprite.SetSprite("periscopeview_night");
        }        
    }
}
