/*
 * Plays a training battle to check the deck gun's aim, ammunition count and five second reload,
 * and the torpedo banks' tube lights, counts and reload. Each test reads counts from the Submarine
 * and panels from the shown text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    [Fact]
    public void TheDeckGunFiresWhereItIsAimedOnceInFiveSeconds()
    {
        TestGame.Start();
        // F7 opens the gun view, the crosshair is dragged to aim the gun, and G fires once.
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 2", "key F7", "wait 2",
            "drag Gun Crosshair 100 50", "key G", "wait 0.5");

        Assert.Contains("Gun Ammunition  text=\"x 95\"", TestGame.Play("show Gun Ammunition"));
        // Single throws unless exactly one Bullet exists, so this also proves that only one shell
        // was fired.
        Rigidbody shell = PlayerLoop.Objects().Select(go => go.GetComponent<Bullet>()).Single(b => b != null).GetComponent<Rigidbody>();
        Assert.True(shell.velocity.x < -50f && shell.velocity.z > 10f); // trained 20 degrees to port of the bow, to world -x

        // At 2.5 seconds after the shot neither G nor the fire button fires: the count stays 95,
        // and the load bar's scale begins with "0.", so the bar is only partly filled.
        TestGame.Play("key G", "wait 2", "click Button Gun Fire");
        Assert.Equal(95, TestGame.Find<Submarine>("us_balao").getGunAmmunition());
        Assert.Contains("Gun Load Bar  sprite=  scale=(0.", TestGame.Play("show Gun Load Bar"));

        // 5.5 seconds after the first shot, past the five second reload, the gun fires again.
        TestGame.Play("wait 3", "click Button Gun Fire");
        Assert.Equal(94, TestGame.Find<Submarine>("us_balao").getGunAmmunition());
    }

    [Fact]
    public void TorpedoesLeaveTheReadyTubesOfTheChosenBankAndReload()
    {
        TestGame.Start();
        TestGame.Play("click Button Training Battle", "wait 3", "click Log View", "wait 2", "key F6", "wait 2");
        Submarine sub = TestGame.Find<Submarine>("us_balao");

        // T and the fire button each fire from the forward bank; after the switch to the aft bank,
        // T fires one tube there.
        TestGame.Play("key T", "wait 2", "click Torpedo Fire Button", "wait 2", "click Torpedo Switch", "key T", "wait 2");
        string panels = TestGame.Play("show Torpedo Panel");

        Assert.Contains("FWD 1  sprite=torpedo_panel_red", panels);
        Assert.Contains("FWD 2  sprite=torpedo_panel_red", panels);
        Assert.Contains("FWD 3  sprite=torpedo_panel_green", panels);
        Assert.Contains("AFT 1  sprite=torpedo_panel_red", panels);
        Assert.Equal(14, sub.getFWDTorpedos());
        Assert.Equal(7, sub.getAFTTorpedos());

        // After 180 seconds every tube has been reloaded, so no red light is left.
        TestGame.Play("wait 180");
        Assert.DoesNotContain("panel_red", TestGame.Play("show Torpedo Panel"));

        sub.getSystems().setAftTorpedoRoomStatus(Systems.Status.DAMAGED);
        TestGame.Play("key T", "wait 2");
        // With the aft torpedo room damaged, T fires nothing and the aft count stays at 7.
        Assert.Equal(7, sub.getAFTTorpedos());
    }
}
