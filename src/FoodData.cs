/*
 * Asset holding a food prefab, its owned count and its price.
 */
using UnityEngine;

public class FoodData : ScriptableObject
{
    public GameObject food;
    public int foodAmount;
    public int price;
}
