using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The pet's control in the climb: a tap jumps toward it, a tap in the air spins until landing,
/// nearing the top of the tower spawns the next floor, and hazards and the moving death cost hit
/// points. The same prefab serves the room, where this switches itself off.
/// </summary>
public class CharacterPlayAreaAI : MonoBehaviour
{
    public delegate void OnCharJumpEvent();
    public static OnCharJumpEvent OnCharJump;

    public delegate void OnCharDamagedEvent();
    public static OnCharDamagedEvent OnCharDamaged;

    public GameObject head;
    public GameObject body;
    public GameObject tail;

    public float gravityScale = 3;
    public float jumpForce = 20;
    public float jumpTime = 1; //Seconds the jump takes to reach the tapped x
    public float newFloorDistance = 16; //A new floor spawns once the pet is this close to the top
    public float invincibilityTime = 1.5f;
    public float respawnInvincibilityTime = 3;
    public float shakeDuration = 0.3f;

    public bool canBeDamaged = true;
    public bool isSpinning;

    private Rigidbody2D rb2D;
    private CharacterScript charScript;

    void Start()
    {
        if (GameStateManager.i.gameState != GameStateManager.GameState.playMode)
        {
            enabled = false;
            return;
        }
        charScript = GetComponent<CharacterScript>();
        rb2D = GetComponent<Rigidbody2D>();
        GetComponent<CharacterAI>().enabled = false;
        rb2D.gravityScale = gravityScale;
    }

    void Update()
    {
        // Standing on a platform: the landing ends the spin and the sideways move.
        if (rb2D.velocity.y == 0)
        {
            isSpinning = false;
            rb2D.velocity = new Vector2(0, 0);
        }

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            if (rb2D.velocity.y == 0)
            {
                float targetX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                rb2D.velocity = new Vector2((targetX - transform.position.x) / jumpTime, jumpForce);
                if (OnCharJump != null)
                {
                    OnCharJump();
                }
            }
            else
            {
                isSpinning = true;
            }
        }

        if (PlayAreaManager.i.totalLevelHeight - transform.position.y < newFloorDistance)
        {
            PlayAreaManager.i.SpawnNewFloor();
            PlayAreaManager.i.currentFloorLevel++;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        int damage = 0;
        if (other.GetComponent<Hazards>() != null)
        {
            damage = other.GetComponent<Hazards>().damagePoints;
        }
        if (other.GetComponent<MovingDeath>() != null)
        {
            damage = other.GetComponent<MovingDeath>().damagePoints;
        }

        if (damage > 0 && canBeDamaged)
        {
            charScript.curHitPoints = charScript.curHitPoints - damage;
            Damaged();
        }
    }

    // Staying in a hazard or the moving death hurts again once the invincibility is over.
    private void OnTriggerStay2D(Collider2D other)
    {
        OnTriggerEnter2D(other);
    }

    public void Damaged()
    {
        if (OnCharDamaged != null)
        {
            OnCharDamaged();
        }
        CameraScript.i.shakeDuration = shakeDuration;
        StartCoroutine(Invincibility(invincibilityTime));
    }

    public IEnumerator Invincibility(float time)
    {
        canBeDamaged = false;
        Tint(new Color(1f, 0.5f, 0.5f, 1f));
        yield return new WaitForSeconds(time);
        Tint(new Color(1f, 1f, 1f, 1f));
        canBeDamaged = true;
    }

    private void Tint(Color color)
    {
        head.GetComponent<Anima2D.SpriteMeshInstance>().color = color;
        body.GetComponent<Anima2D.SpriteMeshInstance>().color = color;
        tail.GetComponent<Anima2D.SpriteMeshInstance>().color = color;
    }
}
