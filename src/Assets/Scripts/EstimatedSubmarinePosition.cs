/*
 * Models how well the enemy knows the submarine's position. Each update first publishes the true
 * map and world positions plus the current deviation. Then, depending on whether the boat is
 * submerged and whether the view is the periscope, it zeroes the deviation on a visual fix,
 * replaces it with a depth-scaled offset on a hydrophone contact, or lets it drift further through
 * addDeviation. Distance and heading come from fields the caller sets beforehand, and init must
 * run first to find the scene objects. The positions are copied before the check, so a new fix
 * shows in the next update's result.
 */
using UnityEngine;

public class EstimatedSubmarinePosition
{
    private Submarine _submarine;
    private Session _session;
    private Weather _weather;
    private ViewStateManager _viewStateManager;

    //Eigene Koordinaten auf der Karte (x,z Koordinaten)
    private Vector2 _lastKnownMapPosition = new Vector2();
    /// <summary>
    /// Offset added to the true map position; zero means an exact fix.
    /// </summary>
    private Vector2 _currentMapDeviation;
    private Vector3 _lastKnownRealPosition = new Vector3();
    /// <summary>
    /// The same offset in world units, on x and z only, with y kept at zero.
    /// </summary>
    private Vector3 _currentRealDeviation;

    private int _distanceFromDestroyer;
    /// <summary>
    /// Angle in degrees as set by the caller; only headingFactor reads it.
    /// </summary>
    private float _headingToDestroyer;

    private WaterTemperature _waterTemperature;

    private bool _isSubCurrentlySpotted;
    /// <summary>
    /// 100 on a visual fix and the hydrophone percentage when that contact succeeds; otherwise 0.
    /// </summary>
    private int _detectionChance;

	public EstimatedSubmarinePosition()
    {

    }

    public bool isSpotted()
    {
        return _isSubCurrentlySpotted;
    }

    public int getDetectionChance()
    {
        return _detectionChance;
    }
	
    //Initalisierungsfunktion, wird bei den Level-Intro aufgerufen
	public void init ()
   {
        //Referenzen besorgen
        _submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
        // GameObject.Find returns null when no object has that name, so the GetComponent calls
        // need these named objects in the scene.
        _session = GameObject.Find("Session").GetComponent<Session>();
        _weather = GameObject.Find("Weather").GetComponent<Weather>();
        _viewStateManager = GameObject.Find("ViewStateManager").GetComponent<ViewStateManager>();

        _waterTemperature = new WaterTemperature();

        _currentMapDeviation = Vector2.zero;
        _currentRealDeviation = Vector3.zero;

        _isSubCurrentlySpotted = false;
	}
	
