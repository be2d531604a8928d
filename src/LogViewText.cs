/*
 * Fills a tk2d text mesh with the log text for the current game state and shows its renderer only
 * in the states that have a report. Start finds the session, state manager, ships manager,
 * submarine and weather objects by name and hides the panel. Update polls StateManager every frame
 * and rebuilds the whole string for the welcome, ship-spotted, attack-results, back-in-Midway and
 * game-over states, then commits it and shows the renderer. Any other state hides the panel and
 * resets the cached contact data. Bearing, water depth and the contact time are cached across
 * frames, so the spotted report keeps the values captured at first contact.
 */
using System.Collections;
using UnityEngine;

public class LogViewText : MonoBehaviour
{
	/*
	 * INSTANCE VARIABLES
	 */
	private Session _session;
	private StateManager _stateManager;
	private ShipsManager _shipsManager;
	private Submarine _submarine;
	private Weather _weather;
	/// <summary>
	/// Text mesh on this same GameObject. Every report replaces its text and then calls Commit so
	/// the mesh shows the new string.
	/// </summary>
	private tk2dTextMesh _text;
	/// <summary>
	/// Cache for the contact report, where -1000 and -1 are reset values. A negative _waterDepth is
	/// what makes the spotted branch capture a fresh bearing, depth and time.
	/// </summary>
	private int _bearing;
	private int _waterDepth;
	/// <summary>
	/// Two-digit clock strings captured together with the bearing, so the contact time stays fixed
	/// for as long as the spotted state lasts.
	/// </summary>
	private string _timeHour;
	private string _timeMinutes;

