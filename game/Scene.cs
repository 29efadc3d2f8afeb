/*
 * Builds the whole game in code between Engine.BeginLoad and Engine.EndLoad. It starts with the
 * camera, managers, sound and achievements, then an inactive tree of prefabs (pets, foods, coin,
 * enemies, hazards and floors with their spawn points), then the room and the play area. Next come
 * the canvases, whose texts, images and buttons are wired to manager methods, and finally every
 * menu canvas is handed to GameStateManager. Small helpers (Make, Box, MakeCanvas, Text,
 * MakeImage, MakeButton) build each piece. MakeButton gives every button a TMP child named
 * "Label", which Label and Host.Show read back. Objects are created in the order Host.Visible and
 * Show list them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The host's part of the start, in place of Unity's scene file: it creates the objects, the
/// components with their inspector values, the prefabs and data assets, and wires each field and
/// button as the scene would. Art and sound are blank placeholders that carry only a name.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The index of each name is also its Food.FoodType value and sets its price to 3 + index, so
    /// Meat costs 3 and Fruit costs 7. Reordering the array changes types and prices together, and
    /// the same array is handed to FoodDataManager further down.
    /// </summary>
    static readonly string[] FoodTypes = { "Meat", "Seafood", "Pastry", "Vegetable", "Fruit" };

    /// <summary>
    /// prefsPath comes from Main's first argument, or "playerprefs.txt" when there is none. Main
    /// runs its first Engine.Frame only after this method returns.
    /// </summary>
    public static void Build(string prefsPath)
    {
        // Everything below is created between this call and the Engine.EndLoad that ends the
        // method.
        Engine.BeginLoad(prefsPath);

        // Main camera and managers first, so their Start runs before the rest.
        GameObject cameraObject = Make("Main Camera");
        // Host.Tap converts world points through Camera.main, and Camera.main finds the camera by
        // this tag.
        cameraObject.tag = "MainCamera";
        // The camera sits at z -10, in front of the objects at z 0.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        // An orthographic size of 10 shows 20 world units of height, from y -10 to 10 around the
        // camera.
        cameraObject.AddComponent<Camera>().orthographicSize = 10;
        cameraObject.AddComponent<CameraScript>();

        GameObject managers = Make("GameManagers");
        // These component references are kept because most of the buttons and canvases further
        // down are wired to them.
        GameStateManager gsm = managers.AddComponent<GameStateManager>();
        managers.AddComponent<TouchManager>();
        AchievementsManager achievements = managers.AddComponent<AchievementsManager>();
        CharacterDataManager petShop = managers.AddComponent<CharacterDataManager>();
        FoodDataManager foodData = managers.AddComponent<FoodDataManager>();
        FeedingManager feeding = managers.AddComponent<FeedingManager>();
        ParticleEffectsManager particles = managers.AddComponent<ParticleEffectsManager>();
        managers.AddComponent<FPSLimit>();

        GameObject soundObject = Make("SoundManager");
        // SFX and BGM get their own child objects, so each AudioSource plays on its own.
        AudioSource sfx = Make("SFX", soundObject).AddComponent<AudioSource>();
        AudioSource bgm = Make("BGM", soundObject).AddComponent<AudioSource>();
        bgm.volume = 0.5f;
        SoundManager sound = soundObject.AddComponent<SoundManager>();
        // The players and clip lists are set right after AddComponent, before the first frame.
        sound.sfxPlayer = sfx;
        sound.bgmPlayer = bgm;
        // Clips keeps the order of the names, so each clip's index in the list follows this
        // argument order.
        sound.sfxList = Clips("Button Tap", "Char Damaged", "Char Death", "Char Eat Food", "Coin Get", "Enemy Death", "etfx_shoot_storm", "Food Drop", "Jump", "Shop");
        sound.bgmList = Clips("Purrfect Home", "Bark Up");

        // Each key is also the PlayerPrefs key that AchievementsManager.Start reads progress from.
        // For example, reach_for_the_sky is done once its saved progress reaches 1000, while goal
        // 1 entries are done on their first update.
        achievements.achievementList = new List<AchievementsManager.Achievement>
        {
            Achievement("achievement_good_decision", 1), Achievement("achievement_squad_up", 1),
            Achievement("achievement_the_more_the_merrier", 2), Achievement("achievement_feeding_time", 1),
            Achievement("achievement_feeding_frenzy", 10), Achievement("achievement_lets_go", 1),
            Achievement("achievement_just_a_scratch", 1), Achievement("achievement_bonk", 1),
            Achievement("achievement_get_outta_the_way", 10), Achievement("achievement_reach_for_the_sky", 1000),
            Achievement("achievement_reach_for_the_heavens", 2000),
        };

        // Effects
        GameObject effects = Make("Effects");
        // Effect returns the ParticleSystem of an inactive child, so these effects exist but do
        // not run at load.
        particles.projectileHitEffects = Effect("HitEffect", effects);
        feeding.dropFoodEffects = Effect("DropFoodEffect", effects);
        feeding.eatingEffects = Effect("EatingEffect", effects);

        // Prefabs and data assets: the prefabs sit under an inactive root and never run.
        GameObject prefabs = Make("Prefabs");
        // Under this inactive root, every prefab has activeInHierarchy false, so Host.Visible and
        // Host.Show skip them as well.
        prefabs.SetActive(false);
        // The pets cost 20, 30 and 40. Their order also sets the order of the starter and pet shop
        // buttons, and pets[0] becomes the starting character.
        var pets = new[] { Pet("Kitty", 20, prefabs), Pet("Puppy", 30, prefabs), Pet("Bunny", 40, prefabs) };
        var foods = new List<FoodData>();
        for (int i = 0; i < FoodTypes.Length; i++)
        {
            GameObject food = Make(FoodTypes[i], prefabs);
            food.tag = "Food";
            food.AddComponent<SpriteRenderer>().sprite = new Sprite { name = FoodTypes[i] };
            // Foods, coins, enemies and hazards get trigger colliders, while pets and platforms
            // get solid ones.
            Box(food, 1, 1, true);
            food.AddComponent<Food>().foodtype = (Food.FoodType)i;
            foods.Add(new FoodData { name = FoodTypes[i], food = food, price = 3 + i });
        }

        GameObject coin = Make("Coin", prefabs);
        coin.tag = "Coin";
        coin.AddComponent<SpriteRenderer>();
        Box(coin, 1, 1, true);
        coin.AddComponent<CoinScript>();

        GameObject enemy = Make("Enemy", prefabs);
        enemy.tag = "Enemy";
        enemy.AddComponent<SpriteRenderer>();
        Box(enemy, 1.5f, 1.5f, true);
        enemy.AddComponent<EnemyAI>();

        GameObject spikes = Make("Spikes", prefabs);
        spikes.tag = "Hazard";
        spikes.AddComponent<SpriteRenderer>();
        Box(spikes, 2, 0.5f, true);
        spikes.AddComponent<Hazards>().damagePoints = 1;

        GameObject projectile = Make("Projectile", prefabs);
        projectile.tag = "Hazard";
        projectile.AddComponent<SpriteRenderer>();
        // Setting gravityScale to 0 keeps the projectile from falling under physics gravity.
        projectile.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(projectile, 0.5f, 0.5f, true);
        Hazards shot = projectile.AddComponent<Hazards>();
        shot.damagePoints = 1;
        shot.isProjectile = true;
        // This value matches the "Platform" tag that Floor gives each platform.
        shot.destroyWhenCollidedWith = "Platform";
        shot.lifeTime = 5;

        GameObject shooter = Make("Shooter", prefabs);
        shooter.tag = "Enemy";
        shooter.AddComponent<SpriteRenderer>();
        // The shooter has no collider of its own and holds the projectile prefab to fire.
        shooter.AddComponent<EnemyShooting>().projectile = projectile;

        // Floors: the initial one stands on the ground at y 0; the others have their pivot at the
        // top. Platforms are 5 apart, alternating sides, and each spawn point stands on one.
        GameObject initialFloor = Floor("InitialFloor", prefabs, 0, new[] { (0f, -10f, 24f), (-6f, -5f, 8f), (6f, 0f, 8f), (-6f, 5f, 8f) });
        // The point (-4, -4) is above the platform at (-6, -5). That platform is 8 wide, so it
        // spans x -10 to -2, and at 0.5 thick its top is at -4.75.
        SpawnPoint(initialFloor, -4, -4, false, (coin, 1));
        // The point (8, 1) is above the platform at (6, 0), which spans x 2 to 10.
        SpawnPoint(initialFloor, 8, 1, false, (coin, 1));
        // These platforms sit at y -20, -15, -10 and -5, so they are 5 apart with x alternating 6
        // and -6. With wallY -10, the 20-tall walls span y -20 to 0, below the floor's pivot.
        var climb = new[] { (6f, -20f, 8f), (-6f, -15f, 8f), (6f, -10f, 8f), (-6f, -5f, 8f) };
        GameObject floorA = Floor("FloorA", prefabs, -10, climb);
        // The point (-4, -14) is above the platform at (-6, -15). The coin and the enemy are both
        // listed, with chances 3 and 1.
        SpawnPoint(floorA, -4, -14, false, (coin, 3), (enemy, 1));
        SpawnPoint(floorA, 8, -9, false, (spikes, 1), (coin, 2));
        GameObject floorB = Floor("FloorB", prefabs, -10, climb);
        // Only this point flips its spawned object on x. It stands above the platform at (6, -20).
        SpawnPoint(floorB, 8, -19, true, (shooter, 1), (coin, 2));
        SpawnPoint(floorB, -4, -4, false, (enemy, 2), (coin, 1));

        // The room
        GameObject room = Make("Room");
        GameObject wallpaper = Make("Wallpaper", room);
        wallpaper.AddComponent<SpriteRenderer>();
        // The room's one decoration entry pairs the type string "Wallpaper" with the wallpaper
        // object.
        room.AddComponent<RoomManager>().decoration = new[] { new DecorationTypeList { decorationType = "Wallpaper", decoration = wallpaper } };
        Box(Make("Floor", room), 40, 40, true);
        // The four trigger bounds enclose an area from x -5 to 5 and y -8 to 5. For example,
        // Bound_Top is centred at y 6 and is 2 tall, so it spans 5 to 7.
        Bound("Bound_Top", room, 0, 6, 14, 2);
        Bound("Bound_Bottom", room, 0, -9, 14, 2);
        Bound("Bound_Left", room, -6, -1.5f, 2, 18);
        Bound("Bound_Right", room, 6, -1.5f, 2, 18);
        // RoomSpawnPoint at (0, 2) lies inside those bounds and is given to the pet shop below.
        Transform roomSpawnPoint = Make("RoomSpawnPoint", room, 0, 2).transform;

        // The play area, active at load; TitleScreenScript switches it off.
        GameObject playArea = Make("PlayArea");
        PlayAreaManager climbManager = playArea.AddComponent<PlayAreaManager>();
        playArea.AddComponent<ScoreManager>();
        // Both points are local to PlayArea, which sits at the origin, so the spawn point is at
        // (0, -7) and the respawn point at (0, 0).
        climbManager.spawnPoint = Make("SpawnPoint", playArea, 0, -7).transform;
        climbManager.respawnPoint = Make("RespawnPoint", playArea).transform;
        climbManager.initialFloor = initialFloor;
        // FloorA gets a spawnChance of 3 and FloorB a spawnChance of 2.
        climbManager.floors = new List<PlayAreaManager.Floor>
        {
            new PlayAreaManager.Floor { floorObject = floorA, spawnChance = 3 },
            new PlayAreaManager.Floor { floorObject = floorB, spawnChance = 2 },
        };
        // MovingDeath starts far below, at y -40. Its 40 by 10 trigger spans y -45 to -35.
        GameObject death = Make("MovingDeath", playArea, 0, -40);
        death.tag = "MovingDeath";
        death.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(death, 40, 10, true);
        MovingDeath movingDeath = death.AddComponent<MovingDeath>();
        movingDeath.damagePoints = 1;
        movingDeath.spawnDelay = 3;
        movingDeath.catchUpSpeed = 15;
        gsm.fallingParticle = Effect("FallingParticle", playArea);

        // Canvases
        Canvas agreementCanvas = MakeCanvas("Agreement", true);
        Agreement agreement = agreementCanvas.gameObject.AddComponent<Agreement>();
        Text(agreementCanvas, "Terms", "Please read and accept our Terms of Use and Privacy Policy.");
        // A link is a button with no click listener of its own; the OpenLink component holds its
        // address.
        Link(agreementCanvas, "TermsLink", "Terms of Use", "https://example.com/terms");
        Link(agreementCanvas, "PrivacyLink", "Privacy Policy", "https://example.com/privacy");
        MakeButton(agreementCanvas, "Accept", "Accept", agreement.Accept);

        Canvas titleCanvas = MakeCanvas("TitleScreen", true);
        TitleScreenScript title = titleCanvas.gameObject.AddComponent<TitleScreenScript>();
        title.gameLogo = MakeImage(titleCanvas, "GameLogo");
        title.playArea = playArea;
        Text(titleCanvas, "TapToStart", "Tap to start");

        Canvas starterCanvas = MakeCanvas("StartingCharacterSelection", true);
        StartingScreenScript starter = starterCanvas.gameObject.AddComponent<StartingScreenScript>();
        title.startingCharacterSelection = starterCanvas;
        Text(starterCanvas, "ChooseText", "Choose your first pet");
        // C# gives each foreach iteration its own variable, so each lambda keeps the pet of its
        // own button.
        foreach (CharacterData pet in pets) MakeButton(starterCanvas, "Choose" + pet.name, pet.name, () => starter.ChooseStartingCharacter(pet));

        GameObject gameUI = Make("GameUI");
        // MainMenu is a child of GameUI, which has no Canvas. Its visibility in Host therefore
        // rests on its own enabled flag and on GameUI staying active.
        Canvas mainMenu = MakeCanvas("MainMenu", true, gameUI);
        MakeButton(mainMenu, "Feed", "Feed", gsm.FeedingMenu);
        MakeButton(mainMenu, "Shop", "Shop", () => gsm.Shop("PetShop"));
        MakeButton(mainMenu, "Decorate", "Decorate", gsm.Decorate);
        MakeButton(mainMenu, "Settings", "Settings", gsm.SettingsMenu);
        gsm.startJumpingInstructions = Text(mainMenu, "StartJumpingHint", "Tap a pet, then Start Jumping!");

        Canvas coinsUI = MakeCanvas("CoinsUI", true);
        coinsUI.gameObject.AddComponent<CoinCounter>().coinText = Text(coinsUI, "Coins", "0");

        Canvas settingsCanvas = MakeCanvas("Settings", false);
        SettingsUIManager settings = settingsCanvas.gameObject.AddComponent<SettingsUIManager>();
        Text(settingsCanvas, "MusicText", "Music");
        // Label returns the button's TMP label, so the settings manager can change the "On" text
        // in place.
        settings.musicToggle = Label(MakeButton(settingsCanvas, "Music", "On", () => settings.Toggle("Music")));
        Text(settingsCanvas, "SFXText", "SFX");
        settings.sfxToggle = Label(MakeButton(settingsCanvas, "SFX", "On", () => settings.Toggle("SFX")));
        settings.deleteData = MakeButton(settingsCanvas, "DeleteData", "Delete Data", settings.DeleteDataStart);
        settings.deleteConfirmationText = Text(settingsCanvas, "DeleteConfirmation", "Delete all progress?");
        settings.deleteDataYes = MakeButton(settingsCanvas, "DeleteYes", "Yes", settings.DeleteDataConfirm);
        settings.deleteDataNo = MakeButton(settingsCanvas, "DeleteNo", "No", settings.DeleteDataCancel);
        // The confirmation text and the Yes and No buttons start inactive. Because of that,
        // Host.Visible misses them even after the Settings canvas is enabled, until something
        // activates them.
        settings.deleteConfirmationText.gameObject.SetActive(false);
        settings.deleteDataYes.gameObject.SetActive(false);
        settings.deleteDataNo.gameObject.SetActive(false);
        MakeButton(settingsCanvas, "SettingsClose", "Back", gsm.StartMainMenu);

        Canvas feedCanvas = MakeCanvas("FeedMenu", false);
        // The feeding manager gets the same camera that Host.Tap uses through Camera.main.
        feeding.mainCamera = cameraObject.GetComponent<Camera>();
        feeding.instructions = Text(feedCanvas, "FeedInstructions", "Tap the floor to drop food");
        feeding.noFoodText = Text(feedCanvas, "NoFood", "No food left!");
        feeding.foodName = Text(feedCanvas, "FoodName", "");
        feeding.foodPreview = MakeImage(feedCanvas, "FoodPreview");
        feeding.foodAmount = Text(feedCanvas, "FoodAmount", "");
        feeding.inventoryAmount = Text(feedCanvas, "FoodIndex", "");
        // Navigate takes a step: -1 goes back and 1 goes forward.
        feeding.scrollBack = MakeButton(feedCanvas, "FoodBack", "<", () => feeding.Navigate(-1));
        feeding.scrollNext = MakeButton(feedCanvas, "FoodNext", ">", () => feeding.Navigate(1));
        feeding.buyMoreFood = MakeButton(feedCanvas, "BuyMoreFood", "Buy more food", () => gsm.Shop("FoodShop"));
        MakeButton(feedCanvas, "FeedClose", "Back", gsm.StartMainMenu);

        Canvas shopCanvas = MakeCanvas("ShopMenu", false);
        gsm.petShopButton = MakeButton(shopCanvas, "PetShopTab", "Pets", () => gsm.Shop("PetShop"));
        gsm.foodShopButton = MakeButton(shopCanvas, "FoodShopTab", "Food", () => gsm.Shop("FoodShop"));
        gsm.coinShopButton = MakeButton(shopCanvas, "CoinShopTab", "Coins", () => gsm.Shop("CoinShop"));
        MakeButton(shopCanvas, "ShopClose", "Back", gsm.StartMainMenu);

        Canvas petShopCanvas = MakeCanvas("PetShop", false);
        foreach (CharacterData pet in pets)
        {
            Text(petShopCanvas, pet.name + "Price", pet.name + ": " + pet.price);
            // The button is made without a listener and given one afterwards, because the lambda
            // needs the button itself. Since buy is declared inside the loop, each lambda captures
            // its own button.
            Button buy = MakeButton(petShopCanvas, "Buy" + pet.name, "Buy", null);
            buy.onClick.AddListener(() => petShop.ShowConfirmation(buy));
            // Each pet shop entry keeps the data, the buy button and that button's label together.
            petShop.character.Add(new CharacterDataManager.Character { characterData = pet, buyButton = buy, buttonText = Label(buy) });
        }
        petShop.randomBuyButton = MakeButton(petShopCanvas, "BuyRandom", "Random", petShop.ShowConfirmationRandom);
        petShop.randomCharPrice = 25;
        petShop.randomCharPreview = new Sprite { name = "Mystery" };
        petShop.roomSpawnPoint = roomSpawnPoint;
        petShop.startingChar = pets[0];

        // Unlike the other shop canvases, the pet confirmation canvas starts enabled.
        Canvas confirmCanvas = MakeCanvas("PetConfirmation", true);
        petShop.charShopConfirmation = confirmCanvas;
        petShop.confirmationText = Text(confirmCanvas, "ConfirmationText", "");
        petShop.charPreview = MakeImage(confirmCanvas, "PetPreview");
        petShop.charPriceText = Text(confirmCanvas, "PetPrice", "");
        petShop.confirmBuy = MakeButton(confirmCanvas, "ConfirmBuy", "Buy", petShop.AddNewCharacter);
        // This listener is added after AddNewCharacter, so a click runs AddNewCharacter first and
        // then showReceivedPet.
        petShop.confirmBuy.onClick.AddListener(gsm.showReceivedPet);
        MakeButton(confirmCanvas, "CancelBuy", "Cancel", petShop.Cancel);

        Canvas receivedCanvas = MakeCanvas("PetReceived", false);
        MakeImage(receivedCanvas, "RewardRays").gameObject.AddComponent<RewardRaySpin>();
        Text(receivedCanvas, "ReceivedText", "You got a new pet!");
        MakeButton(receivedCanvas, "PetReceivedOK", "OK", () => gsm.Shop("PetShop"));

        Canvas foodShopCanvas = MakeCanvas("FoodShop", false);
        FoodShopManager foodShop = foodShopCanvas.gameObject.AddComponent<FoodShopManager>();
        foreach (FoodData food in foods)
        {
            Button buy = MakeButton(foodShopCanvas, "Buy" + food.name, food.name, null);
            buy.onClick.AddListener(() => foodShop.BuyFood(buy));
            // Each food gets its own price and stock texts, named after the food.
            foodShop.food.Add(new FoodShopManager.Food { fooddata = food, buyButton = buy, priceText = Text(foodShopCanvas, food.name + "Price", ""), inventoryText = Text(foodShopCanvas, food.name + "Stock", "") });
        }
        // The food data manager receives its own List built from the same FoodData objects the
        // shop uses.
        foodData.foodList = new List<FoodData>(foods);
        foodData.foodType = FoodTypes;

        Canvas coinShopCanvas = MakeCanvas("CoinShop", false);
        Text(coinShopCanvas, "CoinShopText", "Collect coins in the climb!");

        Canvas infoCanvas = MakeCanvas("CharacterInfo", false);
        CharacterInfoUIManager info = infoCanvas.gameObject.AddComponent<CharacterInfoUIManager>();
        info.charIcon = MakeImage(infoCanvas, "PetIcon");
        info.charName = Text(infoCanvas, "PetName", "");
        // The name field is a bare InputField with no text child. Host.Type finds it by the name
        // "NameInput", and ending the edit calls InputPetName.
        info.nameInput = Make("NameInput", infoCanvas.gameObject).AddComponent<InputField>();
        info.nameInput.onEndEdit.AddListener(info.InputPetName);
        info.charLevelUI = Text(infoCanvas, "Level", "");
        info.charExpUI = Text(infoCanvas, "Exp", "");
        info.charHP = Text(infoCanvas, "HP", "");
        info.favFoodType = Text(infoCanvas, "FavouriteFood", "");
        info.moodBar = MakeImage(infoCanvas, "MoodBar");
        info.moodStatus = Text(infoCanvas, "MoodStatus", "");
        info.closeButton = MakeButton(infoCanvas, "InfoClose", "X", gsm.CloseCharacterInfoPanel);
        info.startJumping = MakeButton(infoCanvas, "StartJumping", "Start Jumping", gsm.PlayArea);

        Canvas decorateMenu = MakeCanvas("DecorateMenu", false);
        MakeButton(decorateMenu, "EditRoom", "Edit Room", gsm.Decorating);
        MakeButton(decorateMenu, "DecorateMenuClose", "Back", gsm.StartMainMenu);
        Canvas decorating = MakeCanvas("Decorating", false);
        MakeButton(decorating, "SaveDecoration", "Save", gsm.SaveDecorationEdit);
        MakeButton(decorating, "DecoratingClose", "Back", gsm.StartMainMenu);

        Canvas playUI = MakeCanvas("PlayAreaUI", false);
        MakeButton(playUI, "Pause", "||", gsm.Pause);
        Text(playUI, "Score", "0").gameObject.AddComponent<ScoreUI>();
        // Both score texts carry a ScoreUI, and only the second sets showHighscore.
        Text(playUI, "HighScore", "0").gameObject.AddComponent<ScoreUI>().showHighscore = true;
        climbManager.instructions = Text(playUI, "JumpInstructions", "Tap to jump, tap in the air to spin!");

        Canvas playInfoCanvas = MakeCanvas("PlayAreaCharInfo", false);
        PlayAreaCharInfo playInfo = playInfoCanvas.gameObject.AddComponent<PlayAreaCharInfo>();
        playInfo.charIcon = MakeImage(playInfoCanvas, "PlayPetIcon");
        playInfo.charName = Text(playInfoCanvas, "PlayPetName", "");
        playInfo.charlevel = Text(playInfoCanvas, "PlayLevel", "");
        playInfo.hitPoints = Text(playInfoCanvas, "HitPoints", "");
        playInfo.hpBar = MakeImage(playInfoCanvas, "HPBar");
        playInfo.status = Text(playInfoCanvas, "Status", "");

        Canvas gameOverCanvas = MakeCanvas("GameOver", false);
        GameOverUI gameOver = gameOverCanvas.gameObject.AddComponent<GameOverUI>();
        Text(gameOverCanvas, "GameOverText", "Game Over");
        gameOver.continueText = Text(gameOverCanvas, "ContinueText", "Continue?");
        gameOver.coinIcon = MakeImage(gameOverCanvas, "CoinIcon");
        // The button label "10" is a separate literal, so changing this amount leaves the label
        // unchanged.
        gameOver.reviveByCoinsAmount = 10;
        gameOver.reviveByCoinsButton = MakeButton(gameOverCanvas, "ReviveByCoins", "10", gameOver.ReviveByCoins);
        // Respawn is added after ReviveByCoins, so each click runs the game over handler first.
        // The ads button does the same.
        gameOver.reviveByCoinsButton.onClick.AddListener(climbManager.Respawn);
        gameOver.reviveByAdsButton = MakeButton(gameOverCanvas, "ReviveByAds", "Watch an ad", gameOver.ReviveByAds);
        gameOver.reviveByAdsButton.onClick.AddListener(climbManager.Respawn);
        // The Home button first switches to the main menu, then calls InitializedCharacters on the
        // pet shop.
        MakeButton(gameOverCanvas, "GameOverHome", "Home", () => { gsm.StartMainMenu(); petShop.InitializedCharacters(); });

        Canvas pauseCanvas = MakeCanvas("PauseMenu", false);
        MakeButton(pauseCanvas, "Resume", "Resume", gsm.Resume);
        // Resume runs before StartMainMenu, in the same order as the Resume button.
        MakeButton(pauseCanvas, "PauseHome", "Home", () => { gsm.Resume(); gsm.StartMainMenu(); petShop.InitializedCharacters(); });

        Canvas debugCanvas = MakeCanvas("Debug", false);

        gsm.gameUI = gameUI;
        gsm.titleScreen = titleCanvas.gameObject;
        gsm.room = room;
        gsm.playArea = playArea;
        gsm.startingCharacterSelection = starterCanvas;
        gsm.mainMenu = mainMenu;
        gsm.settingsMenu = settingsCanvas;
        gsm.playAreaUI = playUI;
        gsm.playAreaCharInfo = playInfoCanvas;
        gsm.coinsUI = coinsUI;
        gsm.decorateSubmenu = decorateMenu;
        gsm.decorate = decorating;
        gsm.feedMenu = feedCanvas;
        // SquadMenu exists only as this empty, disabled canvas.
        gsm.squadMenu = MakeCanvas("SquadMenu", false);
        gsm.shopMenu = shopCanvas;
        gsm.characterInfo = infoCanvas;
        gsm.characterShop = petShopCanvas;
        gsm.foodShop = foodShopCanvas;
        gsm.coinShop = coinShopCanvas;
        gsm.charConfirmation = confirmCanvas;
        gsm.petReceived = receivedCanvas;
        gsm.gameOver = gameOverCanvas;
        gsm.PauseMenu = pauseCanvas;
        // The debug text sits on the Debug canvas, which starts disabled.
        gsm.debugger = Text(debugCanvas, "DebugText", "");

        // This closes the load opened at the top of Build, after all the objects and their wiring
        // are in place.
        Engine.EndLoad();
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent. Without a parent
    /// they are world coordinates.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        if (parent != null) made.transform.parent = parent.transform;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static BoxCollider2D Box(GameObject target, float width, float height, bool isTrigger)
    {
        // The box is centred on the object, so a width of 8 reaches 4 to each side.
        BoxCollider2D box = target.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = isTrigger;
        return box;
    }

    static void Bound(string name, GameObject room, float x, float y, float width, float height)
    {
        GameObject bound = Make(name, room, x, y);
        // Every bound is tagged "Bound" and carries a trigger box, not a solid one.
        bound.tag = "Bound";
        Box(bound, width, height, true);
    }

    static ParticleSystem Effect(string name, GameObject parent)
    {
        GameObject effect = Make(name, parent);
        // The object is deactivated before the ParticleSystem is added, so the effect never starts
        // active.
        effect.SetActive(false);
        return effect.AddComponent<ParticleSystem>();
    }

    static AudioClip[] Clips(params string[] names)
    {
        var clips = new AudioClip[names.Length];
        // Each clip carries only its name.
        for (int i = 0; i < names.Length; i++) clips[i] = new AudioClip { name = names[i] };
        return clips;
    }

    static AchievementsManager.Achievement Achievement(string key, int goal)
        => new AchievementsManager.Achievement { key = key, goal = goal };

    /// <summary>A pet prefab: the room's AI, the climb's AI and the saved state on one object.</summary>
    static CharacterData Pet(string name, int price, GameObject prefabs)
    {
        GameObject pet = Make(name, prefabs);
        // Pets are tagged "Characters" and use a solid 1.5 by 1.5 box, unlike the trigger boxes on
        // pickups and hazards.
        pet.tag = "Characters";
        // With gravityScale 0, the pet's Rigidbody2D does not fall under gravity.
        pet.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box(pet, 1.5f, 1.5f, false);
        pet.AddComponent<Animator>();
        // The same CharacterData instance is returned to the shop and set on the pet's
        // CharacterScript, so both refer to one object.
        var data = new CharacterData { name = name, characterPrefab = pet, charSprite = new Sprite { name = name }, price = price };

        CharacterScript state = pet.AddComponent<CharacterScript>();
        state.characterData = data;
        state.headIcon = new Sprite { name = name + " Head" };
        state.smokeParticleEffect = Effect("Smoke", pet);

        CharacterAI ai = pet.AddComponent<CharacterAI>();
        ai.moveSpeed = 3;
        ai.favFoodMoveSpeed = 5;
        ai.wanderSpeed = 1;
        ai.maxWanderdistanceX = 3;
        ai.maxWanderdistanceY = 2;
        // The idle time is given as a pair with a minimum of 2 and a maximum of 4.
        ai.minAndMaxIdleTime = new Vector2(2, 4);
        GameObject highlight = Make("Highlight", pet);
        // The highlight starts with its SpriteRenderer disabled.
        highlight.AddComponent<SpriteRenderer>().enabled = false;
        ai.highlight = highlight;
        // Each pet prefab gets its own disabled Feedback canvas as a child. Like the pet, it stays
        // under the inactive Prefabs root.
        ai.textFeedbackCanvas = MakeCanvas("Feedback", false, pet);
        ai.textFeedback = Text(ai.textFeedbackCanvas, "FeedbackText", "");

        CharacterPlayAreaAI playAI = pet.AddComponent<CharacterPlayAreaAI>();
        playAI.head = BodyPart("Head", pet);
        playAI.body = BodyPart("Body", pet);
        playAI.tail = BodyPart("Tail", pet);
        return data;
    }

    static GameObject BodyPart(string name, GameObject pet)
    {
        GameObject part = Make(name, pet);
        // Each body part carries both a SpriteMeshInstance and a SkinnedMeshRenderer.
        part.AddComponent<Anima2D.SpriteMeshInstance>();
        part.AddComponent<SkinnedMeshRenderer>();
        return part;
    }

    /// <summary>A floor prefab: walls, platforms (x, y, width) tagged so projectiles hit them, and
    /// customHeight and height set, since PlayAreaManager reads them from the prefab.</summary>
    static GameObject Floor(string name, GameObject prefabs, float wallY, (float x, float y, float width)[] platforms)
    {
        GameObject floor = Make(name, prefabs);
        FloorScript floorScript = floor.AddComponent<FloorScript>();
        // Both heights are 20, the same as the wall height set below.
        floorScript.customHeight = 20;
        floorScript.height = 20;
        foreach (float x in new[] { -12f, 12f })
        {
            GameObject wall = Make(x < 0 ? "LeftWall" : "RightWall", floor, x, wallY);
            wall.AddComponent<SpriteRenderer>().size = new Vector2(1, 20);
            // Walls are made at x -12 and 12, and only the left one is stored in leftWall.
            if (x < 0) floorScript.leftWall = wall;
        }
        foreach (var (x, y, width) in platforms)
        {
            GameObject platform = Make("Platform", floor, x, y);
            platform.tag = "Platform";
            platform.AddComponent<SpriteRenderer>();
            // Platforms are solid boxes 0.5 thick, with their centre at the given y.
            Box(platform, width, 0.5f, false);
        }
        return floor;
    }

    static void SpawnPoint(GameObject floor, float x, float y, bool flipX, params (GameObject content, int chance)[] contents)
    {
        // The spawn point's transform is a child of the floor, so x and y are local to the floor.
        var spawnPoint = new FloorScript.SpawnPoint { spawnPointTransform = Make("SpawnPoint", floor, x, y).transform, flipSpawnedObjectX = flipX };
        foreach (var (content, chance) in contents)
            spawnPoint.spawnPointContent.Add(new FloorScript.SpawnPointContent { objectToSpawn = content, spawnChance = chance });
        // The floor needs a FloorScript, which Floor adds. Without one, GetComponent returns null
        // and this line throws.
        floor.GetComponent<FloorScript>().spawnPoints.Add(spawnPoint);
    }

    static Canvas MakeCanvas(string name, bool enabled, GameObject parent = null)
    {
        Canvas canvas = Make(name, parent).AddComponent<Canvas>();
        // Only the Canvas component is toggled; the object stays active.
        canvas.enabled = enabled;
        return canvas;
    }

    static TMP_Text Text(Component parent, string name, string text)
    {
        // The label is a TextMeshProUGUI returned as TMP_Text, which is the type Host.Show looks
        // for.
        TMP_Text label = Make(name, parent.gameObject).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static Image MakeImage(Component parent, string name)
    {
        Image image = Make(name, parent.gameObject).AddComponent<Image>();
        image.sprite = new Sprite { name = name };
        return image;
    }

    static Button MakeButton(Component parent, string name, string label, UnityAction onClick)
    {
        GameObject buttonObject = Make(name, parent.gameObject);
        // The Image is added before the Button, and the "Label" text becomes the button's child.
        // Show prints that text through the button and skips it as a plain text because its parent
        // has a Button.
        buttonObject.AddComponent<Image>();
        Button button = buttonObject.AddComponent<Button>();
        Text(button, "Label", label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// This returns the first TMP_Text under the button, which is the label MakeButton created.
    /// </summary>
    static TMP_Text Label(Button button) => button.GetComponentInChildren<TMP_Text>();

    static void Link(Component parent, string name, string label, string url)
    {
        // The link button gets no listener from MakeButton, and its address is stored on OpenLink.
        MakeButton(parent, name, label, null).gameObject.AddComponent<OpenLink>().Link = url;
    }
}
