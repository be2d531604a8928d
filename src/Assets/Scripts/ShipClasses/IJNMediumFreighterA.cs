/*
 * Defines the medium freighter, a non-warship with only the shared Ship behaviour. Awake loads its
 * map icons with renderers off and sets its stats (12 knots, 250 hull points, 13000 tons, removal
 * depth -4.5), and Update runs the shared per-frame update.
 */
using UnityEngine;
using UnityEngine.UI;

using Vectrosity;

public class IJNMediumFreighterA : Ship
{
	public IJNMediumFreighterA()
	{
	}

	private void Awake()
	{
		initialize();
	
		_mapIconPosition = (GameObject)Instantiate(Resources.Load("Map Ship Position", typeof(GameObject)));
		_mapIconPositionSprite = _mapIconPosition.GetComponent<tk2dSprite>();
		_mapIconPosition.GetComponent<Renderer>().enabled = false;
		
		_mapIconCourse = (GameObject)Instantiate(Resources.Load("Map Ship Course", typeof(GameObject)));
		_mapIconCourseSprite = _mapIconCourse.GetComponent<tk2dSprite>();
		_mapIconCourse.GetComponent<Renderer>().enabled = false;

		_class = "Medium Freighter";
		_isWarShip = false;
			
		_maxVelocity = 12f;
		_maxPossibleVelocity = _maxVelocity;
		
		_hullHitpoints = 250;
		_maxHullHitPoints = _hullHitpoints;
		
		_tons = 13000;

		_removalDepth = -4.5f;
	}

	// Update is called once per frame
	void Update()
	{
		update();
	}
}
