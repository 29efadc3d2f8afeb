using UnityEngine;

/// <summary>
/// Holds the shared hit effect that hazards, enemies and the pet's death play.
/// </summary>
public class ParticleEffectsManager : MonoBehaviour
{
    public static ParticleEffectsManager i;
    public ParticleSystem projectileHitEffects;

    void Awake()
    {
        i = this;
    }
}
