/*
 * Effect that restarts its particle system on Init and uses the particles' start lifetime as its
 * timer, clearing and stopping them before release.
 */
using UnityEngine;
using PathologicalGames;

public class ParticleSystemEffect : EffectBase
{
    public override void Init()
    {
        GetComponent<ParticleSystem>().Clear();
        GetComponent<ParticleSystem>().Play();
        lifeTime = GetComponent<ParticleSystem>().startLifetime;

        base.Init();
    }

    protected override void OnDestroyEffect()
    {
        GetComponent<ParticleSystem>().Clear();
        GetComponent<ParticleSystem>().Stop();
        base.OnDestroyEffect();
    }
}
