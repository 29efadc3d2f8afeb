/*
 * Caps the game at a 30 frames per second target when this object awakes.
 */
using UnityEngine;

public class FPSLimit : MonoBehaviour
{
    void Awake()
    {
        Application.targetFrameRate = 30;
    }
}
