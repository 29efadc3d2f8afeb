using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pet behaviour per frame: chase the nearest food if any exists, otherwise wander in random hops
/// between idle pauses, bounced back by the "Bound" triggers.
/// </summary>
public class CharacterAI : MonoBehaviour
{
    public delegate void OnCharEatEvent();
    /// <summary>
    /// Raised after every meal; subscribers run after the mood is saved and the info panel
    /// refreshed.
    /// </summary>
    public static OnCharEatEvent OnCharEat;

    public float moveSpeed;
    public float favFoodMoveSpeed;
    public float wanderSpeed;
    public float maxWanderdistanceX, maxWanderdistanceY;
    public Vector2 minAndMaxIdleTime;
    public GameObject highlight;

    //CHARACTER DATA
    [HideInInspector] public string dataName; //name of objects (of scriptable object templates)
    public enum FoodType { Meat, Seafood, Pastry, Vegetable, Fruit};
    /// <summary>
    /// Holds one of FoodDataManager's food type strings and is compared by string equality with
    /// Food.chosenFoodtype, so spelling must match exactly.
    /// </summary>
    public string favFoodType; //String to string cuz there was problems in converting enums

    public bool curWandering, curEating, curIdling;
    public bool isTired;
    private Vector2 moveTargetPos;
    private Transform curFoodTarget;
    public Canvas textFeedbackCanvas;
    public TMPro.TMP_Text textFeedback;

    private CharacterScript charScript;  //Reference script

    private Animator m_Animator;

    // Start is called before the first frame update
    void Start()
    {
        charScript = gameObject.GetComponent<CharacterScript>();
        curWandering = false;
        textFeedbackCanvas.enabled = false;
        m_Animator = gameObject.GetComponent<Animator>();

        // The saved keys are built from the CharacterData asset name, so renaming that asset loses
        // the pet's saved favourite food and mood.
        dataName = gameObject.GetComponent<CharacterScript>().characterData.name;

        //If this character has not yet been initialized then set its favorite food in which it will 
        //be attracted to. Player can see this in their character's info.
        if (!PlayerPrefs.HasKey(dataName + "_FavFoodType"))
        {
            // Rolled once per data asset and then persisted, so the favourite stays the same
            // across sessions.
            favFoodType = FoodDataManager.i.foodType[Random.Range(0, FoodDataManager.i.foodType.Length)];
            PlayerPrefs.SetString(dataName + "_FavFoodType", favFoodType);
        }
        else
        {
            favFoodType = PlayerPrefs.GetString(dataName + "_FavFoodType");
        }
    }

