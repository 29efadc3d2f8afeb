using UnityEngine;

/// <summary>
/// Shooter enemy: every shootInterval seconds it fires its projectile sideways, to the left when
/// its sprite is flipped.
/// </summary>
public class EnemyShooting : MonoBehaviour
{
    public delegate void OnEnemyShootEvent();
    public static OnEnemyShootEvent OnEnemyShoot;

    public GameObject projectile;
    public float shootInterval = 3;
    public float projectileSpeed = 6;
    private float shootTimer;

    void Update()
    {
        shootTimer += Time.deltaTime;
        if (shootTimer >= shootInterval)
        {
            shootTimer = 0;
            float direction = GetComponent<SpriteRenderer>().flipX ? -1 : 1;
            GameObject newProjectile = Instantiate(projectile, transform.position, Quaternion.identity);
            newProjectile.GetComponent<Rigidbody2D>().velocity = new Vector2(direction * projectileSpeed, 0);

            if (OnEnemyShoot != null)
            {
                OnEnemyShoot();
            }
        }
    }
}
