/*
 * Each test plays a short scene through the host and checks one label, timer or button: the HP
 * bar, the moving death's delay on a second climb, mood text, the start-jumping hint, the music
 * label after a restart and the ad revive.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The slips mended in place; each test fails without its mend.</summary>
public class SlipTests
{
    [Fact]
    public void HpBarShowsTwoThirdsAtTwoOfThreeHitPoints()
    {
        GameObject pet = Play.Climb();
        pet.GetComponent<CharacterScript>().curHitPoints = 2;
        Engine.Frame();
        Assert.Equal("2/3", PlayAreaCharInfo.i.hitPoints.text);
        // Two of three hit points scale the bar to 0.67 on x, compared to two decimal places.
        Assert.Equal(0.67f, PlayAreaCharInfo.i.hpBar.rectTransform.localScale.x, 2);
    }

    [Fact]
    public void SecondClimbsMovingDeathWaitsItsSpawnDelay()
    {
        Play.Climb();
        Host.Wait(MovingDeath.i.spawnDelay);
        Host.Click("Pause");
        Host.Click("PauseHome");
        Play.TapOn(Play.Pet("Kitty"));
        Host.Click("StartJumping");
        Rigidbody2D death = MovingDeath.i.GetComponent<Rigidbody2D>();
        // The delay restarts with each climb: half a second short of it the moving death is at
        // rest, and half a second past it, it is moving.
        Host.Wait(MovingDeath.i.spawnDelay - 0.5f);
        Assert.Equal(0, death.velocity.y);
        Host.Wait(1);
        Assert.True(death.velocity.y > 0);
    }

    [Fact]
    public void MoodOfPointFourShowsTiredRightAfterAGoodPet()
    {
        Play.NewPlayer(before: () => PlayerPrefs.SetInt("Coins", 100));
        Host.Click("Shop");
        Host.Click("BuyPuppy");
        Host.Click("ConfirmBuy");
        Host.Click("PetReceivedOK");
        Host.Click("ShopClose");
        PlayerPrefs.SetFloat("Puppy_StatusPoints", 0.4f);
        GameObject kitty = Play.Pet("Kitty"), puppy = Play.Pet("Puppy");
        kitty.transform.position = new Vector3(-3, 0, 0);
        Play.TapOn(kitty);
        Assert.Equal("Good", CharacterInfoUIManager.i.moodStatus.text);
        // Kitty shows Good first, so Tired for the puppy's 0.4 points proves the label is
        // refreshed for the second pet.
        puppy.transform.position = new Vector3(3, 0, 0);
        Play.TapOn(puppy);
        Assert.Equal("Tired", CharacterInfoUIManager.i.moodStatus.text);
    }

    [Fact]
    public void StartJumpingHintHidesWhenAPetIsTapped()
    {
        GameObject pet = Play.NewPlayer();
        GameObject hint = GameStateManager.i.startJumpingInstructions.gameObject;
        // A tap on empty ground on the side away from the pet must leave the hint showing.
        Host.Tap(pet.transform.position.x > 0 ? -4 : 4, -6);
        Assert.True(hint.activeSelf);
        Play.TapOn(pet);
        Assert.False(hint.activeSelf);
    }

    [Fact]
    public void MusicLabelSaysOffAfterARestartWithMusicOff()
    {
        // A temporary prefs file keeps the music setting across the reload by Load and is deleted
        // afterwards.
        string prefs = Play.TempPrefs();
        Play.NewPlayer(prefsPath: prefs);
        Host.Click("Settings");
        Host.Click("Music");
        Play.Load(prefs);
        Assert.Equal("Off", GameStateManager.i.settingsMenu.GetComponent<SettingsUIManager>().musicToggle.text);
        File.Delete(prefs);
    }

    [Fact]
    public void AdReviveRespawnsOnceAndHidesBothReviveButtons()
    {
        Play.Climb().GetComponent<CharacterScript>().curHitPoints = 0;
        Host.Wait(1);
        Assert.True(Host.Click("ReviveByAds"));
        Assert.Contains("Rewarded ad shown and watched to the end", Play.Log);
        // The revived run has a squad leader again, and both revive buttons are hidden.
        Assert.True(PlayAreaManager.i.curSquadLeader != null);
        Assert.False(GameOverUI.i.reviveByAdsButton.gameObject.activeSelf);
        Assert.False(GameOverUI.i.reviveByCoinsButton.gameObject.activeSelf);
    }
}
