/*
 * Starts the game, checks the version text, loads the game scene directly and switches to the
 * system view with F2, with no exception counted by the PlayerLoop.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameSceneStartsAndAKeySwitchesTheView()
    {
        TestGame.Start();
        Assert.Contains("v.1.2.0.105", TestGame.Play("show Version"));

        PlayerLoop.LoadScene("game");
        TestGame.Play("click Log View", "wait 2", "key F2", "wait 3");

        Assert.Equal(ViewStateManager.State.SystemView, TestGame.Find<ViewStateManager>("ViewStateManager").getCurrentState());
        Assert.Contains("System View  sprite=statusschirm", TestGame.Play("show System View"));
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }
}
