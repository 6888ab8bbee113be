/*
 * Starts or stops the smoke system together with every patch particle system, so the explosion
 * plays and halts as one effect.
 */
using static Reg;
using UnityEngine;

/*爆炸粒子*/
public class BombExplosion : MonoBehaviour
{
    
    [SerializeField]
    private ParticleSystem smokeParticle;
    [SerializeField]
    private ParticleSystem[] patchParticle;

    public void PlayExplosionParticle()
    {
        smokeParticle.Play();
        foreach (ParticleSystem particle in patchParticle)
        {
            particle.Play();
        }
    }

    public void StopExplosionParticle()
    {
        smokeParticle.Stop();
        foreach (ParticleSystem particle in patchParticle)
        {
            particle.Stop();
        }
    }
}
