/*
 * Shows the title screen. On start it shows the logo, hides the game UI and the play area, stops
 * feeding, and calls NoMoreFood when no food is left. A click or a new touch then leads on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleScreenScript : MonoBehaviour
{
    public Image gameLogo;
    public GameObject playArea;

    public static TitleScreenScript i;
    public Canvas startingCharacterSelection;

    // Start is called before the first frame update
    void Start()
    {
        if (!GetComponent<Canvas>().enabled)
            GetComponent<Canvas>().enabled = true;

        i = this;
        GameStateManager.i.gameUI.SetActive(false);
        gameLogo.enabled = true;
        playArea.SetActive(false);
        FeedingManager.i.currentlyfeeding = false;
        if (FoodDataManager.i.foodList.Count <= 0) {
            FeedingManager.i.NoMoreFood();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)
            || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) {
            // Taps do nothing until the DoneWithAgreement key exists. After that, a player without
            // a starting character gets the selection canvas and this object is deactivated, while
            // everyone else goes straight to the main menu.
            if(PlayerPrefs.HasKey("DoneWithAgreement"))
            {
                if(!PlayerPrefs.HasKey("StartingCharacter")) {
                    startingCharacterSelection.enabled = true;
                    gameObject.SetActive(false);
                }
                else {
                    GameStateManager.i.gameUI.SetActive(true);
                    GameStateManager.i.StartMainMenu();
                }
            }
        }
    }
}