	/*
	 * PUBLIC FUNCTIONS
	 */
	private void Start()
	{
		// Lookups depend on these exact scene object names, so renaming any of those objects
		// breaks this component on its first frame.
		_session = GameObject.Find("Session").GetComponent<Session>();
		_stateManager = GameObject.Find("StateManager").GetComponent<StateManager>();
		_shipsManager = GameObject.Find("ShipsManager").GetComponent<ShipsManager>();
		_submarine = GameObject.Find("us_balao").GetComponent<Submarine>();
		_weather = GameObject.Find ("Weather").GetComponent<Weather> ();

		_text = GetComponent<tk2dTextMesh>();

		// Starting with a negative depth forces the first ship-spotted frame to capture contact
		// data.
		_bearing = -1000;
		_waterDepth = -1;
		_timeHour = string.Empty;
		_timeMinutes = string.Empty;

		// Hidden until Update reaches one of the report states.
		this.gameObject.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Each report branch assigns a fresh string with = before appending, so text never piles up
	/// between frames. Each branch returns right after showing the panel, and the game-over check
	/// pairs with the final else that hides the panel.
	/// </summary>
	private void Update()
	{
		StateManager.State stateMain = _stateManager.getCurrentState();
		// Fetched once per frame because the welcome, results and game-over texts all include the
		// submarine name.
		string subName = _submarine.getName ();

		// Clearing the cache here means a sighting after the welcome captures new contact data.
		if (stateMain == StateManager.State.GAME_PATROL_WELCOME)
		{
			_bearing = -1000;
			_waterDepth = -1;

			// The training flag selects the training briefing; otherwise the patrol briefing names
			// the submarine and its home port.
			if (GameData._instance._isTrainingBattle) {
				_text.text = "Welcome aboard captain\n\n";
				_text.text += "This is a training mission. You will find\n";
				_text.text +=  "a merchant ship right in front of you\n";
				_text.text +=  "and can get used to all controls in the\n";
				_text.text +=  "game. Be aware that there is also a\n";
				_text.text +=  "destroyer more far away behind the\n";
				_text.text +=  "freighter. Don't come too close!\n";
				_text.text +=  "Whenever you are done, just return\n";
				_text.text += "to the main menu by pressing the upper\n";
				_text.text += "right menu button.\n";
				_text.text +=  "Good luck!\n";
			} else {
				_text.text = "Welcome aboard captain\n\n";
				_text.text += "You are now in command of the\n" + subName + "\n\n";
				_text.text +=  "Home port is Midway\n";
				_text.text +=  "Your patrol zone is marked on the map\n\n";
				_text.text += "Good luck!\n";
			}

			// Commit applies the rebuilt string to the mesh before the renderer is made visible.
			_text.Commit();
			this.gameObject.GetComponent<Renderer>().enabled = true;

			return;
		}

		if (stateMain == StateManager.State.GAME_PATROL_SHIP_SPOTTED)
		{
			// Visibility picks the distances printed below, e.g. good prints 11460yd broadside and
			// 3820yd end-on. A visibility outside the four tested cases leaves both at 0, so the
			// report prints 0yd.
			Weather.Visibility visibility = _weather.getVisibility ();
			int broadsideVisible = 0;
			int endOnVisible = 0;
			int playerSurfaceHeightVisible = 0;
			int playerPeriscopeHeightVisible = 1755;
			int playerLowDeckHeightVisible = 585;

			// weather visibility affects how long a ship is visible for
			if (visibility == Weather.Visibility.superb)
			{
				broadsideVisible = 15360;
				endOnVisible = 5120;
				playerSurfaceHeightVisible = 1000;
			}
			else if (visibility == Weather.Visibility.good)
			{
				broadsideVisible = 11460;
				endOnVisible = 3820;
				playerSurfaceHeightVisible = 500;
			}
			else if (visibility == Weather.Visibility.fair)
			{
				broadsideVisible = 7560;
				endOnVisible = 2520;
				playerSurfaceHeightVisible = 350;
			}
			else if (visibility == Weather.Visibility.poor)
			{
				broadsideVisible = 5100;
				endOnVisible = 1700;
				playerSurfaceHeightVisible = 200;
			}

			// example output
			/*
				--------------------
				We have visual contact with a tanker target
				at 03:22 Bearing 256

				Today sunrise/sunset is at 05:22/19:22

				Visibility is good
				Water depth is about 2300ft

				Our broadside is visible at appr. 11460yd
				If end-on we're visible at appr. 3820yd
				
				ENGAGE?
				--------------------
			*/

			_text.text = "We have visual contact with a " + _shipsManager.getContactTypeString() + " target\n";

			// get new bearing and water depth only if player did not submerge yet
			if (_waterDepth < 0)
			{
				// Reached only on the first spotted frame after a reset, because the depth set
				// here is at least 800. Later frames reuse the cached bearing, depth and time, so
				// the random depth does not change every frame.
				_bearing = _shipsManager.getBearingLastContact();
				// Unity's integer Random.Range excludes its upper bound, so the depth is 800 to
				// 4999 ft.
				_waterDepth = Random.Range(800, 5000);
				_timeHour = _session.getClockHours().ToString();
				// Zero padding applies to single-character values only, e.g. hour 3 becomes "03"
				// and hour 14 stays "14".
				if (_timeHour.Length == 1)
				{
					_timeHour = "0" + _timeHour;
				}
				_timeMinutes = _session.getClockMinutes().ToString();
				if (_timeMinutes.Length == 1)
				{
					_timeMinutes = "0" + _timeMinutes;
				}
			}

			// merchant/tanker/troopship/destroyer is spotted at coordinates at bearing
			_text.text +=  "at " + _timeHour + ":" + _timeMinutes;
			// Bearing is printed as the plain integer from the ships manager, with no padding.
			_text.text +=  " Bearing " + _bearing.ToString() + "\n\n";

			// sunrise/sunset numbers
			string hour = _session.getSunriseHour().ToString();
			// Sunrise and sunset are recomputed and padded every frame, unlike the cached contact
			// time, e.g. hour 5 and minute 7 print as 05:07.
			if (hour.Length == 1)
			{
				hour = "0" + hour;
			}
			string minutes = _session.getSunriseMinutes().ToString();
			if (minutes.Length == 1)
			{
				minutes = "0" + minutes;
			}
			string hour2 = _session.getSunsetHour().ToString();
			if (hour2.Length == 1)
			{
				hour2 = "0" + hour2;
			}
			string minutes2 = _session.getSunsetMinutes().ToString();
			if (minutes2.Length == 1)
			{
				minutes2 = "0" + minutes2;
			}
			// sunrise/sunset
			_text.text += "Today sunrise/sunset is at " + hour + ":" + minutes + "/";
			_text.text +=  hour2 + ":" + minutes2 + "\n\n";

			// visibility and water depth
			_text.text +=  "Visibility is " + _weather.getVisibilityText() + "\n";
			// Uses the cached value, so the depth stays the same while the question is on screen.
			_text.text +=  "Water depth is about " + _waterDepth.ToString() + "ft\n\n";

			// broadside and end-on visibility
			_text.text += "Our broadside is visible at appr. " + broadsideVisible.ToString() + "yd\n";
			_text.text += "If end-on we're visible at appr. " + endOnVisible.ToString() + "yd\n\n";

			// question
			_text.text += "ENGAGE?";

			// Commit runs after the final "ENGAGE?" line so the whole report appears at once.
			_text.Commit();
			this.gameObject.GetComponent<Renderer>().enabled = true;

			return;
		}

		// patrol report after patrol
		if (stateMain == StateManager.State.GAME_PATROL_ATTACK_RESULTS)
		{
			// Resetting here makes the next sighting after an attack capture new contact data.
			_bearing = -1000;
			_waterDepth = -1;

			/*
				--------------------
				S-506
				9/21/1943

				Shinano 24/24 Sunk
				Akagi 3/3 Sunk
				Taiho 17/24 Sunk
				Kaga 0/12 Abandoned
				Zuikaku 3/12 Aband.
				Junyo 12/12 Sunk
				Ryuho 0/15 Aband.
				Chiyoda 0/2 Aband.

				Sunken merchant tonnage: 12000/58000 (all)
				Sunken warship tonnage: 102000/200000 (all)

				--------------------
			*/

			// get ship list and build squadron report
			ArrayList data = _shipsManager.getShipsData();
			// Header is the submarine name and an unpadded month/day/year line from the session
			// clock.
			_text.text = subName + "\n";
			_text.text += "" + _session.getClockMonth() + "/" + _session.getClockDay()
				+ "/" + _session.getClockYear() + "\n";
			// Each ArrayList entry is cast to ShipData, so an element of another type throws
			// InvalidCastException. Names are padded with spaces to 20 columns before the status.
			// A name of 20 or more characters gets no padding, because the inner loop condition is
			// false from the start.
			for (int i = 0; i < data.Count; ++i)
			{
				ShipData shipData = (ShipData) data[i];
				_text.text += shipData._name;
				for (int j = 0; j < (20 - shipData._name.Length); ++j)
				{
					_text.text += " ";
				}
				_text.text +=  "" + shipData._status + "\n";
			}
			// Pads with blank lines up to eight ship rows so the tonnage lines stay in place, e.g.
			// five ships add three newlines. Eight or more ships add none.
			for (int i = 0; i < (8 - data.Count); ++i)
			{
				_text.text += "\n";
			}

			// Difficulty selects which GameData counters appear, each shown as current-attack
			// tonnage over the overall total. A difficulty outside the three cases adds no tonnage
			// lines.
			switch (Preferences._instance._difficulty)
			{
				case Preferences.Difficulty.EASY :
					_text.text += "Sunken merchant tonnage: " + GameData._instance._sunkenMerchantsTonnageCurrentAttackEasy;
					_text.text += "/" + GameData._instance._sunkenMerchantsTonnageOverallEasy + " (all)";
					_text.text += "\n" + "Sunken warship tonnage: " + GameData._instance._sunkenWarshipsTonnageCurrentAttackEasy;
					_text.text += "/" + GameData._instance._sunkenWarshipsTonnageOverallEasy + " (all)";					
					break;
				case Preferences.Difficulty.MEDIUM :
					_text.text += "Sunken merchant tonnage: " + GameData._instance._sunkenMerchantsTonnageCurrentAttackMedium;
					_text.text += "/" + GameData._instance._sunkenMerchantsTonnageOverallMedium + " (all)";
					_text.text += "\n" + "Sunken warship tonnage: " + GameData._instance._sunkenWarshipsTonnageCurrentAttackMedium;
					_text.text += "/" + GameData._instance._sunkenWarshipsTonnageOverallMedium + " (all)";					
					break;
				case Preferences.Difficulty.HARD :
					_text.text += "Sunken merchant tonnage: " + GameData._instance._sunkenMerchantsTonnageCurrentAttackHard;
					_text.text += "/" + GameData._instance._sunkenMerchantsTonnageOverallHard + " (all)";
					_text.text += "\n" + "Sunken warship tonnage: " + GameData._instance._sunkenWarshipsTonnageCurrentAttackHard;
					_text.text += "/" + GameData._instance._sunkenWarshipsTonnageOverallHard + " (all)";					
					break;
			}

			_text.Commit();
			this.gameObject.GetComponent<Renderer>().enabled = true;

			return;
		}

		// patrol report makes it back to midway
		if (stateMain == StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS)
		{
			// Clearing the cache after returning to port makes the next patrol's first sighting
			// capture fresh data.
			_bearing = -1000;
			_waterDepth = -1;
			
			/*
				--------------------
				S-506
				9/28/1943

				Welcome back! Your results:

				Patrol sunken merchant tonnage: 12000
				Patrol sunken warship tonnage: 102000

				Congratulations! You've been awarded with
				NAVY CROSS

				--------------------
			*/

			// print stats
			_text.text = subName + "\n";
			_text.text += "" + _session.getClockMonth() + "/" + _session.getClockDay()
				+ "/" + _session.getClockYear() + "\n\n";
			_text.text += "Welcome back! Your results:\n\n";

			// Shows only last-patrol totals for the current difficulty, not the running overall
			// totals used in the attack report.
			switch (Preferences._instance._difficulty)
			{
				case Preferences.Difficulty.EASY :
					_text.text += "Patrol sunken merchant tonnage: " + GameData._instance._sunkenMerchantsTonnageLastPatrolEasy;
					_text.text += "\n" + "Patrol sunken warship tonnage: " + GameData._instance._sunkenWarshipsTonnageLastPatrolEasy;
					break;
				case Preferences.Difficulty.MEDIUM :
					_text.text += "Patrol sunken merchant tonnage: " + GameData._instance._sunkenMerchantsTonnageLastPatrolMedium;
					_text.text += "\n" + "Patrol sunken warship tonnage: " + GameData._instance._sunkenWarshipsTonnageLastPatrolMedium;
					break;
				case Preferences.Difficulty.HARD :
					_text.text += "Patrol sunken merchant tonnage: " + GameData._instance._sunkenMerchantsTonnageLastPatrolHard;
					_text.text += "\n" + "Patrol sunken warship tonnage: " + GameData._instance._sunkenWarshipsTonnageLastPatrolHard;
					break;
			}

			// award medals
			string medals = string.Empty;
			bool awarded = false;
			if (_submarine.hasGotMedalNavyCross())
			{
				awarded = true;
				medals = "NAVY CROSS";
			}
			if (_submarine.hasGotMedalBronzeStar())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "BRONZE STAR";
			}
			if (_submarine.hasGotMedalPurpleHeart())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "PURPLE HEART";
			}
			if (_submarine.hasGotMedalNavyCommendation())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "NAVY COMMENDATION";
			}
			if (_submarine.hasGotMedalAsiaticPacificCampaign())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "ASIATIC PACIFIC CAMPAIGN";
			}
			if (_submarine.hasGotMedalCombatInsignia0())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "COMBAT INSIGNIA";
			}
			if (_submarine.hasGotMedalCombatInsignia1())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "COMBAT INSIGNIA +";
			}
			if (_submarine.hasGotMedalCombatInsignia2())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "COMBAT INSIGNIA ++";
			}
			if (_submarine.hasGotMedalCombatInsignia3())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "COMBAT INSIGNIA +++";
			}
			if (_submarine.hasGotMedalLegionOfMerrit())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "LEGION OF MERRIT";
			}
			if (_submarine.hasGotMedalOfHonor())
			{
				if (awarded)
				{
					medals += ", ";
				}
				awarded = true;
				medals += "MEDAL OF HONOR";
			}
			// With no medals the congratulation block is left out entirely.
			if (awarded)
			{
				_text.text += "\n\nCongratulations! You've been awarded with\n";
				_text.text += medals;
			}
			
			_text.Commit();
			this.gameObject.GetComponent<Renderer>().enabled = true;

			return;
		}

		if (stateMain == StateManager.State.GAME_PATROL_GAME_OVER)
		{
			// Cleared so a later sighting captures new contact data.
			_bearing = -1000;
			_waterDepth = -1;
			
			_text.text = subName + " / United States Navy\n";
			_text.text += "" + _session.getClockMonth() + "/" + _session.getClockDay()
				+ "/" + _session.getClockYear() + "\n\n";
			_text.text += "Sir,\n";

			// check difficulty
			int sunkenOverall = 0;
			// sunkenOverall is the sum of last-patrol merchant and warship tonnage for the current
			// difficulty. It stays 0 for an unlisted difficulty and only chooses between the
			// praising and the critical loss texts.
			switch (Preferences._instance._difficulty)
			{
				case Preferences.Difficulty.EASY :
					sunkenOverall = GameData._instance._sunkenMerchantsTonnageLastPatrolEasy
						+ GameData._instance._sunkenWarshipsTonnageLastPatrolEasy;
					break;
				case Preferences.Difficulty.MEDIUM :
					sunkenOverall = GameData._instance._sunkenMerchantsTonnageLastPatrolMedium
						+ GameData._instance._sunkenWarshipsTonnageLastPatrolMedium;
					break;
				case Preferences.Difficulty.HARD :
					sunkenOverall = GameData._instance._sunkenMerchantsTonnageLastPatrolHard
						+ GameData._instance._sunkenWarshipsTonnageLastPatrolHard;
					break;
			}

			// print final report
			if (GameData._instance._isTrainingBattle) {
				// Training is tested first, so its text wins even when the submarine is also
				// destroyed or out of resources.
				_text.text += "so you managed to sink your submarine\n";
				_text.text +=  "in the training battle. No worries,\n";
				_text.text +=  "this won't hurt your carrier!\n";
				_text.text +=  "Just try again, I am sure you will\n";
				_text.text +=  "become a great commander!\n";
				_text.text +=  "\n";
				_text.text +=  "\n";
			} else if (_submarine.isDestroyed ()) {
				// Any tonnage above zero selects the praising text; zero selects the text that
				// withholds honor.
				if (sunkenOverall > 0) {
					_text.text += "we are sorry to hear about your loss.\n";
					_text.text +=  "Your efforts are highly appreciated!\n";
					_text.text +=  "We're really proud of your results.\n";
					_text.text +=  "You will be always remembered and\n";
					_text.text +=  "honored for your bold and heroic\n";
					_text.text +=  "performance!\n";
					_text.text +=  "\n";
				} else {
					_text.text += "we are sorry to hear about your loss.\n";
					_text.text +=  "Even though we appreciate your efforts\n";
					_text.text +=  "we cannot honor your performance.\n";
					_text.text +=  "For the future we expect you to perform\n";
					_text.text +=  "better! I hope you have better luck in\n";
					_text.text +=  "your next war patrol!\n";
					_text.text +=  "\n";
				}
			} else if (_submarine.ranOutOfResources ()) {
				// Resources are tested in the order diesel, battery, air, and the first value
				// below 1.0 picks the text. If diesel is low the diesel text wins even when the
				// battery is also low. If none is below 1.0, only the signature follows the
				// greeting.
				if (_submarine.getDieselOilPercent() < 1.0f) {
					_text.text +=  "we've been informed that you've failed\n";
					_text.text +=  "to plan your fuel consumption ahead.\n";
					_text.text += "Therefor we cannot honor your\n";
					_text.text +=  "performance.\n";
					_text.text +=  "For the future we expect you to plan\n";
					_text.text +=  "your mission better and hope you have!\n";
					_text.text += "better luck in your next war patrol!\n";
				} else if (_submarine.getBatteryPercent() < 1.0f) {
					if (sunkenOverall > 0) {
						_text.text += "we are sorry to hear about your loss.\n";
						_text.text +=  "Your efforts are highly appreciated!\n";
						_text.text +=  "We're really proud of your results.\n";
						_text.text +=  "You will be always remembered and\n";
						_text.text +=  "honored for your bold and heroic\n";
						_text.text +=  "performance!\n";
						_text.text +=  "\n";
					} else {
						_text.text += "we are sorry to hear about your loss.\n";
						_text.text +=  "Even though we appreciate your efforts\n";
						_text.text +=  "we cannot honor your performance.\n";
						_text.text +=  "For the future we expect you to perform\n";
						_text.text +=  "better! I hope you have better luck in\n";
						_text.text +=  "your next war patrol!\n";
						_text.text +=  "\n";
					}
				} else if (_submarine.getAirPercent() < 1.0f) {
					if (sunkenOverall > 0) {
						_text.text += "we are sorry to hear about your loss.\n";
						_text.text +=  "Your efforts are highly appreciated!\n";
						_text.text +=  "We're really proud of your results.\n";
						_text.text +=  "You will be always remembered and\n";
						_text.text +=  "honored for your bold and heroic\n";
						_text.text +=  "performance!\n";
						_text.text +=  "\n";
						_text.text +=  "\n";
					} else {
						_text.text += "we are sorry to hear about your loss.\n";
						_text.text +=  "Even though we appreciate your efforts\n";
						_text.text +=  "we cannot honor your performance.\n";
						_text.text +=  "For the future we expect you to perform\n";
						_text.text +=  "better! I hope you have better luck in\n";
						_text.text +=  "your next war patrol!\n";
						_text.text +=  "\n";
						_text.text +=  "\n";
					}
				}
			} else if (_session.getClockYear() == 1945 && _session.getClockMonth() == 5) {
				// Reached only when the submarine is neither destroyed nor out of resources and
				// the session clock is at the year and month tested above. Any other case leaves
				// just the greeting and signature.
				_text.text +=  "thank you for your continuous journey.\n";
				_text.text +=  "Your efforts are highly appreciated!\n";
				_text.text +=  "The war is over, you did your job in\n";
				_text.text +=  "a glorious and brave manner!\n";
				_text.text +=  "You will be always remembered and\n";
				_text.text +=  "honored for your bold and heroic\n";
				_text.text +=  "performance!\n";
			}
			// The signature is appended in every game-over case, including those with no body
			// text.
			_text.text += "SIGNED, Base Commander";

			_text.Commit();
			this.gameObject.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			// Any non-report state hides the panel and clears the cache, so the next sighting
			// captures a new bearing, depth and time.
			_bearing = -1000;
			_waterDepth = -1;
			this.gameObject.GetComponent<Renderer>().enabled = false;
		}
	}

}
