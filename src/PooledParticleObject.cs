/*
 * Pooled particle effect: StartEffect plays the system and returns the object to its pool once the
 * particle system reports it has stopped.
 */
using UnityEngine;
using System.Collections;
using AFramework;

public class PooledParticleObject : PooledObject
{
    private ParticleSystem mParticleSystem;

    private void Awake()
    {
        mParticleSystem = GetComponent<ParticleSystem>();
    }

    public void StartEffect()
    {
        mParticleSystem.Play();
        StartCoroutine(CRReturnToPool());
    }

    private IEnumerator CRReturnToPool()
    {
        yield return new WaitUntil(() => mParticleSystem.isStopped);
        ReturnToPool();
    }
}
