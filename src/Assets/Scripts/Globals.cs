using UnityEngine;

/// <summary>
/// Static fields keep their values across scene loads for the whole run, so mission counters carry
/// over unless something resets them.
/// </summary>
public static class Globals
{
	//-----Scene settings----
	public static int _uzoZoom = 0;                                  // Zoomlevel des USO Kanonen Ferngläsers
	public static int _periscopeZoom = 0;                            // Zoomlevel des Periscope Ferngläsers

	//---GUI-Einstellungen---
	public static bool _guiEnabled = true;

	//MISSION STATS-INFO
	public static int _sunkFreighters;                                    // Anzahl von Frachtern
	public static int _sunkTankers;                                       // Anzahl von Tankern
	public static int _sunkDestroyers;                                    // Anzahl von Zerstoerern
	public static int _sunkLightCruisers;                                 // Anzahl von Aufklaerern
	public static int _sunkCarriers;                                      // Anzahl von Traegern
	public static int _sunkGunboats;                                      // Anzahl von Kanonenboote
	public static int _sunkTroopTransports;                               // Anzahl von Transportern
	public static int _sunkBattleships;                                    // Anzahl von Schlachtschiffe
}
