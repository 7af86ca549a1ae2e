/*
 * A flower that, once bloomed, plays its bloom animation and spawns a pooled particle effect after
 * bloomParticleEffectDelay seconds. When the bloom clip ends, it crossfades to a bloomed idle
 * loop. Bloom schedules BloomLotusFlower by name and reports true only for the call that scheduled
 * it, and the two flags keep each stage to a single run. Each animation speed is set only when the
 * named clip exists.
 */
using UnityEngine;
using System;

public class BloomyLotus : LevelElement, IBloomAble
{
    protected bool hasPlannedToBloom;
    protected bool hasBloomed;

    public Animation flowerAnimationComponent;
    public string flowerAnimationName_Idle;
    public string flowerAnimationName_Bloom;
    public string flowerAnimationName_IdleBloomed;
    public float flowerAnimationSpeed_Idle = 1.0f;
    public float flowerAnimationSpeed_Bloom = 1.0f;
    public float flowerAnimationSpeed_IdleBloomed = .5f;
    protected float invokeTime = 2f;

    public float bloomAbleRadius = .25f;
    public string bloomParticleEffectPrefabCode;
    public float bloomParticleEffectDelay = 1f;

    public override void Init(BricksManager bm)
    {
        bricksManager = bm;

        if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Idle))
        {
            AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_Idle);
            if (clip != null)
            {
                flowerAnimationComponent[flowerAnimationName_Idle].speed = flowerAnimationSpeed_Idle;
            }

            flowerAnimationComponent.Play(flowerAnimationName_Idle);
        }
    }

    public bool Bloom(float delay = 0f)
    {
        if (!hasPlannedToBloom)
        {
            hasPlannedToBloom = true;
            Invoke("BloomLotusFlower", delay);
            // True only on the first call; every later call returns false.
            return true;
        }
        return false;
    }

    public float GetBloomAbleRadius()
    {
        return bloomAbleRadius;
    }

    protected void BloomLotusFlower()
    {
        if (!hasBloomed)
        {
            hasBloomed = true;

            // Particle timing is counted from the start of the bloom, separately from the
            // animation switch.
            Invoke("BloomParticlesEffectSpawn", bloomParticleEffectDelay);

            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Bloom))
            {
                AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_Bloom);
                if (clip != null)
                {
                    flowerAnimationComponent[flowerAnimationName_Bloom].speed = flowerAnimationSpeed_Bloom;
                    // The switch waits for the clip's real play time: a 3 s clip at speed 1.5
                    // lasts 2 s. A speed of 0 or less is treated as 1, avoiding a division by zero
                    // or a negative delay.
                    invokeTime = clip.length / (flowerAnimationSpeed_Bloom > 0f ? flowerAnimationSpeed_Bloom : 1f);
                }

                flowerAnimationComponent.CrossFade(flowerAnimationName_Bloom);
            }

            // If the bloom clip is missing, the default 2 s delay is used.
            Invoke("BloomToIdle", invokeTime);
        }
    }

    protected void BloomParticlesEffectSpawn()
    {
        if (!String.IsNullOrEmpty(bloomParticleEffectPrefabCode))
        {
            GameObjectPoolManager.manager.CreateNewInstanceOf(bloomParticleEffectPrefabCode, _transform.position, _transform.eulerAngles);
        }
    }

    protected void BloomToIdle()
    {
        if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_IdleBloomed))
        {
            AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_IdleBloomed);
            if (clip != null)
            {
                flowerAnimationComponent[flowerAnimationName_IdleBloomed].speed = flowerAnimationSpeed_IdleBloomed;
            }

            // Uses a 2 s crossfade from the bloom pose into the bloomed idle.
            flowerAnimationComponent.CrossFade(flowerAnimationName_IdleBloomed, 2f);
        }
    }
}
