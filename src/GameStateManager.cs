/*
 * Controls which screen is shown. It holds every menu canvas and scene root, records whether the
 * game is on the title screen, in the room or in the play area, and turns canvases on and off in
 * each public method. Menu transitions such as PlayArea, Shop and FeedingMenu raise OnSwitchMenu
 * first, so listeners like the food shop refresh before the new screen appears. Some transitions
 * then raise a screen-specific event. It also destroys characters and generated floors through
 * PlayAreaManager, resets CameraScript, pauses through Time.timeScale and wipes saved data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager i; // singleton

    [Header("Canvas List")]
    public TMP_Text startJumpingInstructions;
    public GameObject gameUI;
    public GameObject titleScreen;
    public GameObject room;
    public GameObject playArea;

    public Canvas startingCharacterSelection;
    public Canvas mainMenu;
    public Canvas settingsMenu;
    public Canvas playAreaUI;
    public Canvas playAreaCharInfo;
    public Canvas coinsUI;
    public Canvas decorateSubmenu;
    public Canvas decorate;
    public Canvas feedMenu;
    public Canvas squadMenu;
    public Canvas shopMenu;
    public Canvas characterInfo;
    public Canvas characterShop;
    public Canvas foodShop;
    public Canvas coinShop;
    public Canvas charConfirmation;
    public Canvas petReceived;
    public Canvas gameOver; //Game Over UI which contains Revive Buttons Upon Death
    public Canvas PauseMenu;
    public TMP_Text debugger;
    public Button petShopButton;
    public Button foodShopButton;
    public Button coinShopButton;
    public ParticleSystem fallingParticle;

    /// <summary>
    /// Taken from the pet shop button in Start and restored on whichever shop tab is active, while
    /// the other tabs are tinted mid grey.
    /// </summary>
    [HideInInspector] public Color shopDefaultColor;

    public GameState gameState;

    public enum GameState
    {
        titlescreenMode,
        roomMode, //Menu and Decoration
        playMode
    };

    /// <summary>
    /// These are public static delegate fields: subscribers attach with +=, and each raise is
    /// null-checked because a delegate with no handlers is null.
    /// </summary>
    public delegate void OnSwitchMenuEvent();
    public static OnSwitchMenuEvent OnSwitchMenu;

    public delegate void OnDecoratingEvent();
    public static OnDecoratingEvent OnDecorating;

    public delegate void OnFeedingMenuEvent();
    public static OnFeedingMenuEvent OnFeedingMenu;

    public delegate void OnDoneEditingDecoEvent();
    public static OnDoneEditingDecoEvent OnDoneEditingDeco;

    public delegate void OnPlayAreaEvent();

    /// <summary>
    /// Raised last in StartMainMenu, after the room, camera and coin counter have been restored.
    /// </summary>
    public static event System.Action OnStartMainMenu;

    public static event System.Action OnPlayArea;

    // Start is called before the first frame update
    void Start()
    {
        // i is assigned only here, so it is null for any caller that runs before this object's
        // Start.
        i = this;
        gameState = GameState.titlescreenMode;
        coinsUI.enabled = false;
        // This must run before any Shop call, which reapplies this colour to the chosen tab.
        shopDefaultColor = petShopButton.image.color;

        // The handler is subscribed only when an instructions label is assigned, since
        // RemoveInstructions uses it directly.
        if (startJumpingInstructions != null)
        {
            TouchManager.OnTouch += RemoveInstructions; //Remove Start Instructions when player tap on pet
        }
    }

    void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so this also works when Start
        // skipped the subscription.
        TouchManager.OnTouch -= RemoveInstructions;
    }

    void RemoveInstructions()
    {
        // The hint hides only for taps on a Characters-tagged object while in room mode; taps
        // elsewhere or during play mode leave it visible.
        if (gameState == GameState.roomMode && TouchManager.i.touchedObject != null && TouchManager.i.touchedObject.tag == "Characters")
            startJumpingInstructions.gameObject.SetActive(false);
    }

    public void StartMainMenu()
    {
        // This enters the room from the title screen or the play area. It turns off every canvas
        // except the main menu and coin bar, stops feeding, and restores the default camera size
        // and position. It also destroys the generated floors and hides the falling particles.
        titleScreen.SetActive(false);
        gameState = GameState.roomMode;

        room.SetActive(true);
        playArea.SetActive(false);
        startingCharacterSelection.enabled = false;
        mainMenu.enabled = true;
        playAreaCharInfo.enabled = false;
        playAreaUI.enabled = false;
        decorateSubmenu.enabled = false;
        decorate.enabled = false;
        shopMenu.enabled = false;
        coinsUI.enabled = true;
        feedMenu.enabled = false;
        FeedingManager.i.currentlyfeeding = false;
        characterInfo.enabled = false;
        shopMenu.enabled = false;
        foodShop.enabled = false;
        characterShop.enabled = false;
        coinShop.enabled = false;
        charConfirmation.enabled = false;
        characterInfo.enabled = false;
        gameOver.enabled = false;
        PauseMenu.enabled = false;
        settingsMenu.enabled = false;

        CameraScript.i.GetComponent<Camera>().orthographicSize = CameraScript.i.defaultCamSize;
        RemoveGeneratedObjects();
        fallingParticle.gameObject.SetActive(false);

        CoinCounter.i.UpdateCounter();

        CameraScript.i.transform.position = new Vector3(0, 0, -10); //Reset the camera position each time we go back to room

        if(OnStartMainMenu != null)
        {
            OnStartMainMenu();
        }
    }

    public void PlayArea()
    {
        // OnSwitchMenu fires before the room characters and the squad leader are destroyed. The
        // play area then opens with camera size 24 and shake cleared, and OnPlayArea fires last so
        // its listeners see playMode.
        if(OnSwitchMenu != null)
        {
            OnSwitchMenu();
        }

        RemoveCharacters();
        Destroy(PlayAreaManager.i.curSquadLeader);

        gameState = GameState.playMode;
        mainMenu.enabled = false;
        playAreaUI.enabled = true;
        room.SetActive(false);
        playArea.SetActive(true);
        characterInfo.enabled = false;
        playAreaCharInfo.enabled = true;
        CameraScript.i.GetComponent<Camera>().orthographicSize = 24;
        CameraScript.i.shakeDuration = 0;
        fallingParticle.gameObject.SetActive(true);

        if(OnPlayArea != null)
        {
            OnPlayArea();
        }
    }

    public void RemoveCharacters()
    {
        // Unity's Destroy takes effect at the end of the frame, so these objects still exist until
        // then.
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("Characters"))
        {
            Destroy(c);
        }

        if(PlayAreaManager.i.curSquadLeader != null)
        {
            Destroy(PlayAreaManager.i.curSquadLeader);
        }
    }

    public void RemoveGeneratedObjects()
    {
        // Every floor is destroyed and the list is then cleared, so it holds no destroyed
        // references.
        foreach (GameObject o in PlayAreaManager.i.liveFloors)
        {
            Destroy(o);
        }

        PlayAreaManager.i.liveFloors.Clear();
    }

    public void SettingsMenu()
    {
        if (OnSwitchMenu != null)
        {
            OnSwitchMenu();
        }

        settingsMenu.enabled = true;
        mainMenu.enabled = false;
    }

    public void FeedingMenu()
    {
        // The feeding menu hides the coin bar, refreshes FeedingManager's UI and sets
        // currentlyfeeding, which StartMainMenu clears again. OnFeedingMenu fires after that state
        // is set.
        if (OnSwitchMenu != null)
        {
            OnSwitchMenu();
        }
        mainMenu.enabled = false;
        coinsUI.enabled = false;
        feedMenu.enabled = true;
        FeedingManager.i.UpdateFeedingUI();
        FeedingManager.i.currentlyfeeding = true;

        if (OnFeedingMenu != null)
        {
            OnFeedingMenu();
        }
    }

    public void Decorate()
    {
        // This opens only the decoration submenu; the decorate canvas stays off until Decorating
        // is chosen from it.
        if (OnSwitchMenu != null)
        {
            OnSwitchMenu();
        }
        mainMenu.enabled = false;
        decorateSubmenu.enabled = true;
        decorate.enabled = false;
        coinsUI.enabled = false;
        characterInfo.enabled = false;
    }

    public void Decorating() //Placed in Decorate submenu
    {
        // Swaps the submenu for the decorate canvas and brings the coin bar back, then raises
        // OnDecorating.
        if (OnSwitchMenu != null)
        {
            OnSwitchMenu();
        }

        decorateSubmenu.enabled = false;
        decorate.enabled = true;
        coinsUI.enabled = true;
        characterInfo.enabled = false;

        if (OnDecorating != null)
        {
            OnDecorating();
        }
    }

    public void Shop(string menu)
    {
        // menu picks the tab. "PetShop", "FoodShop" or "CoinShop" enables the matching canvas,
        // restores shopDefaultColor on its button and greys the other two. Any other string leaves
        // all three shop canvases off and the tab colours unchanged.
        if (OnSwitchMenu != null)
        {
            OnSwitchMenu();
        }

        mainMenu.enabled = false;
        shopMenu.enabled = true;
        feedMenu.enabled = false;
        coinsUI.enabled = true;
        characterInfo.enabled = false;
        petReceived.enabled = false;
        // Pets hidden by showReceivedPet become visible again whenever the shop opens.
        showAllPets();

        // A leftover character preview is destroyed so it doesn't remain behind the shop.
        if(CharacterDataManager.i.newCharPreview != null)
        {
            Destroy(CharacterDataManager.i.newCharPreview);
        }

        foodShop.enabled = false;
        coinShop.enabled = false;
        characterShop.enabled = false;

        if(menu.Equals("PetShop"))
        {
            characterShop.enabled = true;
            petShopButton.image.color = shopDefaultColor;
            foodShopButton.image.color = new Color(0.5f, 0.5f, 0.5f, 1);
            coinShopButton.image.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }

        else if(menu.Equals("FoodShop"))
        {
            foodShop.enabled = true;
            foodShopButton.image.color = shopDefaultColor;
            coinShopButton.image.color = new Color(0.5f, 0.5f, 0.5f, 1);
            petShopButton.image.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }

        else if (menu.Equals("CoinShop"))
        {
            coinShop.enabled = true;
            coinShopButton.image.color = shopDefaultColor;
            foodShopButton.image.color = new Color(0.5f, 0.5f, 0.5f, 1);
            petShopButton.image.color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
    }

    public void showReceivedPet()
    {
        // Closes all shop canvases and hides every pet so the received-pet panel stands alone;
        // Shop reverses the pet hiding.
        shopMenu.enabled = false;
        characterShop.enabled = false;
        foodShop.enabled = false;
        coinShop.enabled = false;
        petReceived.enabled = true;
        hideAllPets();
    }

    void hideAllPets()
    {
        // Only sprite and skinned mesh renderers are turned off, so pets stay active and keep
        // running while invisible.
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("Characters"))
        {
            SpriteRenderer[] renderers = c.GetComponentsInChildren<SpriteRenderer>();
            SkinnedMeshRenderer[] skinnedRenderers = c.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SpriteRenderer r in renderers)
            {
                r.enabled = false;
            }

            foreach (SkinnedMeshRenderer r in skinnedRenderers) 
            {
                r.enabled = false;
            }
        }
    }

    void showAllPets()
    {
        foreach (GameObject c in GameObject.FindGameObjectsWithTag("Characters"))
        {
            SpriteRenderer[] renderers = c.GetComponentsInChildren<SpriteRenderer>();
            SkinnedMeshRenderer[] skinnedRenderers = c.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SpriteRenderer r in renderers)
            {
                r.enabled = true;
            }
            foreach (SkinnedMeshRenderer r in skinnedRenderers)
            {
                r.enabled = true;
            }
        }
    }

    public void SaveDecorationEdit()
    {
        if (OnDoneEditingDeco != null)
        {
            OnDoneEditingDeco();
        }
    }

    public void CloseCharacterInfoPanel()
    {
        characterInfo.enabled = false;
    }

    public void DeleteData()
    {
        // Each manager's in-memory data is cleared and all PlayerPrefs keys are deleted, then the
        // Agreement screen is reopened and initialized.
        CharacterDataManager.i.ClearCharacterData();
        FoodDataManager.i.ClearFoodInventory();
        AchievementsManager.i.ClearAchievements();
        PlayerPrefs.DeleteAll();
        Agreement.i.gameObject.SetActive(true);
        Agreement.i.Initialized();
    }

    public void GameOver()
    {
        // The play HUD hides at once, and the game-over canvas appears after 0.5 s. WaitForSeconds
        // uses scaled time, so that delay does not finish while Time.timeScale is 0.
        playAreaUI.enabled = false;
        playAreaCharInfo.enabled = false;
        StartCoroutine(GameOverUIDelay());
    }

    IEnumerator GameOverUIDelay()
    {
        yield return new WaitForSeconds(0.5f);
        gameOver.enabled = true;
    }

    public void Respawn()
    {
        // Undoes the canvas changes made by GameOver.
        gameOver.enabled = false;
        playAreaUI.enabled = true;
        playAreaCharInfo.enabled = true;
    }

    public void Pause()
    {
        PauseMenu.enabled = true;
        // A timeScale of 0 stops scaled-time updates and physics steps, and Resume sets it back to
        // exactly 1.
        Time.timeScale = 0;
    }

    public void Resume()
    {
        PauseMenu.enabled = false;
        Time.timeScale = 1;
    }
}
