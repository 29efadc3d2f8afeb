/*
 * Tracks the run score as the highest altitude the current character has reached above
 * startingAltitudeOffset and grants height achievements from it. On each character death it
 * compares the rounded score with the stored best. When the best is beaten, it saves the new value
 * to PlayerPrefs and the leaderboard and notifies OnNewHighscore listeners. The score resets
 * whenever the component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ScoreManager : MonoBehaviour
{
    public delegate void OnNewHighscoreEvent();
    public static OnNewHighscoreEvent OnNewHighscore;

    public static ScoreManager i;
    public float startingAltitudeOffset = 0; //Score display 0 when it begins at altitude 0.
    [DisplayWithoutEdit]
    public float curPlayerAltitude = 0; //Current player's y position
    [DisplayWithoutEdit]
    public float playerAltitude = 0; //Player's y position
    [DisplayWithoutEdit]
    public float score = 0; //The score that will be carried on.
    [DisplayWithoutEdit]
    public int highScore; //Best score kept across runs.

    private void Start()
    {
        // Set in Start rather than Awake, so it stays unset while other scripts run their Awake.
        i = this;
        if(PlayerPrefs.HasKey("HighScore"))
        {
            highScore = PlayerPrefs.GetInt("HighScore");
        }
        else
        {
            // Writes the current value so the key exists from then on.
            PlayerPrefs.SetInt("HighScore", highScore);
        }

        PlayAreaManager.OnCharDeath += UpdateHighScore;
    }

    private void OnEnable() {
        score = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if(PlayAreaManager.i.curSquadLeader != null)
        {
            curPlayerAltitude = PlayAreaManager.i.curSquadLeader.transform.position.y;
            playerAltitude = curPlayerAltitude - startingAltitudeOffset;
            // The score only moves upward: with an offset of 5, a y of 105 gives 100, and falling
            // back later leaves it at 100.
            if(playerAltitude > score)
            {
                score = playerAltitude;
            }

            //Check for Achievements
            if (score >= 1000 && !AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_reach_for_the_sky")].isDone) {
                AchievementsManager.i.UpdateProgress("achievement_reach_for_the_sky", 1000);
            }

            if (score >= 2000 && !AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_reach_for_the_heavens")].isDone) {
                AchievementsManager.i.UpdateProgress("achievement_reach_for_the_heavens", 2000);
            }
        }
    }

    private void UpdateHighScore() {
        // Compared after rounding because the stored best is an int.
        if(Mathf.RoundToInt(score) > highScore)
        {
            highScore = Mathf.RoundToInt(score);
            PlayerPrefs.SetInt("HighScore", highScore);
            AchievementsForGooglePlay.Instance.UpdateLeaderBoard("leaderboard_tower_high_score", highScore);
            Debug.Log("New Highscore!");

            if (OnNewHighscore != null) {
                OnNewHighscore();
            }
        }
    }
}
