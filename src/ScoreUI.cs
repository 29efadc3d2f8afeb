/*
 * Shows either the live score or the best score from ScoreManager, refreshed every frame and
 * rounded to a whole number by the #0 format.
 */
using UnityEngine;
using TMPro;

public class ScoreUI : MonoBehaviour
{
    public bool showHighscore = false;
    // Update is called once per frame
    void Update()
    {
        if(ScoreManager.i != null)
        {
            if(!showHighscore)
                GetComponent<TextMeshProUGUI>().text = ScoreManager.i.score.ToString("#0");
            else
                GetComponent<TextMeshProUGUI>().text = ScoreManager.i.highScore.ToString("#0");
        }
    }
}
