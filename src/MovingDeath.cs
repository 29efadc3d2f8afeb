/*
 * Moves a pursuing hazard along y after the squad leader. Each enable resets its position and
 * speed and starts a spawnDelay-second wait before it moves. FixedUpdate raises its speed by one
 * for every scoreIntervalforNextSpeed points, up to maxMoveSpeed. It switches to catchUpSpeed when
 * it is more than maxDistanceFromPlayer from the leader and halts when there is no leader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingDeath : MonoBehaviour
{
    public static MovingDeath i;

    Vector2 initialPos;
    bool moveNow;

    public int damagePoints;
    public int spawnDelay;
    public int startingMoveSpeed = 3;
    public int maxMoveSpeed = 8;
    public int scoreIntervalforNextSpeed = 500;

    //Needed internal data for moving death
    int curMoveSpeed;
    [DisplayWithoutEdit]
    public int scoreNeededToActiveNextSpeed;
    public int catchUpSpeed;
    public float maxDistanceFromPlayer = 50;

    //Other useful variables
    Rigidbody2D rb2D;
    float distanceFromPlayer;

    void Awake()
    {
        i = this;
        rb2D = GetComponent<Rigidbody2D>();
        // The start position is captured once in Awake, so every OnEnable returns to the scene
        // position rather than the last one.
        initialPos = gameObject.transform.position;
    }

    private void OnEnable()
    {
        moveNow = false;
        rb2D.velocity = new Vector2(0, 0);
        transform.position = initialPos;
        StartCoroutine(StartMoving());
        // The speed and threshold reset on every enable, so a new run starts slow even after a
        // fast one.
        curMoveSpeed = startingMoveSpeed;
        scoreNeededToActiveNextSpeed = scoreIntervalforNextSpeed;
    }


    void FixedUpdate()
    {
        // With the defaults, speed starts at 3 with a threshold of 500. Once the score passes 500,
        // speed becomes 4 and the threshold 1000, and this repeats until speed reaches 8, at most
        // one step per physics tick.
        if (ScoreManager.i.score > scoreNeededToActiveNextSpeed && curMoveSpeed < maxMoveSpeed)
        {
            scoreNeededToActiveNextSpeed += scoreIntervalforNextSpeed;
            curMoveSpeed++;
        }

        if (PlayAreaManager.i.curSquadLeader != null)
        {
            distanceFromPlayer = Vector2.Distance(PlayAreaManager.i.curSquadLeader.transform.position, gameObject.transform.position);

            if(moveNow == true && distanceFromPlayer > maxDistanceFromPlayer)
            {
                // Only y is set here; x keeps whatever velocity the body already has.
                rb2D.velocity = new Vector2(rb2D.velocity.x, catchUpSpeed);
            }

            else if (moveNow == true && distanceFromPlayer <= maxDistanceFromPlayer)
            {
                rb2D.velocity = new Vector2(rb2D.velocity.x, curMoveSpeed);
            }
        }

        else if(PlayAreaManager.i.curSquadLeader == null)
        {
            // Without a leader both axes are zeroed, and motion resumes at the current speed once
            // a leader exists again.
            rb2D.velocity = new Vector2(0.0f, 0.0f);
        }
    }

    IEnumerator StartMoving()
    {
        yield return new WaitForSeconds(spawnDelay);
        moveNow = true;
        Debug.Log("Death is moving now");
    }
}
