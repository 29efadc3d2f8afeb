using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class EnemyAI : MonoBehaviour
{
    // Stomp enemies to defeat them.
    // If the player touches the side of the enemy, they lose HP.

    public int damagePoints = 1;
    private bool dying = false;

    private string deathTag = "";

    // After an enemy is dead, move the enemy
    // offscreen then delete the game object.

    private float deathAngleThreshold = 130f;

    public delegate void OnEnemyDeathEvent();
    public static OnEnemyDeathEvent OnEnemyDeath;

    void Awake(){
        // Appending the instance hash keeps this tag unique per enemy, so killing coroutines by
        // tag affects only this enemy's death animation.
        deathTag = this.GetHashCode() + "Death";
    }

    void Update()
    {       
    }
    void OnTriggerEnter2D(Collider2D other){
        // Kill enemy if character jumps at enemy AND character has some HP still
        if (other.tag == "Characters" && other.GetComponent<CharacterScript>().curHitPoints > 0)
        {
            // Stomping
            Vector2 damageDir = new Vector2(transform.position.x - other.transform.position.x, transform.position.y - other.transform.position.y);
            // Angle between straight up and the vector from the player to this enemy; it is
            // computed but not used by the checks below.
            float angle = Vector2.Angle(Vector2.up, damageDir);

            // If the other object is above this object, it's trying to stomp us
            if ((other.transform.position.y > transform.position.y && other.GetComponent<Rigidbody2D>().velocity.y != 0f) || other.GetComponent<CharacterPlayAreaAI>().isSpinning)
            {
                // Set before Die so the side-damage check below cannot also hurt the player from
                // this same contact.
                dying = true;

                // Disabling the collider stops further trigger hits while the death animation
                // plays.
                gameObject.GetComponent<BoxCollider2D>().enabled = false;

                Die();

                return;
            }

            // Damage the player if they hit the side of us
            if (!dying && !other.GetComponent<CharacterPlayAreaAI>().isSpinning && other.GetComponent<CharacterPlayAreaAI>().canBeDamaged)
            {
                other.GetComponent<CharacterScript>().curHitPoints = other.GetComponent<CharacterScript>().curHitPoints - 1;
                other.GetComponent<CharacterPlayAreaAI>().Damaged();
                
                return;
            }
        }
    }
    void Die(){
        ParticleEffectsManager.i.projectileHitEffects.gameObject.SetActive(true);
        ParticleEffectsManager.i.projectileHitEffects.transform.position = transform.position;
        ParticleEffectsManager.i.projectileHitEffects.Play();

        // The coroutine is tagged so it can be found and stopped by this enemy's tag.
        Timing.RunCoroutine(_Die(), deathTag);

        // Achievements
        if (AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_bonk")].isDone == false)
        {
            // Progress is added only while the achievement is unfinished; findAchievementIndex
            // must find the key or the list index fails.
            AchievementsManager.i.UpdateProgress("achievement_bonk", 1);
        }
        if (AchievementsManager.i.achievementList[AchievementsManager.i.findAchievementIndex("achievement_get_outta_the_way")].isDone == false)
        {
            AchievementsManager.i.UpdateProgress("achievement_get_outta_the_way", 1);
        }
        
        // Events
        if(OnEnemyDeath != null){
            // Static event shared by every enemy, so subscribers hear about any enemy's death.
            OnEnemyDeath();
        }
    }

    IEnumerator<float> _Die(){
        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);

        // Enemy fades, shrinks and moves away
        Timing.RunCoroutine(Auto.ScaleTo(transform, Vector3.zero, 1f, EaseType.CubeOut, deathTag), deathTag);
        // Scaling runs alongside; only the two-second move is awaited, so the one-second shrink
        // has finished before the object is destroyed.
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(Auto.MoveTo(transform, new Vector3(0, 99, 0), 2f, deathTag), deathTag));

        Destroy(gameObject); // Do destruction after it's moved away.
        yield break;
    }
}
