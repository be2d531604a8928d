/*
 * Checks the main menu: the training button's battle setup and the rule that one open dialog
 * blocks another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void TheTrainingButtonStartsATrainingBattleWithAFreighterAndADestroyer()
    {
        TestGame.Start();
        // A fresh start has no saved game, so Continue is not offered.
        Assert.DoesNotContain("Button Continue", TestGame.Play("show Button"));

        TestGame.Play("click Button Training Battle", "wait 3");

        Assert.Equal("game", PlayerLoop.ActiveScene.name);
        Assert.True(GameData._instance._isTrainingBattle);
        Assert.False(GameData._instance._shallLoadPreviousGame);
        // The names come in PlayerLoop's object order.
        string[] ships = PlayerLoop.Objects().Select(go => go.name).Where(n => n.StartsWith("IJN") && n.EndsWith("(Clone)")).ToArray();
        Assert.Equal(new[] { "IJN Medium Freighter A(Clone)", "IJN Destroyer(Clone)" }, ships);
    }

    [Fact]
    public void AMenuDialogOpensOnlyWhileNoOtherIsOpen()
    {
        TestGame.Start();
        // Help is clicked while About is open and must be ignored.
        TestGame.Play("click Button About", "wait 1", "click Button Help", "wait 1");

        Assert.Equal(DialogManagerInMenu.State.MENU_ABOUT, TestGame.Find<DialogManagerInMenu>("DialogManager").getCurrentState());
        Assert.Contains("About Close", TestGame.Play("show Close"));

        TestGame.Play("click About Close", "wait 1");

        Assert.False(TestGame.Find<DialogManagerInMenu>("DialogManager").showDialog());
        // The menu's own About button is cut out so only dialog objects count.
        Assert.DoesNotContain("About", TestGame.Play("show About").Replace("Button About", ""));
    }
}
