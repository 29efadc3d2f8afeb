/*
 * Drives the revive choices on the game-over screen. Each frame until a revive is used, it shows
 * both revive buttons and the continue text and writes reviveByCoinsAmount onto the coin button.
 * It enables that button only if the PlayerPrefs coin balance covers the cost. ReviveByCoins and
 * ReviveByAds both set alreadyUseRevive, after which Update hides all three elements.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameOverUI : MonoBehaviour
{
    public static GameOverUI i; //Singleton
    public Button reviveByCoinsButton;
    public Button reviveByAdsButton;
    public TMP_Text continueText;
    public Image coinIcon;
    public int reviveByCoinsAmount = 0;
    /// <summary>
    /// Once this is true, Update hides the revive buttons and continue text every frame.
    /// </summary>
    public bool alreadyUseRevive;

    // Start is called before the first frame update
    void Start()
    {
        i = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (alreadyUseRevive == false)
        {
            reviveByCoinsButton.gameObject.SetActive(true);
            reviveByAdsButton.gameObject.SetActive(true);
            continueText.enabled = true;

            reviveByCoinsButton.GetComponentInChildren<TextMeshProUGUI>().text = "" + reviveByCoinsAmount;
             

            // The button is fully opaque and clickable when coins suffice, otherwise
            // half-transparent and disabled; e.g. 10 coins against a cost of 25 disables it.
            if (PlayerPrefs.GetInt("Coins") >= reviveByCoinsAmount)
            {
                reviveByCoinsButton.image.color = new Color(1, 1, 1, 1);
                reviveByCoinsButton.GetComponentInChildren<TextMeshProUGUI>().color = new Color(1, 1, 1, 1);
                coinIcon.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
                reviveByCoinsButton.interactable = true;
            }

            else
            {
                reviveByCoinsButton.image.color = new Color(1, 1, 1, 0.5f);
                reviveByCoinsButton.GetComponentInChildren<TextMeshProUGUI>().color = new Color(1, 1, 1, 0.7f);
                coinIcon.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.7f);
                reviveByCoinsButton.interactable = false;
            }
        }

        else if (alreadyUseRevive == true)
        {
            reviveByCoinsButton.gameObject.SetActive(false);
            reviveByAdsButton.gameObject.SetActive(false);
            continueText.enabled = false;
        }
    }

    public void ReviveByCoins()
    {
        alreadyUseRevive = true;

        //Save the reduced coin amount
        PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) - reviveByCoinsAmount, 0, 99999));
        CoinCounter.i.UpdateCounter();
        
    }

    /// <summary>
    /// Uses up the run's revive after the ad, as ReviveByCoins does after paying.
    /// </summary>
    public void ReviveByAds()
    {
        Advertisement.Show();
        alreadyUseRevive = true;
    }
}
