/*
 * Starts or stops one of two serialized particle-system arrays, chosen by an integer. The value 1
 * picks patchParticle and any other value picks patchParticleSnow. Each call walks every element
 * of the chosen array in order.
 */
using UnityEngine;
using DG.Tweening;

public class FrozenExplosion : MonoBehaviour {

    [SerializeField]
    private ParticleSystem[] patchParticle;

    [SerializeField]
    private ParticleSystem[] patchParticleSnow;

    public void PlayExplosionParticle(int type = 1)
    {
        // Only 1 selects the first array, so 0, 2 or a negative value all pick the snow set.
        if (type == 1)
        {
            for (int i = 0; i < patchParticle.Length; i++)
            {
                patchParticle[i].Play();
            }
        }
        else
        {
            for (int i = 0; i < patchParticleSnow.Length; i++)
            {
                patchParticleSnow[i].Play();
            }
        }
    }

    public void StopExplosionParticle(int type = 1)
    {
        if (type == 1)
        {
            for (int i = 0; i < patchParticle.Length; i++)
            {
                patchParticle[i].Stop();
            }
        }
        else
        {
            for (int i = 0; i < patchParticleSnow.Length; i++)
            {
                patchParticleSnow[i].Stop();
            }
        }
    }
}
