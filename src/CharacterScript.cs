using UnityEngine;

/// <summary>
/// A pet's own state: name, mood, level and hit points. Everything saved is kept under
/// PlayerPrefs keys built from the CharacterData asset name.
/// </summary>
public class CharacterScript : MonoBehaviour
{
    public CharacterData characterData;
    public Sprite headIcon;
    public ParticleSystem smokeParticleEffect;

    public string petName;
    public int hitPoints = 3;
    public int curHitPoints;
    public float curMoodPoints = 0.5f;
    public float moodLostPerDeath = 0.1f;
    public int curCharLevel = 1;
    public int curExp;
    public int expNeededForNextLevel = 10;

    // Loaded in Awake, so a change made right after Instantiate (the respawn's mood bonus) stays.
    void Awake()
    {
        string dataName = characterData.name;
        petName = PlayerPrefs.GetString(dataName + "_GivenName", dataName);

        // The first mood is the prefab's, saved the first time this pet is seen.
        if (!PlayerPrefs.HasKey(dataName + "_StatusPoints"))
        {
            PlayerPrefs.SetFloat(dataName + "_StatusPoints", curMoodPoints);
        }
        curMoodPoints = PlayerPrefs.GetFloat(dataName + "_StatusPoints");

        // The exp saved by PlayAreaManager.ApplyGainedExp gives a level every expNeededForNextLevel.
        int totalExp = PlayerPrefs.GetInt(dataName + "_charExp");
        curCharLevel = 1 + totalExp / expNeededForNextLevel;
        curExp = totalExp % expNeededForNextLevel;

        curHitPoints = hitPoints;
    }

    public void reduceStatusPoints()
    {
        curMoodPoints = curMoodPoints - moodLostPerDeath;
        if (curMoodPoints < 0)
        {
            curMoodPoints = 0;
        }
        PlayerPrefs.SetFloat(characterData.name + "_StatusPoints", curMoodPoints);
    }
}