    //Update-Funktion. Entfernung der gegnerischen Einheit zum Boot, Sicht (Wetter), Tauchtiefe, Wassertemperatur und Geschwindigkeit wirken auf die Ungenauigkeit
    public void update()
    {
        //vorhandene Abweichung zu der tatsächlichen Position
        _lastKnownMapPosition = _submarine.getMapPosition() + _currentMapDeviation;
        _lastKnownRealPosition = _submarine.transform.position + _currentRealDeviation;

        //Bonus auf die Entfernung, die vom Zerstörer ausgehend noch erkannt werden kann
        float headingFactor = 1.0f + 2.0f * Mathf.Abs(_headingToDestroyer - 90.0f) / 90.0f;
        
        //Wetter (Nebel/Sicht)
        Weather.Visibility visibility = _weather.getVisibility();

        //Wenn Submarine tauchen...
        if (_submarine.isUnderWater())
        {
            float currentSubmersionDepth = Mathf.Abs(_submarine.getCurrentDepth());
            int absTele = Mathf.Abs(_submarine.getTelegraph());
            float thermalLayerDepth = _waterTemperature.getThermalLayerStartDepth();

            //Detektion im Sehrohr
            ViewStateManager.State state = _viewStateManager.getCurrentState();
            // While submerged, a visual fix is possible only in periscope view; every other view
            // state uses the hydrophone branch.
            if (state == ViewStateManager.State.PeriscopeView)
            {
                float maxDistToSpotSub = 0.0f;

                switch (visibility)
                {
                    case Weather.Visibility.poor: maxDistToSpotSub = Constants.VIS_POOR_PERISCOPE; break;
                    case Weather.Visibility.fair: maxDistToSpotSub = Constants.VIS_FAIR_PERISCOPE; break;
                    case Weather.Visibility.good: maxDistToSpotSub = Constants.VIS_GOOD_PERISCOPE; break;
                    case Weather.Visibility.superb: maxDistToSpotSub = Constants.VIS_SUPERB_PERISCOPE; break;
                }

                // Reseeds the shared UnityEngine.Random state from real time in milliseconds
                // before drawing.
                Random.InitState((int)(Time.realtimeSinceStartup * 1000));
                Random.Range(0.0f, 0.0f); //Warum ist der erste Wert immer 1?!
                // Spreads the detection range by ±10%.
                float distFactor = Random.Range(0.9f, 1.1f);

                float difficultyFactor = 1.0f;
                switch (Preferences._instance._difficulty)
                {
                    case Preferences.Difficulty.EASY: difficultyFactor = 0.25f; break;
                    case Preferences.Difficulty.MEDIUM: difficultyFactor = 1.0f; break;
                    case Preferences.Difficulty.HARD: difficultyFactor = 1.5f; break;
                }

                // Easy cuts the periscope range to a quarter and hard raises it by half; a fix
                // clears the whole accumulated deviation.
                if (_distanceFromDestroyer < maxDistToSpotSub * distFactor * difficultyFactor)
                {
                    _currentMapDeviation = Vector2.zero;
                    _currentRealDeviation = Vector3.zero;

                    _isSubCurrentlySpotted = true;
                    _detectionChance = 100;
                }
                else
                {
                    addDeviation();

                    _detectionChance = 0;
                    _isSubCurrentlySpotted = false;
                }
            }
            else//Detektion beim Hydrophon
            {
                Random.InitState((int)(Time.realtimeSinceStartup * 1000));
                Random.Range(0.0f, 0.0f); //Warum ist der erste Wert immer 1?!
                float distFactor = Random.Range(0.9f, 1.1f);

                // Hydrophone range is 585 × headingFactor × spread; at heading 0 that is about
                // 1755 ± 10%.
                if (_distanceFromDestroyer < 585.0f * headingFactor * distFactor)
                {
                    float oldDetectionChance = 50.0f;
                    // Below the thermal layer the chance is only telegraph magnitude + 1 percent,
                    // from 1 to 6. Above it the chance is 50 × (magnitude + 1) / 5, so stopped
                    // gives 10 and step 4 gives 50.
                    if (currentSubmersionDepth > thermalLayerDepth)
                    {
                        oldDetectionChance = absTele + 1;
                    }
                    else
                    {
                        oldDetectionChance *= (absTele + 1) / 5.0f;
                    }

                    _detectionChance = (int)oldDetectionChance;

                    Random.InitState((int)(Time.realtimeSinceStartup * 1000));
                    Random.Range(0.0f, 0.0f); //Warum ist der erste Wert immer 1?!
                    // Integer Range excludes its upper bound, so the dice runs from 0 to 100.
                    int detectionDice = Random.Range(0, 101);

                    float divergenceFactor = 20.0f;
                    switch (Preferences._instance._difficulty)
                    {
                        case Preferences.Difficulty.EASY: divergenceFactor = 20.0f; break;
                        case Preferences.Difficulty.MEDIUM: divergenceFactor = 10.0f; break;
                        case Preferences.Difficulty.HARD: divergenceFactor = 5.0f; break;
                    }


                    // A contact also requires hasFirstTorpedoHit. The new offset replaces the
                    // deviation instead of adding to it, with each axis uniform in ±divergence ×
                    // depth/200; medium at depth 100 gives up to ±5 per axis.
                    if (detectionDice < _detectionChance && _submarine.hasFirstTorpedoHit())
                    {
                        float engineFactor = currentSubmersionDepth / 200.0f;

                        Vector2 distortionInWorldpos = new Vector2(Random.Range(-divergenceFactor, divergenceFactor), Random.Range(-divergenceFactor, divergenceFactor));
                        distortionInWorldpos *= engineFactor;

                        _currentMapDeviation = Constants.UNITY_TO_MAP * distortionInWorldpos;
                        distortionInWorldpos /= Constants.METER_PER_UNIT;
                        _currentRealDeviation = new Vector3(distortionInWorldpos.x, 0.0f, distortionInWorldpos.y);

                        _isSubCurrentlySpotted = true;
                    }
                    else
                    {
                        addDeviation();

                        _detectionChance = 0;
                        _isSubCurrentlySpotted = false;
                    }
                }
                else
                {
                    addDeviation();

                    _detectionChance = 0;
                    _isSubCurrentlySpotted = false;
                }
            }
        }
        else
        {
            // Surfaced range is the end-on visibility value times headingFactor. A visibility
            // outside the four cases leaves it at 0, so no fix is possible.
            float maxDistToSpotSub = 0.0f;

            switch (visibility)
            {
                case Weather.Visibility.poor: maxDistToSpotSub = Constants.VIS_POOR_END_ON * headingFactor; break;
                case Weather.Visibility.fair: maxDistToSpotSub = Constants.VIS_FAIR_END_ON * headingFactor; break;
                case Weather.Visibility.good: maxDistToSpotSub = Constants.VIS_GOOD_END_ON * headingFactor; break;
                case Weather.Visibility.superb: maxDistToSpotSub = Constants.VIS_SUPERB_END_ON * headingFactor; break;
            }

            Random.InitState((int)(Time.realtimeSinceStartup * 1000));
            Random.Range(0.0f, 0.0f); //Warum ist der erste Wert immer 1?!
            float distFactor = Random.Range(0.9f, 1.1f);

            float difficultyFactor = 1.0f;
            switch (Preferences._instance._difficulty)
            {
                // Surfaced, easy halves the range, where the periscope branch used a quarter.
                case Preferences.Difficulty.EASY: difficultyFactor = 0.5f; break;
                case Preferences.Difficulty.MEDIUM: difficultyFactor = 1.0f; break;
                case Preferences.Difficulty.HARD: difficultyFactor = 1.5f; break;
            }

            if (_distanceFromDestroyer < maxDistToSpotSub * distFactor * difficultyFactor)
            {
                //KI weiß 100%, wo ein aufgetauchtes Boot ist.
                _currentMapDeviation = Vector2.zero;
                _currentRealDeviation = Vector3.zero;

                _isSubCurrentlySpotted = true;
                _detectionChance = 100;
            }
            else
            {
                addDeviation();

                _detectionChance = 0;
                _isSubCurrentlySpotted = false;
            }
        }
	}

