/*
 * A flower level element that, once bloomed, plays its release animation. After invokeTime seconds
 * it hides a placeholder ball graphic and asks the level game manager to spawn a real ball at
 * spawnLocation. Bloom schedules AnimateRelease through Unity's name-based Invoke, and the two
 * flags keep each stage to a single run per instance.
 */
using UnityEngine;
using System;

public class BloomyBaller : LevelElement, IBloomAble
{
    /// <summary>
    /// Set as soon as a bloom is scheduled, so later Bloom calls are ignored.
    /// </summary>
    protected bool hasPlannedToBloom;
    /// <summary>
    /// Set when the release actually runs, so it cannot run a second time.
    /// </summary>
    protected bool hasBloomed;

    public Animation flowerAnimationComponent;
    public string flowerAnimationName_Idle;
    public string flowerAnimationName_Release;
    public string flowerAnimationName_Fade;

    public GraphicalOnlyGameObject fakeBallGraphicalObject;
    public Transform spawnLocation;
    /// <summary>
    /// Ball direction in the flower's local XZ plane: 0 degrees is local +X and 90 is local +Z.
    /// </summary>
    public float ballSpawnAngleInDegrees;
    public float invokeTime = 2f;

    public float bloomAbleRadius = .25f;
    public string bloomParticleEffectPrefabCode;

    public override void Init(BricksManager bm)
    {
        bricksManager = bm;

        if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Idle))
        {
            flowerAnimationComponent.Play(flowerAnimationName_Idle);
        }
    }

    public bool Bloom(float delay = 0f)
    {
        if (!hasPlannedToBloom)
        {
            hasPlannedToBloom = true;
            // Invoke finds the method by its name, so renaming AnimateRelease without updating
            // this string stops the bloom.
            Invoke("AnimateRelease", delay);
        }
        return false;
    }

    public float GetBloomAbleRadius()
    {
        return bloomAbleRadius;
    }

    protected void AnimateRelease()
    {
        if (!hasBloomed)
        {
            hasBloomed = true;

            if (!String.IsNullOrEmpty(bloomParticleEffectPrefabCode))
            {
                GameObjectPoolManager.manager.CreateNewInstanceOf(bloomParticleEffectPrefabCode, _transform.position, _transform.eulerAngles);
            }

            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Release))
            {
                flowerAnimationComponent.CrossFade(flowerAnimationName_Release);
            }

            // The ball appears invokeTime seconds after the release starts, 2 by default.
            Invoke("SpawnBall", invokeTime);
        }
    }

    protected void SpawnBall()
    {
        if (fakeBallGraphicalObject != null)
        {
            fakeBallGraphicalObject.Hide();
        }

        // Without spawnLocation, no ball spawns and no fade plays, but the placeholder is still
        // hidden.
        if (spawnLocation != null)
        {
            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Fade))
            {
                flowerAnimationComponent.CrossFade(flowerAnimationName_Fade, 2f);
            }

            Vector3 spawnPosition = spawnLocation.position;

            if (WallBreaker_Level_GameManager.manager != null)
            {
                // At an angle of 90 degrees the local direction is (0, 0, 1), which the flower's
                // rotation then turns into world space. The spawn yaw comes from spawnLocation.
                WallBreaker_Level_GameManager.manager.SpawnBall(
                    spawnPosition,
                    _transform.TransformDirection(
                        new Vector3(Mathf.Cos(ballSpawnAngleInDegrees * Mathf.Deg2Rad), 0, Mathf.Sin(ballSpawnAngleInDegrees * Mathf.Deg2Rad))
                    ),
                    spawnLocation.eulerAngles.y
                );
            }
        }
    }
}
