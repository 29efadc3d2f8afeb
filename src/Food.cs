/*
 * Tags a food prefab with a category and a mood boost. Start turns the enum into a matching text
 * name in chosenFoodtype, which is hidden from the inspector.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    public enum FoodType { Meat, Seafood, Pastry, Vegetable, Fruit }
    public FoodType foodtype;
    [HideInInspector]
    public string chosenFoodtype;
    public float charMoodIncrease = 0.1f;
    void Start()
    {
        if(foodtype == FoodType.Meat){chosenFoodtype = "Meat";}
        else if(foodtype == FoodType.Seafood){chosenFoodtype = "Seafood";}
        else if(foodtype == FoodType.Pastry){chosenFoodtype = "Pastry";}
        else if(foodtype == FoodType.Vegetable){chosenFoodtype = "Vegetable";}
        else if(foodtype == FoodType.Fruit){chosenFoodtype = "Fruit";}
    }
}
