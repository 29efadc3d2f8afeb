/*
 * Plays the game through its scene: each test starts it with a Play helper, drives it with Host
 * clicks, taps, typing and waits or with Engine.Frame, then checks PlayerPrefs keys, canvas
 * enabled flags, singleton managers reached through their i field, and lines in Play.Log.
 * Play.NewPlayer puts a pet in the room and Play.Climb starts the climbing mode. The optional
 * before callback seeds PlayerPrefs ahead of loading. Two tests keep prefs in a file from
 * Play.TempPrefs so a second Play.Load can read them, and delete that file at the end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the scene as the host runs it.</summary>
public class JobTests
{
    [Fact]
    public void NewPlayerMustAcceptTheAgreementBeforeChoosingAStarter()
    {
        // Loads with no saved starter, so the agreement is up. The first tap below must not open
        // starter selection while the agreement is unanswered.
        Play.Load();
        // Host.Click returns a bool that the tests treat as whether the click took effect, so
        // false is asserted wherever a control should refuse. The terms link only logs the page it
        // opens.
        Assert.True(Host.Click("TermsLink"));
        Assert.Contains("Open URL: https://example.com/terms", Play.Log);
        Host.Tap(0, 0);
        Assert.False(GameStateManager.i.startingCharacterSelection.enabled);

        // Accepting hides the agreement. Only after that does a tap on the title open starter
        // selection and leave the title screen.
        Assert.True(Host.Click("Accept"));
        Assert.False(Agreement.i.gameObject.activeSelf);
        Host.Tap(0, 0);
        Assert.True(GameStateManager.i.startingCharacterSelection.enabled);
        Assert.False(GameStateManager.i.titleScreen.activeSelf);
    }

    [Fact]
    public void ChoosingAStarterOwnsItAndPlacesItInTheRoom()
    {
        // Passing a name picks that starter. Tests that pass no name read Kitty-prefixed keys and
        // expect a Kitty clone, so Kitty is the starter used by default.
        GameObject pet = Play.NewPlayer("Puppy");
        CharacterData puppy = pet.GetComponent<CharacterScript>().characterData;
        Assert.Contains(puppy, CharacterDataManager.i.ownedCharactersList);
        Assert.Contains(puppy, CharacterDataManager.i.activeCharList);
        // Ownership is saved under the pet's name plus "_Active", and exactly one
        // Characters-tagged object means one pet is spawned in the room.
        Assert.True(PlayerPrefs.HasKey("Puppy_Active"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Characters"));
        Assert.True(GameStateManager.i.mainMenu.enabled);
        Assert.Equal(GameStateManager.GameState.roomMode, GameStateManager.i.gameState);
        Assert.True(Play.Achieved("achievement_good_decision"));
    }

    [Fact]
    public void PetWandersInsideTheRoomBounds()
    {
        GameObject pet = Play.NewPlayer();
        // Starts the pet at (4, -7), near the lower right of the allowed box of x -6 to 6 and y -9
        // to 6, so wandering is checked from close to an edge.
        pet.transform.position = new Vector3(4, -7, 0);
        var seen = new HashSet<(int, int)>();
        // Across 5400 frames the position must stay inside the box on every single frame.
        for (int i = 0; i < 5400; i++)
        {
            Engine.Frame();
            Vector3 at = pet.transform.position;
            Assert.InRange(at.x, -6f, 6f);
            Assert.InRange(at.y, -9f, 6f);
            // The int casts truncate toward zero, so 0.9 and -0.9 both fall in cell 0. More than
            // ten distinct cells shows the pet really moved around instead of standing still.
            seen.Add(((int)at.x, (int)at.y));
        }
        Assert.True(seen.Count > 10);
    }

    [Fact]
    public void TappingAPetShowsItsSavedInfoAndCloseHidesIt()
    {
        GameObject pet = Play.NewPlayer(before: () =>
        {
            // Seeds 23 experience points and a given name before the pet loads. The expected level
            // 3 with "3/10" is consistent with two full levels of 10 points each plus 3 points
            // left over.
            PlayerPrefs.SetInt("Kitty_charExp", 23);
            PlayerPrefs.SetString("Kitty_GivenName", "Tom");
        });
        Play.TapOn(pet);
        CharacterInfoUIManager info = CharacterInfoUIManager.i;
        Assert.True(GameStateManager.i.characterInfo.enabled);
        Assert.Equal("Tom", info.charName.text);
        Assert.Equal("3", info.charLevelUI.text);
        Assert.Equal("3/10", info.charExpUI.text);
        Assert.Equal("3", info.charHP.text);
        // No favourite food is seeded, so the test only checks that the one shown is a known food
        // type.
        Assert.Contains(info.favFoodType.text, FoodDataManager.i.foodType);
        Assert.Equal("Good", info.moodStatus.text);
        // With no status points seeded, the mood reads "Good" and the mood bar is at half width.
        Assert.Equal(0.5f, info.moodBar.rectTransform.localScale.x);

        Assert.True(Host.Click("InfoClose"));
        Assert.False(GameStateManager.i.characterInfo.enabled);
    }

    [Fact]
    public void RenamingAPetSavesAndShowsTheName()
    {
        GameObject pet = Play.NewPlayer();
        Play.TapOn(pet);
        // The typed name must reach three places together: PlayerPrefs, the info panel and the
        // pet's CharacterScript.
        Assert.True(Host.Type("NameInput", "Mochi"));
        Assert.Equal("Mochi", PlayerPrefs.GetString("Kitty_GivenName"));
        Assert.Equal("Mochi", CharacterInfoUIManager.i.charName.text);
        Assert.Equal("Mochi", pet.GetComponent<CharacterScript>().petName);
    }

    [Fact]
    public void BuyingFoodTakesThePriceAndAddsToTheStock()
    {
        // Starts with 8 coins. Meat costs 3 (8 → 5), and the 5 left are too few for fruit, so that
        // second buy is refused and changes neither the coins nor the fruit stock.
        Play.NewPlayer(before: () => PlayerPrefs.SetInt("Coins", 8));
        Host.Click("Shop");
        Host.Click("FoodShopTab");
        Assert.True(Host.Click("BuyMeat"));
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Meat"));
        // The coin counter text must match the saved balance after a purchase.
        Assert.Equal("5", CoinCounter.i.coinText.text);

        Assert.False(Host.Click("BuyFruit"));
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("Fruit"));
    }

    /// <summary>
    /// Taps 2.5 units beside the pet, on the side toward x = 0. A pet at x = 3 gets food at 0.5 and
    /// a pet at x = -3 at -0.5, so the drop stays inside the room.
    /// </summary>
    static void DropFoodBeside(GameObject pet)
    {
        Vector3 at = pet.transform.position;
        Host.Tap(at.x > 0 ? at.x - 2.5f : at.x + 2.5f, at.y);
    }

    [Fact]
    public void FeedingDropsFoodThatThePetEatsForMood()
    {
        GameObject pet = Play.NewPlayer(before: () =>
        {
            // Meat is made the favourite so its mood gain can be compared with seafood's. Twenty
            // coins cover both purchases.
            PlayerPrefs.SetString("Kitty_FavFoodType", "Meat");
            PlayerPrefs.SetInt("Coins", 20);
        });
        Host.Click("Shop");
        Host.Click("FoodShopTab");
        Host.Click("BuyMeat");
        Host.Click("BuySeafood");
        Host.Click("ShopClose");
        Assert.True(Host.Click("Feed"));
        Assert.Equal("Meat", FeedingManager.i.foodName.text);
        // A tap far below the room at y = -30 must neither drop food nor log any exception.
        Host.Tap(0, -30);
        Assert.DoesNotContain(Play.Log, m => m.Contains("Exception"));
        Assert.Null(GameObject.FindGameObjectWithTag("Food"));

        DropFoodBeside(pet);
        // Dropping food takes the one meat out of stock at once. The food object remains until the
        // pet eats it within the 3 s wait.
        Assert.Equal(0, PlayerPrefs.GetInt("Meat"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("Food"));
        Host.Wait(3);
        Assert.Null(GameObject.FindGameObjectWithTag("Food"));
        // Eating the favourite meat leaves status points at 0.7. Seafood then raises them only to
        // 0.8, so the favourite counts for more.
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("Kitty_StatusPoints"), 3);

        Assert.Equal("Seafood", FeedingManager.i.foodName.text);
        DropFoodBeside(pet);
        Host.Wait(3);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Kitty_StatusPoints"), 3);
        // Once stock is empty, the no-food text shows and BuyMoreFood opens the food shop.
        Assert.True(FeedingManager.i.noFoodText.enabled);
        Assert.True(Host.Click("BuyMoreFood"));
        Assert.True(GameStateManager.i.foodShop.enabled);
    }

    [Fact]
    public void BuyingAPetChargesOwnsAndPlacesIt()
    {
        // Starts with 100 coins. The puppy costs 30 (100 → 70), and the confirmation shows that
        // price before the purchase goes through.
        Play.NewPlayer(before: () => PlayerPrefs.SetInt("Coins", 100));
        Host.Click("Shop");
        Assert.True(Host.Click("BuyPuppy"));
        Assert.Equal("30", CharacterDataManager.i.charPriceText.text);
        Assert.True(Host.Click("ConfirmBuy"));
        Assert.Equal(70, PlayerPrefs.GetInt("Coins"));
        // A bought pet is saved under its name and its _Active key, and joins the starter in the
        // room for two characters.
        Assert.True(PlayerPrefs.HasKey("Puppy") && PlayerPrefs.HasKey("Puppy_Active"));
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Characters").Length);
        Assert.True(GameStateManager.i.petReceived.enabled);
        Assert.True(Play.Achieved("achievement_squad_up"));

        Assert.True(Host.Click("PetReceivedOK"));
        PlayerPrefs.SetInt("Coins", 39);
        Assert.True(Host.Click("BuyBunny"));
        // With the balance forced to 39, confirming a bunny is refused, so its price is above 39.
        // Cancel then closes the confirmation.
        Assert.False(Host.Click("ConfirmBuy"));
        Assert.True(Host.Click("CancelBuy"));
        Assert.False(CharacterDataManager.i.charShopConfirmation.enabled);

        Assert.True(Host.Click("BuyRandom"));
        Assert.True(Host.Click("ConfirmBuy"));
        // A random buy costs 25 (39 → 14). With Kitty and Puppy already owned, the test expects it
        // to give a bunny as the third pet.
        Assert.Equal(14, PlayerPrefs.GetInt("Coins"));
        Assert.True(PlayerPrefs.HasKey("Bunny"));
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Characters").Length);
    }

    [Fact]
    public void ClimbingJumpsSpawnsFloorsAndScoresTheBestHeight()
    {
        // Climbing starts with the default Kitty clone on one live floor and no upward speed.
        GameObject pet = Play.Climb();
        Assert.Equal("Kitty(Clone)", pet.name);
        Assert.Single(PlayAreaManager.i.liveFloors);
        Rigidbody2D body = pet.GetComponent<Rigidbody2D>();
        Assert.Equal(0, body.velocity.y);

        // A tap makes the pet jump, which gives it upward velocity and logs the jump sound.
        Host.Tap(-6, -4);
        Assert.True(body.velocity.y > 0);
        Assert.Contains("♪ sound: Jump", Play.Log);
        Host.Wait(1.5f);
        // After 1.5 s the pet is back at y = -4 to two decimals, and the floor level reads 2.
        Assert.Equal(-4f, pet.transform.position.y, 2);
        Assert.Equal(2, PlayAreaManager.i.currentFloorLevel);

        // Very high hit points keep the pet alive through the loop below.
        pet.GetComponent<CharacterScript>().curHitPoints = 1000;
        float best = 0;
        for (int i = 0; i < 12; i++)
        {
            // Each frame puts the pet 10 below the current total level height, which makes new
            // floors spawn. After 12 frames the live floor count sits at maxLiveFloors.
            pet.transform.position = new Vector3(0, PlayAreaManager.i.totalLevelHeight - 10, 0);
            Engine.Frame();
            best = System.Math.Max(best, pet.transform.position.y);
        }
        Assert.Equal(PlayAreaManager.i.maxLiveFloors, PlayAreaManager.i.liveFloors.Count);
        Assert.Equal(best, ScoreManager.i.score);
        pet.transform.position = new Vector3(0, 0, 0);
        Engine.Frame();
        // Dropping back to y = 0 leaves the score at the best height, so the score keeps only the
        // maximum height reached.
        Assert.Equal(best, ScoreManager.i.score);
    }

    [Fact]
    public void DyingSavesProgressAndOffersOneRevive()
    {
        GameObject pet = Play.Climb();
        // Takes the pet to about 1260 height before death. Experience is score/100 rounded, so a
        // score of 1260 would give Mathf.RoundToInt(12.6) = 13. The high score and the leaderboard
        // line both get the rounded score.
        pet.transform.position = new Vector3(0, 1260, 0);
        Engine.Frame();
        float score = ScoreManager.i.score;
        pet.GetComponent<CharacterScript>().curHitPoints = 0;
        Engine.Frame();
        Assert.Contains("GAME OVER", Play.Log);
        Assert.Equal(Mathf.RoundToInt(score / 100), PlayerPrefs.GetInt("Kitty_charExp"));
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("Kitty_StatusPoints"), 3);
        Assert.Equal(Mathf.RoundToInt(score), PlayerPrefs.GetInt("HighScore"));
        Assert.Contains("Leaderboard leaderboard_tower_high_score: " + Mathf.RoundToInt(score), Play.Log);
        // Fifteen coins are set for the revive, which costs 10 (15 → 5).
        PlayerPrefs.SetInt("Coins", 15);
        // The game-over screen is delayed: it is still hidden at 0.4 s and shown by 0.6 s.
        Host.Wait(0.4f);
        Assert.False(GameStateManager.i.gameOver.enabled);
        Host.Wait(0.2f);
        Assert.True(GameStateManager.i.gameOver.enabled);

        // The revived squad leader appears at the respawn point (x exact, y to whole units) and
        // cannot be damaged right away.
        Vector3 died = PlayAreaManager.i.respawnPoint.position;
        Assert.True(Host.Click("ReviveByCoins"));
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
        GameObject revived = PlayAreaManager.i.curSquadLeader;
        Assert.Equal(died.x, revived.transform.position.x);
        Assert.Equal(died.y, revived.transform.position.y, 0);
        Assert.False(revived.GetComponent<CharacterPlayAreaAI>().canBeDamaged);

        // A second death offers no revive. Going home returns to room mode with only the Kitty
        // clone left.
        revived.GetComponent<CharacterScript>().curHitPoints = 0;
        Host.Wait(1);
        Assert.True(GameStateManager.i.gameOver.enabled);
        Assert.False(Host.Click("ReviveByCoins"));
        Assert.True(Host.Click("GameOverHome"));
        Assert.Equal(GameStateManager.GameState.roomMode, GameStateManager.i.gameState);
        Assert.Equal("Kitty(Clone)", GameObject.FindGameObjectsWithTag("Characters").Single().name);
    }

    [Fact]
    public void PauseStopsTimeAndResumeRestartsIt()
    {
        GameObject pet = Play.Climb();
        // Jumps first so the pet is moving. Then pausing sets timeScale to 0, which must freeze
        // both its position and Time.time across a 1 s wait.
        Host.Tap(-6, -4);
        Assert.True(Host.Click("Pause"));
        Assert.Equal(0, Time.timeScale);
        Vector3 at = pet.transform.position;
        float time = Time.time;
        Host.Wait(1);
        Assert.Equal(at, pet.transform.position);
        Assert.Equal(time, Time.time);

        // The log is cleared so the button sound found next can only come from Resume.
        Play.Log.Clear();
        Assert.True(Host.Click("Resume"));
        Assert.Contains("♪ sound: Button Tap", Play.Log);
        Assert.Equal(1, Time.timeScale);
        Host.Wait(0.2f);
        Assert.NotEqual(at.y, pet.transform.position.y);
    }

    [Fact]
    public void SettingsToggleSoundAndDeleteDataAfterConfirming()
    {
        Play.NewPlayer();
        SettingsUIManager settings = GameStateManager.i.settingsMenu.GetComponent<SettingsUIManager>();
        Host.Click("Settings");
        // Music toggles the label between Off and On and the BGM volume between 0 and 0.5. SFX
        // separately mutes its own player.
        Assert.True(Host.Click("Music"));
        Assert.Equal("Off", settings.musicToggle.text);
        Assert.Equal(0, SoundManager.i.bgmPlayer.volume);
        Host.Click("Music");
        Assert.Equal("On", settings.musicToggle.text);
        Assert.Equal(0.5f, SoundManager.i.bgmPlayer.volume);
        Host.Click("SFX");
        Assert.Equal("Off", settings.sfxToggle.text);
        Assert.Equal(0, SoundManager.i.sfxPlayer.volume);

        // DeleteYes does nothing until DeleteData has opened the confirmation.
        Assert.False(Host.Click("DeleteYes"));
        Assert.True(Host.Click("DeleteData"));
        Assert.True(Host.Click("DeleteYes"));
        // Confirming erases the starter key, the owned list and the spawned pets, and brings the
        // agreement back, so a title tap again cannot open starter selection.
        Assert.False(PlayerPrefs.HasKey("StartingCharacter"));
        Assert.Empty(CharacterDataManager.i.ownedCharactersList);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Characters"));
        Assert.True(Agreement.i.gameObject.activeSelf);
        Host.Tap(0, 0);
        Assert.False(GameStateManager.i.startingCharacterSelection.enabled);
    }

    [Fact]
    public void MusicFollowsTheModeAndPurchasesPlayTheShopSound()
    {
        GameObject pet = Play.NewPlayer(before: () => PlayerPrefs.SetInt("Coins", 10));
        // The room plays its own music and climbing logs a different track. Leaving through pause
        // returns to the room clip, and a purchase logs the shop sound.
        Assert.Equal("Purrfect Home", SoundManager.i.bgmPlayer.clip.name);
        Play.TapOn(pet);
        Host.Click("StartJumping");
        Assert.Contains("♪ music: Bark Up", Play.Log);
        Host.Click("Pause");
        Host.Click("PauseHome");
        Assert.Equal("Purrfect Home", SoundManager.i.bgmPlayer.clip.name);
        Host.Click("Shop");
        Host.Click("FoodShopTab");
        Host.Click("BuyMeat");
        Assert.Contains("♪ sound: Shop", Play.Log);
    }

    [Fact]
    public void DecoratingSwitchesCanvasesAndRaisesItsEvents()
    {
        Play.NewPlayer();
        int editing = 0, saved = 0;
        // Counters subscribed to the static events. Edit Room must raise OnDecorating once and
        // Save must raise OnDoneEditingDeco once.
        GameStateManager.OnDecorating += () => editing++;
        GameStateManager.OnDoneEditingDeco += () => saved++;
        Host.Click("Decorate");
        Assert.True(GameStateManager.i.decorateSubmenu.enabled);
        Assert.False(GameStateManager.i.mainMenu.enabled);
        Host.Click("EditRoom");
        Assert.True(GameStateManager.i.decorate.enabled);
        Assert.False(GameStateManager.i.decorateSubmenu.enabled);
        Assert.Equal(1, editing);
        Host.Click("SaveDecoration");
        Assert.Equal(1, saved);
        Host.Click("DecoratingClose");
        Assert.True(GameStateManager.i.mainMenu.enabled);
    }

    [Fact]
    public void AchievementProgressIsSavedAndDoneAtTheGoal()
    {
        string prefs = Play.TempPrefs();
        Play.NewPlayer(prefsPath: prefs);
        // Nine progress steps leave the achievement not yet unlocked. The tenth step, after a
        // reload from the same prefs file, unlocks it and logs it.
        for (int i = 0; i < 9; i++) AchievementsManager.i.UpdateProgress("achievement_get_outta_the_way", 1);
        Assert.False(Play.Achieved("achievement_get_outta_the_way"));

        Play.Load(prefs);
        // The reloaded progress must still be 9, which shows that progress is saved and not only
        // held in memory.
        Assert.Equal(9, AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_get_outta_the_way")].progress);
        AchievementsManager.i.UpdateProgress("achievement_get_outta_the_way", 1);
        Assert.True(Play.Achieved("achievement_get_outta_the_way"));
        Assert.Contains("Achievement unlocked: achievement_get_outta_the_way", Play.Log);
        File.Delete(prefs);
    }

    [Fact]
    public void ReturningPlayerGoesFromTheTitleToTheRoom()
    {
        string prefs = Play.TempPrefs();
        // Reloading a saved player skips the agreement, and a title tap goes straight to the room
        // with the saved Bunny.
        Play.NewPlayer("Bunny", prefs);
        Play.Load(prefs);
        Assert.False(Agreement.i.gameObject.activeSelf);
        Host.Tap(0, 0);
        Assert.Equal(GameStateManager.GameState.roomMode, GameStateManager.i.gameState);
        Assert.True(GameStateManager.i.mainMenu.enabled);
        Assert.Equal("Bunny(Clone)", GameObject.FindGameObjectsWithTag("Characters").Single().name);
        File.Delete(prefs);
    }
}
