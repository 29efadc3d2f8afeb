/*
 * Runs one play session. Enabling it resets the run, spawns the selected character and the initial
 * floor, and builds weighted roll ranges for the floor pool. SpawnNewFloor then stacks randomly
 * picked floors upward from totalLevelHeight and trims the oldest ones. Update polls the
 * character's hit points and, on death, banks experience from the score, records where it died,
 * destroys it, starts game over and raises OnCharDeath. Respawn later recreates the character at
 * that spot with timed invincibility.
 */
using System.Collections.Generic;
using MEC;
using TMPro;
using UnityEngine;

public class PlayAreaManager : MonoBehaviour
{
    public delegate void OnCharDeathEvent();
    /// <summary>
    /// Raised at the end of the death sequence in Update, after the character has been destroyed;
    /// ScoreManager and SoundManager subscribe to it.
    /// </summary>
    public static OnCharDeathEvent OnCharDeath;
    
    public TMP_Text instructions;
    public static PlayAreaManager i;
    public Transform spawnPoint;
    public Transform respawnPoint;
    public GameObject curSquadLeader;
    [DisplayWithoutEdit]
    public int currentFloorLevel = 1;
    public GameObject initialFloor;
    public float totalLevelHeight;
    [DisplayWithoutEdit]
    public GameObject lastSpawnedFloor;
    [DisplayWithoutEdit]
    public int totalFloorRNG = 0;
    private int chosenFloorRNG;
    private bool randomFloorPoolInitialized = false;
    private GameObject chosenFloorToSpawn;
    public int expGain;

    /// <summary>
    /// When liveFloors holds more than this after a spawn, the oldest floor is destroyed, which
    /// brings the list back to this size.
    /// </summary>
    public int maxLiveFloors = 8;
    public List<Floor> floors = new List<Floor>();
    public List<GameObject> liveFloors = new List<GameObject>();

    /// <summary>
    /// A pool entry: spawnChance is its weight, and min/maxRNGRange are the inclusive slice of
    /// 1..totalFloorRNG that OnEnable fills in.
    /// </summary>
    [System.Serializable]
    public class Floor
    {
        public GameObject floorObject;
        [Range(1, 100)]
        public int spawnChance = 1;
        [DisplayWithoutEdit]
        public int minRNGRange;
        [DisplayWithoutEdit]
        public int maxRNGRange;
    }

    private void Awake() {
        i = this;
    }

    // Update is called once per frame
    private void Update()
    {
        // Death is detected by polling hit points. The character is destroyed at the end of this
        // frame, and after that the null check keeps this block from running again.
        if (curSquadLeader != null && curSquadLeader.GetComponent<CharacterScript>().curHitPoints <= 0) {
            ParticleEffectsManager.i.projectileHitEffects.gameObject.SetActive(true);
            ParticleEffectsManager.i.projectileHitEffects.transform.position = curSquadLeader.transform.position;
            ParticleEffectsManager.i.projectileHitEffects.Play();
            Debug.Log("GAME OVER");
            // Runs before RemoveCurrentChar because it reads the character's data name to build
            // the PlayerPrefs key.
            ApplyGainedExp(curSquadLeader.GetComponent<CharacterScript>().characterData.name);
            // Recorded so Respawn can recreate the character where it died.
            respawnPoint.position = curSquadLeader.transform.position;
            ReduceStatusPointsFromActiveChar();
            RemoveCurrentChar();
            GameStateManager.i.GameOver();

            if (!AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_just_a_scratch")].isDone) {
                AchievementsManager.i.UpdateProgress("achievement_just_a_scratch", 1);
            }

            if (OnCharDeath != null) {
                OnCharDeath();
            }
        }

        if (currentFloorLevel > 1 &&  instructions != null) {
            instructions.gameObject.SetActive(false);
        }
    }

    private void OnEnable() {
        //If PLAYER start the first game.
        if (!AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_lets_go")].isDone) {
            AchievementsManager.i.UpdateProgress("achievement_lets_go", 1);
        }

        //Reset current floor
        currentFloorLevel = 1;

        //Reset Spawn Points
        respawnPoint.position = new Vector2(0, 0);
        GameOverUI.i.alreadyUseRevive = false;
        expGain = 0;

        //Spawn Character
        curSquadLeader = Instantiate(CharacterInfoUIManager.i.curCharData.characterPrefab, spawnPoint.position, Quaternion.identity);
        curSquadLeader.transform.parent = gameObject.transform;
            
        //Spawn initial floor.
        lastSpawnedFloor = Instantiate(initialFloor, new Vector3(0, 0, 0), Quaternion.identity);
        lastSpawnedFloor.transform.parent = gameObject.transform;
        lastSpawnedFloor.SetActive(true);
        // A positive customHeight overrides the prefab height in the running total; for the
        // initial floor, 10 is subtracted from it.
        if (initialFloor.GetComponent<FloorScript>().customHeight > 0) {
            totalLevelHeight = initialFloor.GetComponent<FloorScript>().customHeight - 10;
        } else {
            totalLevelHeight = initialFloor.GetComponent<FloorScript>().height;
        }
        liveFloors.Add(lastSpawnedFloor);

        //Initialize randomFloorPool
        if (!randomFloorPoolInitialized) {
            // Built only once per component lifetime, because totalFloorRNG is added to and never
            // reset; a second pass would double it.
            randomFloorPoolInitialized = true;

            //Set up totalRNG
            foreach(Floor floor in floors)
            {
                totalFloorRNG += floor.spawnChance;
            }
            //Set up each of RNG ranges
            for (int i = 0; i < floors.Count; i++)
            {
                //For the first one in the list
                if (i == 0)
                {
                    floors[i].minRNGRange = 1;
                    floors[i].maxRNGRange = floors[i].spawnChance;
                }
                //For all list items afterwards
                else
                {
                    // Ranges are consecutive: chances of 3, 5 and 2 give 1-3, 4-8 and 9-10, and
                    // totalFloorRNG becomes 10.
                    floors[i].minRNGRange = floors[i - 1].maxRNGRange + 1;
                    floors[i].maxRNGRange = floors[i - 1].maxRNGRange + floors[i].spawnChance;
                }
            }
        }
    }

