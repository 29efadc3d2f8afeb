using UnityEngine;

/// <summary>
/// A coin in the climb: the pet touching it adds coinValue to the saved coins.
/// </summary>
public class CoinScript : MonoBehaviour
{
    public delegate void OnCoinCollectEvent();
    public static OnCoinCollectEvent OnCoinCollect;

    public int coinValue = 5;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Characters")
        {
            // Turned off at once, so the coin counts only once before it is destroyed.
            GetComponent<Collider2D>().enabled = false;
            PlayerPrefs.SetInt("Coins", Mathf.Clamp(PlayerPrefs.GetInt("Coins", 0) + coinValue, 0, 99999));
            CoinCounter.i.UpdateCounter();

            if (OnCoinCollect != null)
            {
                OnCoinCollect();
            }
            Destroy(gameObject);
        }
    }
}
