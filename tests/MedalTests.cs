/*
 * Plays a patrol to its return to Midway: torpedoes are fired until the reserve is spent, the
 * freighter tally is set by hand, and the report, the medal flag, the rearmed tubes and the
 * tally's reset on the next patrol are checked.
 */
using UnityEngine;
using Xunit;

public class MedalTests
{
    [Fact]
    public void TheMidwayReportNamesTheMedalJustEarnedTheBoatIsRearmedAndTheNextPatrolCountsAnew()
    {
        TestGame.Start();
        TestGame.Play("click Button New Patrol", "wait 3", "click Log View", "wait 2", "key F6", "wait 2");
        for (int volley = 0; volley < 2; volley++) // all tubes of both banks twice: the reserve is spent, tubes stay empty
        {
            for (int tube = 0; tube < 10; tube++)
            {
                if (tube == 6)
                    TestGame.Play("click Torpedo Switch");
                TestGame.Play("key T", "wait 2");
            }
            TestGame.Play("click Torpedo Switch", "wait 190");
        }
        Submarine sub = TestGame.Find<Submarine>("us_balao");
        TestGame.Play("key F1", "wait 2",
            "mouse 300 500", "press", "release", "wait 10");
        Globals._sunkFreighters = 4; // four medium freighters sunk on this patrol

        // The map point 1070, 342 sets course to Midway, as the patrol tests show; 60 s bring the
        // boat in.
        string report = TestGame.Play("mouse 1070 342", "press", "release", "wait 60", "show Log View Text");

        Assert.Equal(StateManager.State.GAME_BACK_IN_MIDWAY_RESULTS, TestGame.Find<StateManager>("StateManager").getCurrentState());
        Assert.Contains("awarded with\\nNAVY CROSS", report);
        Assert.True(GameData._instance._medalNavyCross);
        Assert.Equal(16, sub.getFWDTorpedos()); // rearmed: every tube loaded and the reserve full
        Assert.Equal(8, sub.getAFTTorpedos());

        TestGame.Play("click Log View", "wait 2", "key F1", "wait 1", "mouse 300 500", "press", "release", "wait 5");

        // Starting the next patrol clears the tally.
        Assert.Equal(0, Globals._sunkFreighters);
    }
}
