/*
 * Runs the character shop and decides which characters appear in the room. On Start,
 * InitializedCharacters rebuilds the owned and active lists from PlayerPrefs keys named after each
 * CharacterData asset, spawns every active character near roomSpawnPoint and refreshes the buy
 * buttons. A purchase takes two calls: ShowConfirmation or ShowConfirmationRandom records
 * curCharSelected and curCharIsRandom, and AddNewCharacter later reads both to charge coins, save
 * ownership and maybe spawn the character. The static i exposes the one manager to other scripts
 * once Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterDataManager : MonoBehaviour
{
    /// <summary>
    /// Raised at the end of AddNewCharacter, only after coins, ownership and achievements are
    /// saved.
    /// </summary>
    public delegate void OnBuyCharEvent();
    public static OnBuyCharEvent OnBuyChar;

    /// <summary>
    /// Serializable, so each shop entry can be set in the Inspector, pairing a data asset with its
    /// buy button.
    /// </summary>
    [System.Serializable]
    public class Character
    {
        public CharacterData characterData;
        public Button buyButton;
        public TMP_Text buttonText;
    }

    [Header("Character Shop")]
    public List<Character> character = new List<Character>();
  
    /// <summary>
    /// Set by either ShowConfirmation method; AddNewCharacter matches it against the entries by
    /// reference.
    /// </summary>
    private Character curCharSelected;

    [Header("Character Data Tracker")]
    public List<CharacterData> ownedCharactersList = new List<CharacterData>();
    public List<CharacterData> activeCharList = new List<CharacterData>();
    /// <summary>
    /// Checked only in AddNewCharacter; InitializedCharacters loads and spawns every character with
    /// an "_Active" key, whatever their number.
    /// </summary>
    public int maxActiveChars = 3;
    public Transform roomSpawnPoint;

    [Header("Confirmation Panel")]
    public Canvas charShopConfirmation;
    public Image charPreview;
    public Button confirmBuy;
    public TMP_Text charPriceText;
    public TMP_Text confirmationText;

    public int randomCharPrice;
    public Sprite randomCharPreview;
    public Button randomBuyButton;
    public bool curCharIsRandom;

    [HideInInspector] public GameObject newCharPreview;

    /// <summary>
    /// Stays null until Start runs, so reads from other scripts before then find no manager.
    /// </summary>
    public static CharacterDataManager i;
    public CharacterData startingChar;
    // Start is called before the first frame update
    void Start()
    {
        i = this;
        charShopConfirmation.enabled = false;
        InitializedCharacters();
    }

    //Initializing Characters
    public void InitializedCharacters()
    {
        //Checks if there is already a character data owned
        if (character.Count > 0)
        {
            // Only whether a key exists is checked, not its value, so the 0 written in
            // AddNewCharacter is enough to mark a character.
            foreach (Character curChar in character)
            {
                //To check if they are exisiting characters
                if (PlayerPrefs.HasKey(curChar.characterData.name) == true)
                {
                    // The Contains checks keep the lists free of duplicates if entries are already
                    // serialized in them or this method runs again.
                    if (ownedCharactersList.Contains(curChar.characterData) == false)
                    {
                        ownedCharactersList.Add(curChar.characterData);
                    }
                }

                //To check if they are already active
                if (PlayerPrefs.HasKey(curChar.characterData.name + "_Active") == true)
                {
                    if (activeCharList.Contains(curChar.characterData) == false)
                    {
                        activeCharList.Add(curChar.characterData);
                    }
                }

            }
        }

        GameObject[] charactersInScene = GameObject.FindGameObjectsWithTag("Characters");

        //Spawns the characters with random position within region/bounds
        if (activeCharList.Count > 0)
        {
            foreach (CharacterData characterData in activeCharList)
            {
                // The integer overload of the random range excludes its maximum, so the x offset
                // is a whole number from -3 to 2 and the y offset from -8 to 2.
                Instantiate(
                    characterData.characterPrefab,
                    new Vector2(roomSpawnPoint.transform.position.x + Random.RandomRange(-3, 3), roomSpawnPoint.transform.position.y + Random.RandomRange(-8, 3)),
                    Quaternion.identity
                    );
            }
        }
        UpdatePetShopUI();
    }

    public void ShowConfirmation(Button button)
    {
        // The button is enabled first and then set again by the affordability check for the
        // matching entry; a missing "Coins" key reads as 0.
        charShopConfirmation.enabled = true;
        confirmBuy.interactable = true;

        foreach (Character curChar in character)
        {
            // Only the entry owning the clicked button is shown; if none matches, the panel keeps
            // its previous preview, price and selection.
            if (curChar.buyButton == button)
            {
                if (PlayerPrefs.GetInt("Coins") >= curChar.characterData.price)
                {
                    confirmBuy.interactable = true;
                }
                else
                {
                    confirmBuy.interactable = false;
                }
                charPreview.sprite = curChar.characterData.charSprite;
                charPriceText.text = "" + curChar.characterData.price;
                curCharSelected = curChar;
                curCharIsRandom = false;

                // Clears the random flag, so AddNewCharacter charges this entry's own price.
                confirmationText.text = "Buy this one?";
            }
        }
    }

    /// <summary>
    /// Shows randomCharPreview and randomCharPrice rather than the drawn character's sprite and
    /// price, while the draw itself happens now.
    /// </summary>
    public void ShowConfirmationRandom()
    {
        charShopConfirmation.enabled = true;
        confirmBuy.interactable = true;

        if (PlayerPrefs.GetInt("Coins") >= randomCharPrice)
        {
            confirmBuy.interactable = true;
        }
        else
        {
            confirmBuy.interactable = false;
        }
        charPreview.sprite = randomCharPreview;
        charPriceText.text = "" + randomCharPrice;
        curCharSelected = GetRandomChar();

        // Draws again until it gets a character that is not yet owned.
        while (ownedCharactersList.Contains(curCharSelected.characterData)){
            curCharSelected = GetRandomChar();
        }

        confirmationText.text = "Buy a random one?";
    }

    /// <summary>
    /// Setting curCharIsRandom here makes AddNewCharacter charge randomCharPrice instead of the
    /// entry's price.
    /// </summary>
    private Character GetRandomChar()
    {
        Character newChar = character[Random.Range(0, character.Count)];
        curCharIsRandom = true;
        return newChar;
    }

    public void AddNewCharacter()
    {

        foreach (Character curChar in character)
        {
            if (curChar == curCharSelected)
            {
                // Because ownership is added below, calling this again for the same selection
                // charges nothing.
                if (ownedCharactersList.Contains(curChar.characterData) == false)
                {
                    if (curCharIsRandom == true)
                    {
                        // Clamp keeps the stored coins between 0 and 99999; for example, 120 coins
                        // minus a price of 150 stores 0, not -30.
                        PlayerPrefs.SetInt("Coins", Mathf.Clamp((PlayerPrefs.GetInt("Coins", 0) - randomCharPrice), 0, 99999));
                        Debug.Log("RANDOM PRICE");
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Coins", Mathf.Clamp((PlayerPrefs.GetInt("Coins", 0) - curChar.characterData.price), 0, 99999));

                    }

                    ownedCharactersList.Add(curChar.characterData);
                    // The value is never read back; only the key's existence marks ownership on
                    // the next load.
                    PlayerPrefs.SetInt(curChar.characterData.name, 0);

                    // The preview is an enlarged copy with its collider off, a tag other than
                    // "Characters" and its behaviour scripts disabled, so it plays the walking
                    // animation in place and cannot be tapped as a character.
                    newCharPreview = Instantiate(curChar.characterData.characterPrefab, roomSpawnPoint.position, Quaternion.identity);
                    newCharPreview.GetComponent<Collider2D>().enabled = false;
                    newCharPreview.tag = "CharacterPreview";
                    newCharPreview.transform.localScale = new Vector3(3, 3, 3);
                    newCharPreview.GetComponent<Animator>().SetBool("isWalking", true);
                    newCharPreview.GetComponent<CharacterAI>().enabled = false;
                    newCharPreview.GetComponent<CharacterScript>().enabled = false;
                    newCharPreview.GetComponent<CharacterPlayAreaAI>().enabled = false;

                  

                    // A new character joins the room only while activeCharList is under
                    // maxActiveChars; otherwise it is owned but gets no "_Active" key and no
                    // instance.
                    if (activeCharList.Contains(curChar.characterData) == false)
                    {
                        if (activeCharList.Count < maxActiveChars)
                        {
                            activeCharList.Add(curChar.characterData);
                            PlayerPrefs.SetInt(curChar.characterData.name + "_Active", 0);
                            Instantiate(
                            curChar.characterData.characterPrefab,
                            roomSpawnPoint.position,
                            Quaternion.identity
                            );
                        }

                    }

                    charShopConfirmation.enabled = false;
                    UpdatePetShopUI();
                    CoinCounter.i.UpdateCounter();

                    // Progress for each achievement is added only while its isDone flag is still
                    // false.
                    if (AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_squad_up")].isDone == false)
                    {
                        AchievementsManager.i.UpdateProgress("achievement_squad_up", 1);
                    }
                    if (AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_the_more_the_merrier")].isDone == false)
                    {
                        AchievementsManager.i.UpdateProgress("achievement_the_more_the_merrier", 1);
                    }
                    if (OnBuyChar != null)
                        OnBuyChar();
                }
            }
        }
    }

    public void Cancel()
    {
        charShopConfirmation.enabled = false;
    }

    /// <summary>
    /// Unowned entries show "Buy" at full opacity, owned ones "Owned" at 70% alpha and cannot be
    /// pressed.
    /// </summary>
    public void UpdatePetShopUI()
    {
        foreach (Character curChar in character)
        {
            if (ownedCharactersList.Contains(curChar.characterData) == false)
            {
                curChar.buyButton.interactable = true;
                curChar.buyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 1f);
                curChar.buyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Buy";

            }
            else
            {

                curChar.buyButton.interactable = false;
                curChar.buyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = new Color(1f, 1f, 1f, .7f);
                curChar.buyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = "Owned";

            }
        }

        // The random button is disabled once the owned list is as long as the shop list.
        if (ownedCharactersList.Count == character.Count)
        {
            randomBuyButton.interactable = false;
            randomBuyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = new Color(1f, 1f, 1f, .7f);
        }
        else
        {
            randomBuyButton.interactable = true;
            randomBuyButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Only the in-memory lists are emptied; the PlayerPrefs keys stay, so the next
    /// InitializedCharacters call would load them again.
    /// </summary>
    public void ClearCharacterData()
    {
        ownedCharactersList.Clear();
        activeCharList.Clear();
    }


}
