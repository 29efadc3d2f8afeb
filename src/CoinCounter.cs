using UnityEngine;
using TMPro;

/// <summary>
/// Shows the saved coin balance; every script that changes "Coins" calls UpdateCounter.
/// </summary>
public class CoinCounter : MonoBehaviour
{
    public static CoinCounter i;
    public TMP_Text coinText;

    void Start()
    {
        i = this;
        UpdateCounter();
    }

    public void UpdateCounter()
    {
        coinText.text = "" + PlayerPrefs.GetInt("Coins");
    }
}
