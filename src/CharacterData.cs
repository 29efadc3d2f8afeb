/*
 * Holds a character's prefab, shop sprite and coin price as an asset.
 */
using UnityEngine;

public class CharacterData : ScriptableObject
{
    public GameObject characterPrefab;
    public Sprite charSprite;
    public int price;
}
