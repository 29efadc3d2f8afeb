/*
 * Lets the player pick a starter character on first run. Its canvas starts hidden, enabling it
 * hides the title screen, and choosing a character grants it and moves on to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartingScreenScript : MonoBehaviour
{
    public static StartingScreenScript i;
    // Start is called before the first frame update
    void Start()
    {
        i = this;
        GetComponent<Canvas>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable() {
        if(GameStateManager.i.titleScreen.activeSelf)
            GameStateManager.i.titleScreen.SetActive(false);
    }

    public void ChooseStartingCharacter(CharacterData charData) {
        //Update achievements
        if (!AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_good_decision")].isDone) {
            AchievementsManager.i.UpdateProgress("achievement_good_decision", 1);
        }

        // Marks the character as owned and active. The title screen only checks that
        // StartingCharacter exists, so its value of 0 just records that a pick was made.
        PlayerPrefs.SetInt(charData.name, 0);
        PlayerPrefs.SetInt(charData.name + "_Active", 0);
        PlayerPrefs.SetInt("StartingCharacter", 0);
        CharacterDataManager.i.ownedCharactersList.Add(charData);
        CharacterDataManager.i.activeCharList.Add(charData);
        CharacterDataManager.i.InitializedCharacters();
        GameStateManager.i.gameUI.SetActive(true);
        GameStateManager.i.StartMainMenu();
    }
}
