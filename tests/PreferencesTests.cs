/*
 * Checks that Preferences writes its file on start, loads saved values into a new instance on the
 * next start, and replaces an unreadable file with defaults. The static singleton field, the
 * PlayerLoop and the BALAO_DATA variable are shared by the whole process, so the tests in this
 * assembly run one at a time.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PreferencesTests
{
    static Preferences start()
    {
        // Cleared first so that the value returned can only be the instance set up by the newly
        // built component, not one left from an earlier start.
        Preferences._instance = null;
        PlayerLoop.BuildScene(() => new GameObject("Preferences").AddComponent<Preferences>());
        return Preferences._instance;
    }

    public PreferencesTests()
    {
        PlayerLoop.Reset();
        // xUnit builds a new class instance for each test, so each test points BALAO_DATA at a
        // folder of its own.
        string dir = Path.Combine(Path.GetTempPath(), "balao-tests-" + System.Guid.NewGuid());
        System.Environment.SetEnvironmentVariable("BALAO_DATA", dir);
    }

    [Fact]
    public void SavedPreferencesAreLoadedByTheNextStart()
    {
        Preferences prefs = start();
        Assert.True(File.Exists(Application.persistentDataPath + "/prefs.dat"));
        prefs._musicOn = false;
        prefs._waterQuality = Preferences.WaterQuality.LOW;
        prefs._isSavedGameAvailable = true;
        prefs.save(false);

        Preferences next = start();

        // A different object shows that the values came back through the file.
        Assert.NotSame(prefs, next);
        Assert.False(next._musicOn);
        Assert.Equal(Preferences.WaterQuality.LOW, next._waterQuality);
        Assert.True(next._isSavedGameAvailable);
    }

    [Fact]
    public void CorruptPreferencesAreReplacedByTheDefaults()
    {
        File.WriteAllText(Application.persistentDataPath + "/prefs.dat", "{ not json");

        Preferences prefs = start();

        Assert.True(prefs._musicOn);
        Assert.Equal(Preferences.WaterQuality.HIGH, prefs._waterQuality);
        Assert.False(prefs._isSavedGameAvailable);
        // The field name in the file shows that it was rewritten with the defaults and not left as
        // the broken text.
        Assert.Contains("_waterQuality", File.ReadAllText(Application.persistentDataPath + "/prefs.dat"));
    }
}
