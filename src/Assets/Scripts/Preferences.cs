/*
 * Keeps the game settings in one Preferences instance that survives scene loads, loading them from
 * prefs.dat in the persistent data folder on the first Awake. Settings are stored as JSON through
 * the PrefsData mirror class, and a missing or unreadable file is replaced by defaults. Every load
 * and save also pauses or resumes all audio according to _soundsOn.
 */
using System;
using UnityEngine;
using System.IO;

public class Preferences : MonoBehaviour
{
    /// <summary>
    /// Static handle to the surviving instance; any later copy destroys its GameObject in Awake.
    /// </summary>
    public static Preferences _instance;

    public bool _showMapDriveExtrapolationLines;
    public Difficulty _difficulty;
    public bool _musicOn;
    public bool _soundsOn;
    public WaterQuality _waterQuality;
    public bool _isSavedGameAvailable;

    public enum Difficulty { EASY, MEDIUM, HARD };
    public enum WaterQuality { LOW, NORMAL, HIGH, MAXIMUM };

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            GameObject.DontDestroyOnLoad(this);

            this.load();
        }
        else if (_instance != this)
        {
            // Destroys the whole duplicate GameObject, not just this component.
            GameObject.Destroy(this.gameObject);
        }
    }

    public void load()
    {
        if (File.Exists(Application.persistentDataPath + "/prefs.dat"))
        {
            string prefsJson = File.ReadAllText(Application.persistentDataPath + "/prefs.dat");

            // Only the JSON parsing and field copy are guarded. On an exception the file is
            // deleted and rewritten with defaults.
            try
            {
                PrefsData prefsData = JsonUtility.FromJson<PrefsData>(prefsJson);

                this._musicOn = prefsData._musicOn;
                this._soundsOn = prefsData._soundsOn;
                this._difficulty = prefsData._difficulty;
                this._showMapDriveExtrapolationLines = prefsData._showMapDriveExtrapolationLines;
                this._waterQuality = prefsData._waterQuality;
                this._isSavedGameAvailable = prefsData._isSavedGameAvailable;

                if (_soundsOn)
                {
                    AudioListener.pause = false;
                }
                else
                {
                    AudioListener.pause = true;
                }
            }
            catch (Exception)
            {
                File.Delete(Application.persistentDataPath + "/prefs.dat");
                save(true);
            }
        }
        else
        {
            save(true);
        }
    }

    /// <summary>
    /// With initialSave true, every setting is first reset to its default before writing: music and
    /// sounds on, medium difficulty, high water quality, no extrapolation lines and no saved game.
    /// </summary>
    public void save(bool initialSave = false)
    {
        if (initialSave)
        {
            _musicOn = true;
            _soundsOn = true;
            _difficulty = Difficulty.MEDIUM;
            _showMapDriveExtrapolationLines = false;
            _waterQuality = WaterQuality.HIGH;
            _isSavedGameAvailable = false;
        }

        PrefsData prefsData = new PrefsData();
        prefsData._musicOn = this._musicOn;
        prefsData._soundsOn = this._soundsOn;
        prefsData._difficulty = this._difficulty;
        prefsData._showMapDriveExtrapolationLines = this._showMapDriveExtrapolationLines;
        prefsData._waterQuality = this._waterQuality;
        prefsData._isSavedGameAvailable = this._isSavedGameAvailable;

        File.WriteAllText(Application.persistentDataPath + "/prefs.dat", JsonUtility.ToJson(prefsData));

        if (_soundsOn)
        {
            AudioListener.pause = false;
        }
        else
        {
            AudioListener.pause = true;
        }
    }
}

/// <summary>
/// Field-for-field copy of the settings, serialized by JsonUtility through its public fields.
/// </summary>
[Serializable]
class PrefsData
{
    public bool _showMapDriveExtrapolationLines;
    public Preferences.Difficulty _difficulty;
    public bool _musicOn;
    public bool _soundsOn;
    public Preferences.WaterQuality _waterQuality;
    public bool _isSavedGameAvailable;
}
