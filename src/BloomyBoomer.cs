/*
 * A flower that, once bloomed, plays a throw animation and then explodes at boomLocation. The
 * explosion makes each collidable level element and path brick within reach register a hit. Bloom
 * schedules AnimateThrow by name, and AnimateThrow takes the explosion delay from the throw clip's
 * length when that clip exists, then schedules Boom. Two flags keep scheduling and the throw to a
 * single run per instance. Reach is measured on the XZ plane only and is widened by each target's
 * collision radius approximation.
 */
using UnityEngine;
using System;

public class BloomyBoomer : LevelElement, IBloomAble
{
    protected bool hasPlannedToBloom;
    protected bool hasBloomed;

    public Animation flowerAnimationComponent;
    public string flowerAnimationName_Idle;
    public string flowerAnimationName_Throw;
    public string flowerAnimationName_Fade;

    public GraphicalOnlyGameObject bombGraphicalObject;
    public Transform boomLocation;
    public string boomPrefabCode;
    public float boomRadius = 1f;
    /// <summary>
    /// Default explosion delay in seconds, replaced by the throw clip's length when that clip
    /// exists.
    /// </summary>
    protected float invokeTime = 2f;

    public float bloomAbleRadius = .25f;
    public string bloomParticleEffectPrefabCode;

    public override void Init(BricksManager bm)
    {
        bricksManager = bm;

        if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Idle))
        {
            Debug.Log("Play Animation : " + flowerAnimationName_Idle);
            flowerAnimationComponent.Play(flowerAnimationName_Idle);
        }
    }

    public bool Bloom(float delay = 0f)
    {
        if (!hasPlannedToBloom)
        {
            hasPlannedToBloom = true;
            // If Bloom is called again before the delay ends, it does nothing because the plan
            // flag is already set.
            Invoke("AnimateThrow", delay);
        }
        return false;
    }

    public float GetBloomAbleRadius()
    {
        return bloomAbleRadius;
    }

    protected void AnimateThrow()
    {
        if (!hasBloomed)
        {
            hasBloomed = true;

            if (!String.IsNullOrEmpty(bloomParticleEffectPrefabCode))
            {
                GameObjectPoolManager.manager.CreateNewInstanceOf(bloomParticleEffectPrefabCode, _transform.position, _transform.eulerAngles);
            }

            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Throw))
            {
                flowerAnimationComponent.CrossFade(flowerAnimationName_Throw);

                // Get invokeTime from clip length
                AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_Throw);
                if (clip != null)
                {
                    invokeTime = clip.length;
                    Debug.Log("invokeTime : " + invokeTime);
                }
            }

            Invoke("Boom", invokeTime);
        }
    }

    protected void Boom()
    {
        if (boomLocation != null)
        {
            Debug.Log("BOOM at " + boomLocation.position + " with radius " + boomRadius);
        }

        if (bombGraphicalObject != null)
        {
            bombGraphicalObject.Hide();
        }

        // Without boomLocation nothing explodes; only the bomb graphic is hidden.
        if (boomLocation != null)
        {
            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Fade))
            {
                flowerAnimationComponent.CrossFade(flowerAnimationName_Fade);
            }

            Vector3 boomPosition = boomLocation.position;

            if (!String.IsNullOrEmpty(boomPrefabCode))
            {
                GameObjectPoolManager.manager.CreateNewInstanceOf(boomPrefabCode, boomPosition);
            }

            // Without a bricks manager, the explosion is visual only.
            if (bricksManager != null)
            {
                // Get every brick in bricksManager.levelElements in a range boomRadius from boomPosition
                for (int i = 0; i < bricksManager.levelElements.Count; i++)
                {
                    LevelElement levelElement = bricksManager.levelElements[i];

                    Vector3 levelElementPosition = levelElement._transform.position;

                    // Height is ignored: only X and Z enter the distance.
                    float levelElementDistanceToBoom = Vector2.Distance(new Vector2(levelElementPosition.x, levelElementPosition.z), new Vector2(boomPosition.x, boomPosition.z));

                    Debug.Log("levelElement : " + levelElement.ToString() +
                              "\nlevelElementIndex : " + i +
                              "\nlevelElementPosition : " + levelElementPosition +
                              "\nboomPosition : " + boomPosition +
                              "\ndistance : " + levelElementDistanceToBoom +
                              "\nlevelElement.GetCollisionRadiusApproximation() : " + levelElement.GetCollisionRadiusApproximation() +
                              "\nlevelElement.CanCollide() : " + levelElement.CanCollide()
                    );

                    // A target is hit when its centre lies within boomRadius plus its own radius
                    // approximation and it can still collide. With boomRadius 1 and an
                    // approximation of 0.4, anything up to 1.4 units away on the XZ plane is hit.
                    if (levelElementDistanceToBoom - levelElement.GetCollisionRadiusApproximation() <= boomRadius && levelElement.CanCollide())
                    {
                        // Called with no ball argument, so it uses the default of null.
                        levelElement.HasCollided();
                    }
                }

                // Bricks in paths get the same XZ distance test as level elements.
                for (int i = 0; i < bricksManager.bricksPaths.Count; i++)
                {
                    BricksManager_BricksPath bricksPath = WallBreaker_Level_GameManager.manager.bricksManager.bricksPaths[i];
                    for (int j = 0; j < bricksPath.bricksCount; j++)
                    {
                        Brick_Base brick = bricksPath.GetBrick(j);

                        Vector3 brickPosition = brick._transform.position;

                        float brickDistanceToBoom = Vector2.Distance(new Vector2(brickPosition.x, brickPosition.z), new Vector2(boomPosition.x, boomPosition.z));

                        if (brickDistanceToBoom - brick.GetCollisionRadiusApproximation() <= boomRadius && brick.CanCollide())
                        {
                            brick.HasCollided();
                        }
                    }
                }
            }
        }
    }
}
