/*
 * Keeps the food asset list that FeedingManager shares, syncing each foodAmount from PlayerPrefs
 * under the asset's name. Start loads the counts, prunes empty entries twice and then initializes
 * FeedingManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodDataManager : MonoBehaviour
{
    public static FoodDataManager i;
    public List<FoodData> foodList = new List<FoodData>();

    public string[] foodType;
    
    void Awake(){
        i = this;
    }
    void Start(){
        UpdateFoodInventory();
        UpdateFoodList();
    }
    void UpdateFoodList(){
        if(foodList.Count > 0){
            for(int i = 0; i < foodList.Count; ++i){
                if(foodList[i].foodAmount <= 0){
                    Debug.Log("Food amout " + foodList[i].foodAmount + ". " + foodList[i].name + " is deleted");
                    foodList.Remove(foodList[i]);
                    i = 0;
                }
            }
            // Only reached with entries left, so FeedingManager.Initialize is never called from
            // here when the list is empty.
            if(foodList.Count > 0) DoubleCheckFoodList();
        }
    }
    void DoubleCheckFoodList(){
        if(foodList.Count > 0){
            for(int i = 0; i < foodList.Count; ++i){
                if(foodList[i].foodAmount <= 0){
                    foodList.Remove(foodList[i]);
                    i = 0;
                }
            }
        }
        FeedingManager.i.Initialize();
    }

    public void UpdateFoodInventory(){
        for(int i = 0; i < foodList.Count; i++){
            if(PlayerPrefs.HasKey(foodList[i].name)){
                foodList[i].foodAmount = PlayerPrefs.GetInt(foodList[i].name);
            }
            else{
                // A missing key is created as 0, and foodAmount keeps its current value.
                PlayerPrefs.SetInt(foodList[i].name, 0);
            }
        }
    }
    public void ClearFoodInventory(){
        for(int i = 0; i < foodList.Count; i++){
            foodList[i].foodAmount = 0;
        }
        // Zeroes each asset's count before emptying the list; FeedingManager holds the same list,
        // so its list empties too.
        foodList.Clear();
    }
}
