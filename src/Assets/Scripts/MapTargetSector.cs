/*
 * Draws the target sector icon on the map view at the submarine's target sector. Its pulse is
 * timed from when that target was set: a half-second zoom-in, then an alpha flicker that repeats
 * each second. It is hidden outside the map view.
 */
using UnityEngine;

public class MapTargetSector : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private tk2dCameraAnchor _anchor;
    private tk2dSprite _sprite;
    private Vector2 _lastPosition;

    private void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _anchor = GameObject.Find("Map Target Sector").GetComponent<tk2dCameraAnchor>();
        _sprite = GetComponent<tk2dSprite>();

        _lastPosition = _submarine.getTargetSector();

        // Hide icon
        gameObject.GetComponent<Renderer>().enabled = false;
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

        Vector2 targetSector = _submarine.getTargetSector();

        // Show icon
        gameObject.GetComponent<Renderer>().enabled = true;
        // Full colour and unit scale are reset every frame, so the zoom-in values from the first
        // half second do not persist afterwards.
        _sprite.color = new Color(1f, 1f, 1f, 1f);
        _sprite.scale = new Vector3(1f, 1f, 1f);

        // Check if target changed
        if (targetSector.x != _lastPosition.x || targetSector.y != _lastPosition.y)
        {
            _lastPosition = new Vector2(targetSector.x, targetSector.y);
        }

        // Pulsate icon
        float targetSectorSetTime = _submarine.getTargetSectorSetTime();
        float deltaTimeSeconds = Time.time - targetSectorSetTime;

        if (deltaTimeSeconds < 0.5f)
        {
            // In the first 0.5 s the scale shrinks from 2 to 1 while alpha rises from 0 to 1. For
            // example, at 0.25 s the scale is 1.5 and alpha is 0.5.
            float scale = 2f - 2f * deltaTimeSeconds;
            _sprite.color = new Color(1f, 1f, 1f, 2f * deltaTimeSeconds);
            _sprite.scale = new Vector3(scale, scale, 1f);
        }
        else
        {
            // After that, the fractional second drives alpha from 1 down toward 0.5, jumping back
            // to 1 each whole second. For example, 1.25 s gives 250 ms and alpha 0.875.
            int deltaTimeMiliseconds = ((int)(deltaTimeSeconds * 1000)) % 1000;
            float color = 1f - (deltaTimeMiliseconds / 2000f);
            _sprite.color = new Color(1f, 1f, 1f, color);
        }

        _anchor.AnchorOffsetPixels = targetSector;
    }
}
