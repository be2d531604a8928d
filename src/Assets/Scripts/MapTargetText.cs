/*
 * Shows a confirmation message on the map view whenever the submarine's target, converted to
 * sector coordinates, changes. The message names the home base when the sector equals the Midway
 * constants. Otherwise it uses the sector's longitude and latitude labels from the two lookup
 * methods. The text is fully visible for 3 s, then fades out over the next 5 s.
 */
using UnityEngine;

public class MapTargetText : MonoBehaviour
{
    private Submarine _submarine;
    private ViewStateManager _viewStateManager;
    private tk2dTextMesh _text;
    private Vector2 _lastPosition;
    private float _startTime;

    private void Start()
    {
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();
        _text = GetComponent<tk2dTextMesh>();

        _text.text = string.Empty;
        _text.Commit();

        // Seeding with the current target means no message appears for the target already set at
        // start.
        _lastPosition = Utils.mapToSectorCoordinates(_submarine.getTargetSector());
        _startTime = 0f;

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

        gameObject.GetComponent<Renderer>().enabled = true;
        // Alpha defaults to zero every frame, so once 8 s have passed the text stays invisible
        // without being cleared.
        _text.color = new Color(1f, 1f, 1f, 0f);

        Vector2 mapTargetSector = _submarine.getTargetSector();
        Vector2 sectorTargetSector = Utils.mapToSectorCoordinates(mapTargetSector);

        // Check if target changed
        if (sectorTargetSector.x != _lastPosition.x || sectorTargetSector.y != _lastPosition.y)
        {
            _lastPosition = new Vector2(sectorTargetSector.x, sectorTargetSector.y);
            // Restarting the timer opens the 8 s display window for the new text.
            _startTime = Time.time;

            if ((int)sectorTargetSector.x == Constants.MIDWAY_SECTOR_X && (int)sectorTargetSector.y == Constants.MIDWAY_SECTOR_Y)
            {
                _text.text = "Aye captain, setting new course to Midway Home Base!";
            }
            else
            {
                string xText = getXQuadrant((int)sectorTargetSector.x);
                string yText = getYQuadrant((int)sectorTargetSector.y);

                _text.text = "Aye captain, setting new course to sector " + xText + ", " + yText + "!";
            }

            // Commit applies the changed string to the text mesh.
            _text.Commit();
        }

        float deltaTime = Time.time - _startTime;
        if (deltaTime < 8f)
        {
            if (deltaTime > 3f)
            {
                // Between 3 and 8 s alpha falls linearly from 1 to 0; for example, 5.5 s gives
                // 0.5.
                float color = (8f - deltaTime) / 5f;
                _text.color = new Color(1f, 1f, 1f, color);
            }
            else
            {
                _text.color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Maps sector x from -4 to 4 to a longitude label in 10 degree steps. Any other value yields
    /// an empty string.
    /// </summary>
    private string getXQuadrant(int xGrid)
    {
        string text = string.Empty;
        
        switch (xGrid)
        {
            case -4: text = "100°E"; break;
            case -3: text = "110°E"; break;
            case -2: text = "120°E"; break;
            case -1: text = "130°E"; break;
            case 0: text = "140°E"; break;
            case 1: text = "150°E"; break;
            case 2: text = "160°E"; break;
            case 3: text = "170°E"; break;
            case 4: text = "180°E"; break;
        }

        return text;
    }

    /// <summary>
    /// Maps sector y from -3 to 3 to a latitude label. Out-of-range values give an empty string.
    /// </summary>
    private string getYQuadrant(int yGrid)
    {
        string text = string.Empty;
        
        switch (yGrid)
        {
            case -3: text = "0°N"; break;
            case -2: text = "10°N"; break;
            case -1: text = "20°N"; break;
            case 0: text = "30°N"; break;
            case 1: text = "40°N"; break;
            case 2: text = "50°N"; break;
            case 3: text = "60°N"; break;
        }

        return text;
    }
}
