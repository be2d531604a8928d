/*
 * Rolls a random weather state, maps its visibility to a sighting distance on the submarine, and
 * sets cloud values and a rain object on the sky dome. A new game rolls in init through
 * changeWeather. A loaded game calls load, which rolls as well and then restores the saved
 * visibility and rain flag; cloud values are drawn afresh either way.
 */
using UnityEngine;

public class Weather : MonoBehaviour
{	
	public enum Visibility
	{
		poor,
		fair,
		good,
		superb
	}

	private TOD_Sky _todSky = null;
	private TOD_Time _todTime = null;
	private Submarine _submarine = null;
	private Session _session = null;
	private GameObject _rain;
	private Visibility _visibility;
	private bool _isRaining;

	public void load()
	{
		init();
		// Overwrites the weather that init just rolled; the distances below repeat those in
		// changeWeather.
		_visibility = GameData._instance._WeatherVisibility;
		_isRaining = GameData._instance._WeatherIsRaining;
		if (_visibility == Visibility.superb) {			
			_submarine.setCurrentVisibilityDistance(23040.0f);
		} else if (_visibility == Visibility.good) {			
			_submarine.setCurrentVisibilityDistance(17190.0f);
		} else if (_visibility == Visibility.fair) {			
			_submarine.setCurrentVisibilityDistance(11340.0f);
		} else if (_visibility == Visibility.poor) {			
			_submarine.setCurrentVisibilityDistance(7650.0f);
		}		
		if (_isRaining) {
			_todSky.Clouds.Coverage = 1.0f;
			_todSky.Clouds.Attenuation = 0.9f;
			_todSky.Clouds.Brightness = Random.Range(0.8f, 1.0f);			
			_rain.SetActive(true);
		} else {			
			_rain.SetActive(false);
			if (_visibility == Visibility.superb) {			
				_todSky.Clouds.Coverage = Random.Range(0.0f, 0.3f);
				_todSky.Clouds.Attenuation = Random.Range(0.2f, 0.5f);
				_todSky.Clouds.Brightness = Random.Range(1.0f, 1.2f);
			} else {			
				_todSky.Clouds.Coverage = Random.Range(0.1f, 1.0f);
				_todSky.Clouds.Attenuation = Random.Range(0.3f, 0.9f);
				_todSky.Clouds.Brightness = Random.Range(0.8f, 1.2f);
			}
		}
	}
	
	public void save()
	{
		GameData._instance._WeatherVisibility = _visibility;
		GameData._instance._WeatherIsRaining = _isRaining;
	}

	void Start()
	{
		if (!GameData._instance._shallLoadPreviousGame) {
			init ();
		}
	}

	void init()
	{
		_isRaining = false;
		_todSky = GameObject.FindWithTag ("Sky Dome").GetComponent <TOD_Sky>();
		_todTime = _todSky.GetComponent <TOD_Time>();
		_submarine = GameObject.Find ("us_balao").GetComponent <Submarine>();
		_session = GameObject.Find("Session").GetComponent<Session>();
		// Found by name; changeWeather calls SetActive on it without a null check, so a Rain
		// object must exist in the scene.
		_rain = GameObject.Find ("Rain");

		changeWeather();
		if (_submarine) {
			if (_visibility == Visibility.superb) {			
				_submarine.setCurrentVisibilityDistance(23040.0f);
			} else if (_visibility == Visibility.good) {			
				_submarine.setCurrentVisibilityDistance(17190.0f);
			} else if (_visibility == Visibility.fair) {			
				_submarine.setCurrentVisibilityDistance(11340.0f);
			} else if (_visibility == Visibility.poor) {			
				_submarine.setCurrentVisibilityDistance(7650.0f);
			}		
		}
		
		if (_rain) {
			if (_isRaining) {
				_rain.SetActive(true);
			} else {			
				_rain.SetActive(false);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void changeWeather()
	{
		// Seeds Unity's shared Random from milliseconds since startup, which also changes the
		// sequence every other script draws from afterwards.
		Random.InitState ((int)(Time.realtimeSinceStartup*1000.0f));
		Random.Range(0.0f, 0.0f);
		// Integer Range excludes its maximum, so this yields 1 to 4, and the training case yields
		// 3 to 4, giving only good or superb weather.
		int weather = Random.Range(1, 5);
		
		if (GameData._instance._isTrainingBattle) {			
			weather = Random.Range(3, 5);
		}
			
		switch (weather) {
			case 1:
				_visibility = Visibility.poor;
				break;
			case 2:
				_visibility = Visibility.fair;
				break;
			case 3:
				_visibility = Visibility.good;
				break;
			case 4:
				_visibility = Visibility.superb;
				break;
			default:
				break;
		}
		
		if (weather < 4) {
			// Rain is possible only below superb: rolls of 76 to 100 out of 0 to 100 mean rain,
			// which is 25 of 101 values, about 25 percent.
			int rainRoll = Random.Range(0, 101);
			if (rainRoll > 75) {
				_isRaining = true;
			} else {
				_isRaining = false;
			}	
		} else {
			_isRaining = false;
		}
		
		// Rain fixes coverage at 1 and attenuation at 0.9. Without rain, superb weather draws
		// coverage up to 0.3 and the other levels draw 0.1 to 1.
		if (_isRaining) {
			_todSky.Clouds.Coverage = 1.0f;
			_todSky.Clouds.Attenuation = 0.9f;
			_todSky.Clouds.Brightness = Random.Range(0.8f, 1.0f);			
			_rain.SetActive(true);
		} else {			
			_rain.SetActive(false);
			if (weather == 4) {
				_todSky.Clouds.Coverage = Random.Range(0.0f, 0.3f);
				_todSky.Clouds.Attenuation = Random.Range(0.2f, 0.5f);
				_todSky.Clouds.Brightness = Random.Range(1.0f, 1.2f);
			} else {
				_todSky.Clouds.Coverage = Random.Range(0.1f, 1.0f);
				_todSky.Clouds.Attenuation = Random.Range(0.3f, 0.9f);
				_todSky.Clouds.Brightness = Random.Range(0.8f, 1.2f);
			}
		}
		
		// Better visibility gives a larger distance: 7650, 11340, 17190 and 23040 from poor to
		// superb.
		if (_submarine) {
			if (_visibility == Visibility.superb) {			
				_submarine.setCurrentVisibilityDistance(23040.0f);
			} else if (_visibility == Visibility.good) {			
				_submarine.setCurrentVisibilityDistance(17190.0f);
			} else if (_visibility == Visibility.fair) {			
				_submarine.setCurrentVisibilityDistance(11340.0f);
			} else if (_visibility == Visibility.poor) {			
				_submarine.setCurrentVisibilityDistance(7650.0f);
			}		
		}
	}

	public Visibility getVisibility()
	{
		return _visibility;
	}

	/// <summary>
	/// Returns the lowercase level name, or an empty string for a value outside the four levels.
	/// </summary>
	public string getVisibilityText()
	{
		string text = string.Empty;
		if (_visibility == Visibility.fair) {
			text = "fair";
		} else if (_visibility == Visibility.good) {
			text = "good";
		} else if (_visibility == Visibility.poor) {
			text = "poor";
		} else if (_visibility == Visibility.superb) {
			text = "superb";
		}
		return text;
	}

	public bool isRaining()
	{
		return _isRaining;
	}
}
