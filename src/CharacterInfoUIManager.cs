/*
 * Fills the character info panel when a character is tapped. Start subscribes ShowCharInfo to
 * TouchManager.OnTouch, and ShowCharInfo records the tapped object in curCharSelected, copies its
 * name, level, experience, hit points and favourite food into the text fields and shows the
 * panel's Canvas. UpdateMoodBar and InputPetName both work on curCharSelected, so they rely on a
 * character having been shown first. UpdateMoodBar reads mood from PlayerPrefs under the asset
 * name plus "_StatusPoints", the key CharacterAI writes after each meal.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterInfoUIManager : MonoBehaviour
{
    public static CharacterInfoUIManager i;

    public Button closeButton;

 
    public TMP_Text charName;
    public Image charIcon;
    public InputField nameInput;
    /// <summary>
    /// The last character opened in the panel; also used as the target for renaming and mood
    /// updates.
    /// </summary>
    public GameObject curCharSelected;
    public CharacterData curCharData;
    public Image moodBar;
    public TMP_Text moodStatus;
    public TMP_Text favFoodType;
    public TMP_Text charLevelUI;
    public TMP_Text charExpUI;
    public TMP_Text charHP;
    public Button startJumping;
    private void Start()
    {
        i = this;
        // Subscribes to the static event in Start; OnDestroy unsubscribes it.
        TouchManager.OnTouch += ShowCharInfo;
    }

    private void OnDestroy()
    {
        TouchManager.OnTouch -= ShowCharInfo;
    }

   
    private void ShowCharInfo()
    {
        
        // Opens only for objects tagged "Characters", so the shop preview copy is ignored, and
        // only outside play mode with the shop menu closed.
        if (TouchManager.i.touchedObject != null && TouchManager.i.touchedObject.tag == "Characters" && GameStateManager.i.gameState != GameStateManager.GameState.playMode && GameStateManager.i.shopMenu.enabled == false)
        {
            curCharSelected = TouchManager.i.touchedObject;
            curCharData = curCharSelected.GetComponent<CharacterScript>().characterData; //gets the data file from character
            CharacterAI curCharAI = curCharSelected.GetComponent<CharacterAI>();
            CharacterScript curCharScript = curCharSelected.GetComponent<CharacterScript>();
           
            charIcon.sprite = curCharScript.headIcon;
            
            if (this.gameObject.GetComponent<Canvas>().enabled == false)
            {
                
                this.gameObject.GetComponent<Canvas>().enabled = true;
            }
            charName.text = curCharScript.petName;
            charLevelUI.text = "" + curCharScript.curCharLevel;
            charExpUI.text = curCharScript.curExp + "/" + curCharScript.expNeededForNextLevel;
            charHP.text = "" + curCharScript.hitPoints;
            favFoodType.text = curCharAI.favFoodType;

            UpdateMoodBar();
        }
    }

    //This function is called whenever the player gives food to the characters
    public void UpdateMoodBar()
    {
        // CharacterAI calls this after every meal, so the guard skips all work while the panel is
        // hidden.
        if (this.gameObject.GetComponent<Canvas>().enabled == true)
        {
            //Mathf Round here rounds the value to two decimals.
            float curStatusPoint = Mathf.Round((PlayerPrefs.GetFloat(curCharSelected.GetComponent<CharacterScript>().characterData.name + "_StatusPoints")) * 100) / 100;
            Debug.Log("Current status points: " + curStatusPoint);

            //Whenever the character eats, the mood bar will change and also the text underneath.
            moodBar.rectTransform.localScale = new Vector3(curStatusPoint, 1, 1);
            {
                // The value also sets the bar's x scale. For example, 0.456 rounds to 0.46, giving
                // a 46% bar and "Good"; exactly 0.4 gives "Tired", and a missing key reads as 0,
                // giving "Exhausted".
                if (curStatusPoint >= .90f)
                {
                    moodBar.GetComponent<Image>().color = new Color(0.27f, 0.9f, 0.27f);
                    moodStatus.text = "Great";
                }
                else
                {
                    if (curStatusPoint > 0.4f)
                    {
                        moodBar.GetComponent<Image>().color = new Color(0.9f, 0.55f, 0.18f);
                        moodStatus.text = "Good";

                    }
                    else
                    {
                        if (curStatusPoint > 0)
                        {
                            moodBar.GetComponent<Image>().color = new Color(0.9f, 0.18f, 0.18f);
                            moodStatus.text = "Tired";
                        }
                        else
                        {
                            if (curStatusPoint <= 0)
                            {
                                moodBar.GetComponent<Image>().color = new Color(0f, 0f, 0f);
                                moodStatus.text = "Exhausted";
                            }
                        }
                    }
                }

            }
        }

    }

    public void UpdateMoodStatus()
    {

    }

    /// <summary>
    /// The name comes from nameInput.text; it is saved under the asset name plus "_GivenName", set
    /// on CharacterScript and the label, and then the input is cleared.
    /// </summary>
    public void InputPetName(string newName)
    {
        PlayerPrefs.SetString(curCharSelected.GetComponent<CharacterScript>().characterData.name + "_GivenName", nameInput.text);
        curCharSelected.gameObject.GetComponent<CharacterScript>().petName = nameInput.text;
        charName.text = nameInput.text;
        nameInput.text = "";
        Debug.Log(curCharSelected.name + " name was changed!");
    }
}
