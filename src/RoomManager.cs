/*
 * Holds an inspector-filled array that pairs each decoration type name with its object and edit
 * button; the skin amount is the array length.
 */
using UnityEngine;

[System.Serializable]
public class DecorationTypeList
{
    public string decorationType;
    public GameObject decoration;
    public GameObject editButton;
}
public class RoomManager : MonoBehaviour
{
    public DecorationTypeList[] decoration;
    
    public int GetDecorationSkinAmount() {
        return decoration.Length;
    }
}
