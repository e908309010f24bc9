/*
 * Exposes two public methods that each start one assigned particle system, ParticleToPlay or
 * FinalDeathParticle.
 */
using UnityEngine;

public class DeathParticlePlayer : MonoBehaviour
{
    public ParticleSystem ParticleToPlay;
    public ParticleSystem FinalDeathParticle;

    public void PlayDeathParticle() {

        ParticleToPlay.Play();
    }

        public void PlayDeathParticle2() {

        FinalDeathParticle.Play();
    }
}
