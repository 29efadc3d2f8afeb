using UnityEngine;

/// <summary>
/// Decoration purchases; SoundManager plays the shop sound on OnPurchaseDeco.
/// </summary>
public class DecorationUIManager : MonoBehaviour
{
    public delegate void OnPurchaseDecoEvent();
    public static OnPurchaseDecoEvent OnPurchaseDeco;
}
