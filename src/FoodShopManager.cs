/*
 * Runs the food shop, where each Food entry pairs a FoodData with its buy button and labels.
 * UpdateFoodShopUI dims and disables entries the PlayerPrefs coin balance can't pay for, or whose
 * stored amount has reached 99. BuyFood adds one unit to the PlayerPrefs count saved under the
 * food's name and deducts the price. It then refreshes the feeding UI, the coin counter and the
 * food inventory before raising OnBuyFood. The shop also refreshes itself on every
 * GameStateManager.OnSwitchMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FoodShopManager : MonoBehaviour
{
    public static FoodShopManager i;
    public List<Food> food = new List<Food>();
    public delegate void OnBuyFoodEvent();
    public static OnBuyFoodEvent OnBuyFood;

    // Start is called before the first frame update
    void Start()
    {
        i = this;
        UpdateFoodShopUI();
        GameStateManager.OnSwitchMenu += UpdateFoodShopUI;
    }

    public void UpdateFoodShopUI()
    {
        foreach (Food f in food)
        {
            // An entry is enabled only when coins cover the price and fewer than 99 are stored;
            // e.g. a price of 20 with 15 coins leaves the button at half alpha and not clickable.
            if (PlayerPrefs.GetInt("Coins") >= f.fooddata.price && f.fooddata.foodAmount < 99)
            {
                f.buyButton.image.color = new Color(1, 1, 1, 1);
                f.priceText.color = new Color(1, 1, 1, 1);
                f.buyButton.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 1);
                f.buyButton.interactable = true;
            }

            else
            {
                f.buyButton.image.color = new Color(1, 1, 1, 0.5f);
                f.priceText.color = new Color(1, 1, 1, 0.7f);
                f.buyButton.GetComponentInChildren<Image>().color = new Color(1, 1, 1, 0.7f);
                f.buyButton.interactable = false;
            }

            f.priceText.text = "" + f.fooddata.price;
            f.inventoryText.text = "x" + PlayerPrefs.GetInt(f.fooddata.name);
        }
    }

    public void BuyFood(Button button)
    {
        foreach (Food f in food)
        {
            // The clicked button selects the entry, and the purchase still requires enough coins
            // even if that button was left interactable.
            if (f.buyButton == button && PlayerPrefs.GetInt("Coins") >= f.fooddata.price)
            {
                //Check if the food is already on the list
                if (FoodDataManager.i.foodList.Contains(f.fooddata) == false)
                {
                    FoodDataManager.i.foodList.Add(f.fooddata);  
                }

                //Save the food inventory 
                if (PlayerPrefs.HasKey(f.fooddata.name))
                {
                    PlayerPrefs.SetInt(f.fooddata.name, PlayerPrefs.GetInt(f.fooddata.name) + 1);
                }

                else
                {
                    PlayerPrefs.SetInt(f.fooddata.name, 1);
                }

                // foodAmount mirrors the saved count so the 99 cap in UpdateFoodShopUI sees the
                // new value.
                f.fooddata.foodAmount = PlayerPrefs.GetInt(f.fooddata.name);

                //Deduct the required amount coins 
                PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) - f.fooddata.price, 0, 99999));
                f.inventoryText.text = "x" + f.fooddata.foodAmount;
                UpdateFoodShopUI();
                FeedingManager.i.UpdateCurFood(); //Update the current food after purchase of food
                CoinCounter.i.UpdateCounter();

                //Refresh the food inventory
                FoodDataManager.i.UpdateFoodInventory();
                FeedingManager.i.UpdateFeedingUI();

                if(OnBuyFood != null)
                {
                    OnBuyFood();
                }
            }
        }
    }

    [System.Serializable]
    public class Food
    {
        public FoodData fooddata;
        public TMP_Text inventoryText;
        public Button buyButton;
        public TMP_Text priceText;
    }
}
