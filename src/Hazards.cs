/*
 * Defines a damaging object with several options. It can expire after lifeTime seconds and spin at
 * spinSpeed degrees per second. When isProjectile is set, it destroys itself and plays the shared
 * hit effect on touching a Characters object or anything tagged destroyWhenCollidedWith.
 */
using UnityEngine;

public class Hazards : MonoBehaviour
{
    public int damagePoints;
    public bool isProjectile;
    public bool isSpinning;
    public int spinSpeed;
    public string destroyWhenCollidedWith;

    //Hazard life time
    public int lifeTime = 0;
    public ParticleSystem hitEffects;

    // Start is called before the first frame update
    void Start()
    {
        // A lifeTime of 0 or below keeps the hazard until something else destroys it.
        if(lifeTime > 0)
        {
            Destroy(gameObject, lifeTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(isProjectile == true && other.tag == "Characters")
        {
            HitEffects();
            Destroy(gameObject);
        }

        else if (isProjectile == true && destroyWhenCollidedWith != null
            && other.tag.Equals(destroyWhenCollidedWith))
        {
            HitEffects();
            Destroy(gameObject);
        }
    }

    void HitEffects()
    {
        // One shared projectileHitEffects system is moved and replayed at each hit rather than
        // spawned per hit.
        ParticleEffectsManager.i.projectileHitEffects.gameObject.SetActive(true);
        ParticleEffectsManager.i.projectileHitEffects.transform.position = transform.position;
        ParticleEffectsManager.i.projectileHitEffects.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if(isSpinning == true)
        {
            // Scaling by Time.deltaTime keeps the spin rate frame-rate independent, and a negative
            // speed spins the other way.
            transform.Rotate(0, 0, spinSpeed * Time.deltaTime);
        }
    }
}