    public void ReduceStatusPointsFromActiveChar() {
        curSquadLeader.GetComponent<CharacterScript>().reduceStatusPoints();
    }

    public void RemoveCurrentChar() {
        Destroy(curSquadLeader);
    }

    public void Respawn() {
        
        //Display Character UI
        GameStateManager.i.Respawn();

        //Create character
        curSquadLeader = Instantiate(CharacterInfoUIManager.i.curCharData.characterPrefab, respawnPoint.position, Quaternion.identity);
        curSquadLeader.GetComponent<CharacterScript>().curMoodPoints += 0.1f;
        curSquadLeader.transform.parent = gameObject.transform;

        //Start invincibility.
        CharacterPlayAreaAI curAI = curSquadLeader.GetComponent<CharacterPlayAreaAI>();
        // Invincibility is shown by tinting the head, body and tail red, while the AI's
        // Invincibility coroutine runs for respawnInvincibilityTime.
        curAI.canBeDamaged = false;
        curAI.head.GetComponent<Anima2D.SpriteMeshInstance>().color = new Color(1f, 0.5f, 0.5f, 1f);
        curAI.body.GetComponent<Anima2D.SpriteMeshInstance>().color = new Color(1f, 0.5f, 0.5f, 1f);
        curAI.tail.GetComponent<Anima2D.SpriteMeshInstance>().color = new Color(1f, 0.5f, 0.5f, 1f);
        curAI.StartCoroutine(curAI.Invincibility(curAI.respawnInvincibilityTime));

        //Protect player from Moving Death
        MovingDeath.i.gameObject.transform.position = new Vector2(0, curSquadLeader.transform.position.y - MovingDeath.i.maxDistanceFromPlayer);
    }

    public void SpawnNewFloor() {
        //Decide which floor to spawn
        //Pick the RNG number
        chosenFloorRNG = Random.Range(1, totalFloorRNG + 1);

        //Match it with floor from the list.
        for (int i = 0; i < floors.Count; i++)
        {
            // Random.Range with int bounds excludes the upper one, so the roll falls in
            // 1..totalFloorRNG. With ranges 1-3, 4-8 and 9-10, a roll of 6 picks the second floor.
            if(chosenFloorRNG >= floors[i].minRNGRange && chosenFloorRNG <= floors[i].maxRNGRange)
            {
                chosenFloorToSpawn = floors[i].floorObject;
            }
        }
            
        //Spawn new floor.
        lastSpawnedFloor = Instantiate(chosenFloorToSpawn, new Vector3(0, totalLevelHeight + (chosenFloorToSpawn.GetComponent<FloorScript>().height), 0), Quaternion.identity);
        lastSpawnedFloor.transform.parent = gameObject.transform;
        lastSpawnedFloor.SetActive(true);
        // The new floor is placed one prefab height above the running total. The total then grows
        // by its customHeight if that is positive, otherwise by its height. With a total of 20 and
        // a height of 10, the floor lands at y 30 and the total becomes 30.
        if (chosenFloorToSpawn.GetComponent<FloorScript>().customHeight > 0) {
            totalLevelHeight += chosenFloorToSpawn.GetComponent<FloorScript>().customHeight;
        } else {
            totalLevelHeight += chosenFloorToSpawn.GetComponent<FloorScript>().height;
        }
        liveFloors.Add(lastSpawnedFloor);

        //Remove unnecessary floors if live amount is greater than max
        if (liveFloors.Count > maxLiveFloors) {
            RemoveOldFloor();
        }
    }

    /// <summary>
    /// Floors are appended in spawn order, so index 0 is the oldest live floor and the lowest one.
    /// </summary>
    public void RemoveOldFloor() {
        Destroy(liveFloors[0].gameObject);
        liveFloors.RemoveAt(0);
    }

    public void ApplyGainedExp(string curCharName) {
        // A missing key reads as 0. The gain is the score divided by 100 and rounded, so a score
        // of 1280 adds 13 experience.
        int curCharExp = PlayerPrefs.GetInt(curCharName + "_charExp");
        PlayerPrefs.SetInt(curCharName + "_charExp", curCharExp + Mathf.RoundToInt(ScoreManager.i.score/100));
    }
}