    public void setDistanceFromDestroyer(int distance)
    {
        _distanceFromDestroyer = distance;
    }

    public void setHeadingToDestroyer(float angle)
    {
        _headingToDestroyer = angle;
    }

    public Vector2 getLastKnownMapPosition()
    {
        return _lastKnownMapPosition;
    }

    public Vector3 getLastKnownRealPosition()
    {
        return _lastKnownRealPosition;
    }
   
    /// <summary>
    /// Random walk: each call adds a step per axis that is uniform in ±divergence × deltaTime, so
    /// the error keeps growing while the boat is unseen. Medium at deltaTime 0.02 moves at most 0.2
    /// per axis per frame, and easy has the widest spread. No reseed happens here, so it continues
    /// from the current Random state.
    /// </summary>
    private void addDeviation()
    {
        float divergenceFactor = 20.0f;
        switch (Preferences._instance._difficulty)
        {
            case Preferences.Difficulty.EASY: divergenceFactor = 20.0f; break;
            case Preferences.Difficulty.MEDIUM: divergenceFactor = 10.0f; break;
            case Preferences.Difficulty.HARD: divergenceFactor = 5.0f; break;
        }

        Vector2 distortionInWorldpos = new Vector2(Random.Range(-divergenceFactor, divergenceFactor), Random.Range(-divergenceFactor, divergenceFactor));
        distortionInWorldpos *= Time.deltaTime;

        // The map offset is the step scaled by UNITY_TO_MAP; the world offset is the step divided
        // by METER_PER_UNIT.
        _currentMapDeviation += Constants.UNITY_TO_MAP * distortionInWorldpos;
        distortionInWorldpos /= Constants.METER_PER_UNIT;
        _currentRealDeviation += new Vector3(distortionInWorldpos.x, 0.0f, distortionInWorldpos.y);
    }
}
