/*
 * Works out a floor's height and top position from its left wall's sprite. At Start it also fills
 * each spawn point from a weighted random pick. Each content's spawnChance is laid end to end on a
 * 1-based number line. A roll on that line chooses the object, which is then instantiated, flipped
 * or rotated as set, and parented to the floor.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Empty PropertyAttribute used only as a marker on the computed fields below.
/// </summary>
public class DisplayWithoutEdit : PropertyAttribute 
{

}

public class FloorScript : MonoBehaviour
{
    public GameObject leftWall;
    /// <summary>
    /// A value above zero overrides the wall sprite's height.
    /// </summary>
    public float customHeight;
    
    [DisplayWithoutEdit]
    public float yPos;
    [DisplayWithoutEdit]
    public float height;

    [System.Serializable]
    public class SpawnPointContent{
        /// <summary>
        /// One weighted option. minRNGRange and maxRNGRange are filled in Start from the
        /// spawnChance values before it.
        /// </summary>
        public GameObject objectToSpawn;

        [DisplayWithoutEdit]
        public int minRNGRange;
        [DisplayWithoutEdit]
        public int maxRNGRange;

        [Range(1, 100)]
        public int spawnChance = 1;
    }

    [System.Serializable]
    public class SpawnPoint{
        public Transform spawnPointTransform;
        public bool flipSpawnedObjectX;
        public bool flipSpawnedObjectY;
        public float startingAngle;

        public List<SpawnPointContent> spawnPointContent = new List<SpawnPointContent>();

        /// <summary>
        /// Sum of all spawnChance weights, added with += on top of whatever value the field already
        /// holds.
        /// </summary>
        [Header("Spawn Result Info")]
        [DisplayWithoutEdit]
        public int totalContentRNG;

        [DisplayWithoutEdit]
        public int chosenSpawnPointRNG;

        [DisplayWithoutEdit]
        public GameObject chosenSpawnPointContent;
    }

    public List<SpawnPoint> spawnPoints = new List<SpawnPoint>();
    public void Awake(){
        if(customHeight > 0){
            height = customHeight;
            // With a wall at y=2 whose sprite is 4 tall and customHeight 6, yPos = 2 + (6 - 4) = 4
            // and height = 6.
            yPos = leftWall.transform.position.y + (customHeight - leftWall.GetComponent<SpriteRenderer>().size.y);
        }
        else{
            height = leftWall.GetComponent<SpriteRenderer>().size.y;
            yPos = leftWall.transform.position.y;
        }
    }

    void Start()
    {
        if(spawnPoints.Count > 0){
            foreach(SpawnPoint spawnPoint in spawnPoints){
                // Total up the content RNG for each spawn point
                foreach(SpawnPointContent content in spawnPoint.spawnPointContent){
                    spawnPoint.totalContentRNG += content.spawnChance;
                }
                // Set up minimum and maximum RNG range for each content
                for(int i = 0; i < spawnPoint.spawnPointContent.Count; i++){
                    // Weights 3, 5, 2 give ranges [1,3], [4,8], [9,10] and a total of 10.
                    if(i == 0){
                        spawnPoint.spawnPointContent[i].minRNGRange = 1;
                        spawnPoint.spawnPointContent[i].maxRNGRange = spawnPoint.spawnPointContent[i].spawnChance;
                    }
                    else{
                        spawnPoint.spawnPointContent[i].minRNGRange = spawnPoint.spawnPointContent[i-1].maxRNGRange + 1;
                        spawnPoint.spawnPointContent[i].maxRNGRange = spawnPoint.spawnPointContent[i-1].maxRNGRange + spawnPoint.spawnPointContent[i].spawnChance;
                    }
                }
                // Pick a random number to see which content to spawn
                spawnPoint.chosenSpawnPointRNG = Random.Range(1, spawnPoint.totalContentRNG + 1);

                // Set each spawnpoint contents
                for(int i = 0; i < spawnPoint.spawnPointContent.Count; i++){
                    // The ranges never overlap, so at most one content matches the roll.
                    if(
                        spawnPoint.chosenSpawnPointRNG >= spawnPoint.spawnPointContent[i].minRNGRange &&
                        spawnPoint.chosenSpawnPointRNG <= spawnPoint.spawnPointContent[i].maxRNGRange
                    ){
                        spawnPoint.chosenSpawnPointContent = spawnPoint.spawnPointContent[i].objectToSpawn;
                    }
                }

                // Spawn the chosen object
                GameObject spawnedObject = Instantiate(spawnPoint.chosenSpawnPointContent, spawnPoint.spawnPointTransform.position, Quaternion.identity);

                // Rotate the object
                if(spawnPoint.flipSpawnedObjectX && spawnedObject.GetComponent<SpriteRenderer>() != null){
                    spawnedObject.GetComponent<SpriteRenderer>().flipX = true;
                }
                if(spawnPoint.flipSpawnedObjectY && spawnedObject.GetComponent<SpriteRenderer>() != null){
                    spawnedObject.GetComponent<SpriteRenderer>().flipY = true;
                }
                // Only positive angles are applied; zero or negative values leave the rotation as
                // it is.
                if(spawnPoint.startingAngle > 0){
                    spawnedObject.transform.Rotate(0, 0, spawnPoint.startingAngle);
                }

                // Make the object a child of the Floor Object
                spawnedObject.transform.parent = gameObject.transform;
            }
        }
    }
    void Update()
    {
    }
}
