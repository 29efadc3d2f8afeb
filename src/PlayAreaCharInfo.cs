/*
 * Fills the play-area HUD each frame in play mode from the current squad leader's CharacterScript.
 * It shows the name, icon, level, and hit points as current/max with an HP bar scaled by that
 * ratio. It also shows a status word derived from the leader's saved status points.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayAreaCharInfo : MonoBehaviour
{
    public static PlayAreaCharInfo i;
    public TMP_Text charName;
    public Image charIcon;
    public GameObject curActiveCharacter;
    public Image hpBar;
    public TMP_Text hitPoints;
    public TMP_Text status;
    public TMP_Text charlevel;

    private void Start()
    {
        i = this;
    }

    // Update is called once per frame
    public void Update()
    {
        if (GameStateManager.i.gameState == GameStateManager.GameState.playMode)
        {
            if (PlayAreaManager.i.curSquadLeader != null)
            {
                curActiveCharacter = PlayAreaManager.i.curSquadLeader.gameObject;
                CharacterScript curCharScript = curActiveCharacter.GetComponent<CharacterScript>();

                hitPoints.text = curCharScript.curHitPoints + "/" + curCharScript.hitPoints;
                charIcon.sprite = curCharScript.headIcon;

                // The float cast avoids integer division; e.g. 30 of 120 hit points scales the
                // bar's x to 0.25.
                float hpRatio = (float)curCharScript.curHitPoints / curCharScript.hitPoints;
                hpBar.rectTransform.localScale = new Vector3(hpRatio, 1, 1);

                charName.text = curCharScript.petName;
                charlevel.text = "" + curCharScript.curCharLevel;

                float curStatus = Mathf.Round(PlayerPrefs.GetFloat(curCharScript.characterData.name + "_StatusPoints") * 100.0f) / 100.0f; //Get the status points from PlayerPrefs rounded to two decimals

                // The thresholds apply to the rounded value: 0.9 and up is Great, above 0.4 is
                // Good, above 0 is Tired, and 0 or below is Exhausted. For example, 0.404 rounds
                // to 0.4 and reads Tired. A character with no saved value reads 0 and shows
                // Exhausted.
                if (curStatus >= 0.9f)
                {
                    status.text = "Great";
                }

                else if (curStatus < 0.9f && curStatus > 0.4f)
                {
                    status.text = "Good";
                }

                else if (curStatus <= 0.4f && curStatus > 0.0f)
                {
                    status.text = "Tired";
                }

                else if (curStatus <= 0.0f)
                {
                    status.text = "Exhausted";
                }
            }
        }
    }
}
