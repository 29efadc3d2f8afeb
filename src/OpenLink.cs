/*
 * Opens the URL in Link through Application.OpenURL whenever the attached Button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]

public class OpenLink : MonoBehaviour
{
    public string Link;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OpenUrlLink);
    }

    public void OpenUrlLink()
    {
        Application.OpenURL(Link);
    }
}