    // Update is called once per frame
    void Update()
    {
        //Allows character to show they are highlighted whenever they are tapped
        if(TouchManager.i.touchedObject != null && TouchManager.i.touchedObject == this.gameObject && CharacterInfoUIManager.i.GetComponent<Canvas>().enabled == true)
        {
            highlight.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            if (CharacterInfoUIManager.i.GetComponent<Canvas>().enabled == false)
            {
                highlight.GetComponent<SpriteRenderer>().enabled = false;
            }
            else
            {
                highlight.GetComponent<SpriteRenderer>().enabled = false;
            }
        }

        
        //Allows the character to behave differently when there are food present 
        if(GameObject.FindGameObjectWithTag("Food") != null)
        {
            // Retargets every frame, so a nearer food dropped later steals the pet's attention.
            curFoodTarget = FindClosestFood().transform;
        }

        //These codes allows the character to move towards the food.
        if (curFoodTarget != null)
        {
            curEating = true;
            curIdling = false;
            // The canvas being visible acts as a lock, so the "!" reaction restarts only after the
            // 0.2 second timer hides it, not once per frame.
            if (textFeedbackCanvas.enabled == false)
            {
                //This allows the character to show a feedback indicating it likes the food
                if (curFoodTarget.GetComponent<Food>().chosenFoodtype == favFoodType)
                {
                    textFeedback.text = "!!!";
                }
                else
                {
                    textFeedback.text = "!";
                }
                textFeedbackCanvas.enabled = true;
                StartCoroutine(FeedbackTimer(0.2f));
            }

            //These codes here initialize the character to look towards the food it is looking for
            if (curFoodTarget.position.x < transform.position.x)
            {
                // Flipping the x scale mirrors the sprite; any child objects, including the
                // feedback canvas, are mirrored too.
                gameObject.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(1, 1, 1);
            }

            if (curFoodTarget.GetComponent<Food>().chosenFoodtype == favFoodType)
            { 
                transform.position = Vector2.MoveTowards(transform.position, curFoodTarget.position, favFoodMoveSpeed * Time.deltaTime);
                RunningAnim();
            }
            else
            { 
                transform.position = Vector2.MoveTowards(transform.position, curFoodTarget.position, moveSpeed * Time.deltaTime);
                WalkingAnim();
            }
            // Returning here skips the wander block, so curWandering keeps its old value until the
            // idle timer clears it.
            return;
        }

        //These codes allow the character to wander around whenever there are no food present
        if (GameObject.FindGameObjectWithTag("Food") == null)
        {
            if (curWandering == false)
            {
               
                curEating = false;
                curWandering = true;

                // The pause and the walk to the new target run at the same time, so a short idle
                // time can pick a new target before the old one is reached.
                IEnumerator idleTimer = IdleTimer(Random.Range(minAndMaxIdleTime.x, minAndMaxIdleTime.y));
                StartCoroutine(idleTimer);
                //creates a target position where it will move towards
                moveTargetPos = new Vector2(
                    Random.Range(transform.position.x - maxWanderdistanceX, transform.position.x + maxWanderdistanceX),
                    Random.Range(transform.position.y - maxWanderdistanceY, transform.position.y + maxWanderdistanceY)
                );
            }

            //This line allows the characters to move towards their target position (aka wander)
            transform.position = Vector2.MoveTowards(transform.position, moveTargetPos, wanderSpeed * Time.deltaTime);

            //This will enable how the characters will animation when they are idle (and when their target position has been reached).
            if(transform.position.x == moveTargetPos.x && transform.position.y == moveTargetPos.y)
            {
                IdleAnim();
            }
            else
            {
                // curFoodTarget is only non-null here if it refers to a destroyed food, so this
                // normally falls through to walking.
                if (curFoodTarget != null && curFoodTarget.GetComponent<Food>().chosenFoodtype == favFoodType) RunningAnim();
                else WalkingAnim();
            }
            

            //These codes control the orientation of the character when wandering
            if (moveTargetPos.x < transform.position.x)
            {
                gameObject.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                if (moveTargetPos.x > transform.position.x)
                {
                    gameObject.transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }
    }

    private void IdleAnim()
    {
        m_Animator.SetBool("isWalking", false);
        m_Animator.SetBool("isRunning", false);
        gameObject.GetComponent<CharacterScript>().smokeParticleEffect.gameObject.SetActive(false);
    }

    private void WalkingAnim()
    {
        m_Animator.SetBool("isWalking", true);
        m_Animator.SetBool("isRunning", false);
        gameObject.GetComponent<CharacterScript>().smokeParticleEffect.gameObject.SetActive(false);
    }

    //Whenever there are food that the character likes in the area
    private void RunningAnim()
    {
        m_Animator.SetBool("isRunning", true);
        m_Animator.SetBool("isWalking", false);
        gameObject.GetComponent<CharacterScript>().smokeParticleEffect.gameObject.SetActive(true);
    }

    private IEnumerator IdleTimer(float idleTime)
    {
        yield return new WaitForSeconds(idleTime);
        curWandering = false; //changes the wander to false so the characters can roll a new random position to move
    }

    private IEnumerator FeedbackTimer(float feedbackTime)
    {
        yield return new WaitForSeconds(feedbackTime);
        textFeedbackCanvas.enabled = false;
    }

    //Algorithim to find the closest food
    public GameObject FindClosestFood()
    {
        // Uses squared distances to skip square roots; the order of the results is the same. With
        // no food this returns null.
        GameObject[] foodObj = GameObject.FindGameObjectsWithTag("Food");
        GameObject closest = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        for (int i = 0; i < foodObj.Length; i++)
        {
            Vector3 diff = foodObj[i].transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = foodObj[i];
                distance = curDistance;
            }
        }
        return closest;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {

        if(other.tag == "Food")
        {
            //Allows the character to rid of the food in a second because the characters sometimes acts
            //too fast that it can eat multiple times.
            other.GetComponent<Collider2D>().enabled = false;

            Debug.Log(dataName + ": YUM!");
            //Once the food has been eaten, the characters mood points will be increased as long as 
            //their moodpoint is still below the maximum of 1
            if(charScript.curMoodPoints < 1)
            {
                //Checks if the food that the character ate is its favorite food type and it will get bonus mood points if so.
                if(other.GetComponent<Food>().chosenFoodtype == favFoodType)
                {
                    // A favourite food adds a fixed 0.1 bonus, for example 0.5 + 0.2 + 0.1 = 0.8.
                    charScript.curMoodPoints = charScript.curMoodPoints + other.GetComponent<Food>().charMoodIncrease + 0.1f;
                }
                else
                {
                    charScript.curMoodPoints = charScript.curMoodPoints + other.GetComponent<Food>().charMoodIncrease;
                }

            }

            //Removes the food consumed by the character
            Destroy(other.gameObject);

            //Bounder
            if (charScript.curMoodPoints > 1)
            {
                charScript.curMoodPoints = 1;
            }
            PlayerPrefs.SetFloat(dataName + "_StatusPoints", charScript.curMoodPoints);
            // The panel reads the mood from PlayerPrefs, so this must come after the SetFloat
            // above.
            CharacterInfoUIManager.i.UpdateMoodBar(); //updates the bar once the character has eaten


            //Plays the eating visual effect when the character eats
            FeedingManager.i.eatingEffects.gameObject.SetActive(true);
            FeedingManager.i.eatingEffects.transform.position = this.gameObject.transform.position;
            FeedingManager.i.eatingEffects.Play(true);


            if (OnCharEat != null)
            {
                OnCharEat();
            }
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        //These codes tells the character to behave differently when it touches (enters) the large trigger in the play area.
        //This will trap the characters inside the play area.
        if (other.tag == "Bound")
        {
            //Each code here will set the target position once the character enters the large trigger
            if(other.name == "Bound_Top")
            {
                // This is rerolled every frame while inside the trigger, so the pet keeps moving 2
                // units inward on the blocked axis until it leaves.
                moveTargetPos = new Vector2(
                    Random.Range(transform.position.x - maxWanderdistanceX, transform.position.x + maxWanderdistanceX),
                    transform.position.y - 2 //To make it bounce the character downwards
                );
            }
            if (other.name == "Bound_Bottom")
            {
                moveTargetPos = new Vector2(
                    Random.Range(transform.position.x - maxWanderdistanceX, transform.position.x + maxWanderdistanceX),
                    transform.position.y + 2
                );
            }
            if (other.name == "Bound_Left")
            {
                moveTargetPos = new Vector2(
                    transform.position.x + 2,
                    Random.Range(transform.position.y - maxWanderdistanceY, transform.position.y + maxWanderdistanceY)
                );
            }
            if (other.name == "Bound_Right")
            {
                moveTargetPos = new Vector2(
                    transform.position.x - 2,
                    Random.Range(transform.position.y - maxWanderdistanceY, transform.position.y + maxWanderdistanceY)
                );
            }

            //The characters does not move in diagonal tho, that is intended.
            transform.position = Vector2.MoveTowards(transform.position, moveTargetPos, wanderSpeed * Time.deltaTime);
        }
    }
}
