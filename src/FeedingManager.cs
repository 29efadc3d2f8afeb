/*
 * Lets the player drop food into the world by click or tap while feeding mode is on, and keeps the
 * feeding panel in step with the food list. Initialize must run before Update can use curFoodList,
 * and FoodDataManager calls it once that list has been pruned. Food counts live in PlayerPrefs
 * under each food's name. PreDropFood lowers that count, and UpdateFeedingUI pulls it back into
 * FoodData.foodAmount. Update then drops empty foods from the list and shows the no-food panel
 * once the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class FeedingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the active instance as FeedingManager.i.
    /// </summary>
    public static FeedingManager i;
    
    public Camera mainCamera;
    public FoodData curFood;

    public TMP_Text instructions;
    public TMP_Text noFoodText;
    public TMP_Text foodName;
    public TMP_Text inventoryAmount;
    public TMP_Text foodAmount;
    public Image foodPreview;
    public Button scrollNext;
    public Button scrollBack;
    public Button buyMoreFood;

    /// <summary>
    /// After Initialize this is the same List object as FoodDataManager.i.foodList, so a Remove
    /// here also shrinks the manager's list.
    /// </summary>
    private List<FoodData> curFoodList;

    /// <summary>
    /// Gates all input handling and list pruning in Update.
    /// </summary>
    public bool currentlyfeeding = false;

    public ParticleSystem dropFoodEffects;
    public ParticleSystem eatingEffects;

    public delegate void OnFoodDropEvent();
    /// <summary>
    /// Static event raised once per dropped food, after the achievement updates.
    /// </summary>
    public static OnFoodDropEvent OnFoodDrop;

    void Awake(){
        i = this;
    }
    public void Initialize(){
        buyMoreFood.gameObject.SetActive(false);
        curFoodList = FoodDataManager.i.foodList;
        UpdateCurFood();
        UpdateFeedingUI();
    }
    public void UpdateCurFood(){
        // Picks the first entry only if it is in stock; otherwise curFood keeps its old value, and
        // UpdateFeedingUI falls back to the first entry.
        if(FoodDataManager.i.foodList.Count > 0 && FoodDataManager.i.foodList[0].foodAmount > 0){
            curFood = curFoodList[0];
            Debug.Log("U HAVE FOOD MAN, CONGRATZ");
            GameStateManager.i.debugger.text = "U HAVE FOOD MAN, CONGRATZ";
        }
    }

    void Update(){
        // Shows a 1-based position: curFood at index 2 of 5 reads "3/5", and a curFood missing
        // from the list reads "0/5".
        if(curFoodList.Count > 0) inventoryAmount.text = Mathf.Clamp(findFoodIndex(curFood)+1, 0, curFoodList.Count) + "/" + curFoodList.Count;
        if(currentlyfeeding && curFoodList.Count > 0 && curFood.foodAmount > 0){
            // On mobile a tap anywhere off the UI counts, while other platforms also need the
            // click to hit an object named "Floor"; an open food shop blocks drops on both.
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
                if(Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) || Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began && !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)){
                    if(!GameStateManager.i.foodShop.enabled) PreDropFood();
                }
            }
            else{
                if(Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && TouchManager.i.touchedObject != null && TouchManager.i.touchedObject.name == "Floor"){
                    if(!GameStateManager.i.foodShop.enabled) PreDropFood();
                }
            }           
        }
        // When the selected food runs out it is removed, so findFoodIndex gives -1 and Navigate(1)
        // computes -1+1 = 0, selecting the new first entry.
        if(currentlyfeeding && curFoodList.Count > 0 && curFood.foodAmount <= 0){
            curFoodList.Remove(curFood);
            if(curFoodList.Count > 0) Navigate(1);
            UpdateFeedingUI();
        }
        // Runs every frame while feeding with an empty list, keeping the no-food panel shown.
        if(currentlyfeeding && curFoodList.Count <= 0){
            NoMoreFood();
        }
    }

    void PreDropFood(){
        // The stored count drops first, so UpdateFeedingUI copies the new value into foodAmount
        // before the next Update checks it.
        PlayerPrefs.SetInt(curFood.name, PlayerPrefs.GetInt(curFood.name) - 1);
        UpdateFeedingUI();
        FoodShopManager.i.UpdateFoodShopUI();
        DropFood(Input.mousePosition);
    }

    public void Navigate(int step){
        // A curFood missing from the list counts as index -1, so a step of 1 lands on index 0.
        int newFoodIndex = Mathf.Clamp(findFoodIndex(curFood) + step, 0, curFoodList.Count);
        curFood = curFoodList[newFoodIndex];
        foodPreview.sprite = curFoodList[newFoodIndex].food.GetComponent<SpriteRenderer>().sprite;
        foodName.text = curFoodList[newFoodIndex].name;
        UpdateFeedingUI();
    }

    /// <summary>
    /// Linear search by reference; returns -1 when the target, including null, is not in the list.
    /// </summary>
    public int findFoodIndex(FoodData target){
        for(int i = 0; i < curFoodList.Count; i++){
            if(curFoodList[i] == target){
                return i;
            }
        }
        return -1;
    }
    public void UpdateFeedingUI(){
        // Refreshes every foodAmount from PlayerPrefs before anything is displayed.
        FoodDataManager.i.UpdateFoodInventory();

        if(curFoodList.Count > 0){
            noFoodText.enabled = false;
            buyMoreFood.gameObject.SetActive(false);

            foodName.enabled = true;
            inventoryAmount.enabled = true;
            instructions.enabled = true;
            foodPreview.enabled = true;
            foodAmount.enabled = true;

            // A curFood that is not in the list falls back to the first entry.
            curFood = curFoodList[Mathf.Clamp(findFoodIndex(curFood), 0, curFoodList.Count - 1)];
    
            // The line above guarantees curFood is in the list here, so this index is never -1.
            foodName.text = curFoodList[findFoodIndex(curFood)].name;
            foodPreview.sprite = curFoodList[findFoodIndex(curFood)].food.GetComponent<SpriteRenderer>().sprite;

            // Display amount
            foodAmount.text = "x" + PlayerPrefs.GetInt(curFood.name);
            inventoryAmount.text = Mathf.Clamp(findFoodIndex(curFood)+1, 0, curFoodList.Count) + "/" + curFoodList.Count;
        }

        // Next is disabled on the last entry: with 5 foods, index 4 gives 4 >= 4. Half alpha marks
        // a disabled button.
        if(findFoodIndex(curFood) >= curFoodList.Count - 1 || curFoodList.Count <= 0){
            scrollNext.interactable = false;
            scrollNext.image.color = new Color(1, 1, 1, 0.5f);
        }
        else{
            scrollNext.interactable = true;
            scrollNext.image.color = new Color(1, 1, 1, 1);
        }

        // Back is disabled on the first entry, and also when curFood is not in the list (-1).
        if(findFoodIndex(curFood) <= 0){
            scrollBack.interactable = false;
            scrollBack.image.color = new Color(1, 1, 1, 0.5f);
        }
        else{
            scrollBack.interactable = true;
            scrollBack.image.color = new Color(1, 1, 1, 1);
        }
    }

    public void DropFood(Vector3 screenPoint){
        // ScreenToWorldPoint needs a depth, so the point is placed 10 units in front of the
        // camera.
        screenPoint.z = 10f; //Distance from camera, doesn't go pass the camera
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPoint);
        // Spawns the prefab held by the current FoodData; the count itself was already lowered in
        // PreDropFood.
        Instantiate(curFood.food, worldPos, Quaternion.identity);

        dropFoodEffects.gameObject.SetActive(true);
        dropFoodEffects.transform.position = worldPos;
        dropFoodEffects.Play();

        // Achievements
        if (AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_feeding_frenzy")].isDone == false)
        {
            AchievementsManager.i.UpdateProgress("achievement_feeding_frenzy", 1);
        }
        if (AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_feeding_time")].isDone == false)
        {
            AchievementsManager.i.UpdateProgress("achievement_feeding_time", 1);
        }

        // Events
        if(OnFoodDrop != null){
            OnFoodDrop();
        }
    }

    /// <summary>
    /// Swaps the feeding controls for the no-food text and the buy button.
    /// </summary>
    public void NoMoreFood(){
        foodPreview.enabled = false;
        foodAmount.enabled = false;
        foodName.enabled = false;
        instructions.enabled = false;
        noFoodText.enabled = true;
        buyMoreFood.gameObject.SetActive(true);
        inventoryAmount.enabled = false;
    }
}
