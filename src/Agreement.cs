using UnityEngine;

/// <summary>
/// Terms panel, shown until the player accepts; the title screen ignores taps until then.
/// </summary>
public class Agreement : MonoBehaviour
{
    public static Agreement i;

    void Start()
    {
        i = this;
        Initialized();
    }

    public void Initialized()
    {
        gameObject.SetActive(!PlayerPrefs.HasKey("DoneWithAgreement"));
    }

    public void Accept()
    {
        PlayerPrefs.SetInt("DoneWithAgreement", 0);
        gameObject.SetActive(false);
    }
}
