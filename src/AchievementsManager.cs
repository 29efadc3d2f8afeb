using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievements: each one's progress is saved under its key and it is done once the progress
/// reaches its goal.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
    public static AchievementsManager i;

    [System.Serializable]
    public class Achievement
    {
        public string key;
        public int goal = 1;
        public int progress;
        public bool isDone;
    }

    public List<Achievement> achievementList = new List<Achievement>();

    void Start()
    {
        i = this;
        foreach (Achievement achievement in achievementList)
        {
            achievement.progress = PlayerPrefs.GetInt(achievement.key);
            achievement.isDone = achievement.progress >= achievement.goal;
        }
    }

    // Returns -1 for an unknown key.
    public int findAchievementIndex(string key)
    {
        for (int i = 0; i < achievementList.Count; i++)
        {
            if (achievementList[i].key == key)
            {
                return i;
            }
        }
        return -1;
    }

    public void UpdateProgress(string key, int amount)
    {
        Achievement achievement = achievementList[findAchievementIndex(key)];
        achievement.progress = achievement.progress + amount;
        PlayerPrefs.SetInt(key, achievement.progress);

        if (achievement.isDone == false && achievement.progress >= achievement.goal)
        {
            achievement.isDone = true;
            Debug.Log("Achievement unlocked: " + key);
        }
    }

    // Only the entries in memory are reset; DeleteData wipes the saved progress right after.
    public void ClearAchievements()
    {
        foreach (Achievement achievement in achievementList)
        {
            achievement.progress = 0;
            achievement.isDone = false;
        }
    }
}
