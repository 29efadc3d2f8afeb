/*
 * Drives the settings panel. Music and sound toggles are stored as PlayerPrefs flags, where 1 (the
 * default) means on; the labels mirror them and the values are pushed to SoundManager. Deleting
 * data takes two steps, and each step swaps which buttons are visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class SettingsUIManager : MonoBehaviour
{
    public delegate void OnTitleScreenEvent();
    public static OnTitleScreenEvent OnTitleScreen;

    public static event System.Action OnTitleScreenMenu;

    public TMP_Text musicToggle;
    public TMP_Text sfxToggle;
    public TMP_Text deleteConfirmationText;
    
    [Space(10)]
    public Button deleteData;
    public Button deleteDataYes;
    public Button deleteDataNo;

    private void Start() {
        UpdateUI();
    }

    private void UpdateUI() {
        //Music
        if(PlayerPrefs.GetInt("Music", 1) == 1)
            musicToggle.text = "On";
        else
            musicToggle.text = "Off";

        //SFX
        if(PlayerPrefs.GetInt("SFX", 1) == 1)
            sfxToggle.text = "On";
        else
            sfxToggle.text = "Off";

        SoundManager.i.UpdateSounds();
    }

    public void Toggle(string saveTag) {
        // Flips the flag and treats a missing key as on, so the first toggle turns it off.
        PlayerPrefs.SetInt(saveTag, PlayerPrefs.GetInt(saveTag, 1) == 1 ? 0 : 1);
        UpdateUI();
    }

    public void DeleteDataStart() {
        deleteDataYes.gameObject.SetActive(true);
        deleteDataNo.gameObject.SetActive(true);
        deleteConfirmationText.gameObject.SetActive(true);
        deleteData.gameObject.SetActive(false);
    }

    public void DeleteDataConfirm() {
        // A confirmed deletion closes the settings and coins UI and clears characters and saved
        // data through GameStateManager. It then returns to the title screen and notifies
        // OnTitleScreenMenu listeners.
        GameStateManager.i.settingsMenu.enabled = false;
        GameStateManager.i.coinsUI.enabled = false;
        GameStateManager.i.RemoveCharacters();
        GameStateManager.i.DeleteData();
        GameStateManager.i.titleScreen.SetActive(true);

        if(OnTitleScreenMenu != null){
            OnTitleScreenMenu();
        } 
    }

    public void DeleteDataCancel() {
        // Restores the single delete button, undoing DeleteDataStart.
        deleteData.gameObject.SetActive(true);
        deleteDataYes.gameObject.SetActive(false);
        deleteDataNo.gameObject.SetActive(false);
        deleteConfirmationText.gameObject.SetActive(false);
    }
}
