/*
 * A flower that, once bloomed, raises a temporary elliptical barrier for effectDuration seconds
 * that bounces balls leaving it. Bloom schedules AnimateBloom by name. AnimateBloom starts the
 * particles and the bloom animation and subscribes two per-frame callbacks to the game manager.
 * ManualUpdate_Animation runs in late update: it advances animationTime and drives the rotating
 * transform and the ellipse graphic's scale and texture scroll. ManualUpdate runs in update and
 * bounces balls. Once animationTime reaches effectDuration, ManualUpdate unsubscribes both
 * callbacks, hides the graphic and plays the fade animation.
 */
using UnityEngine;
using System;

public class BloomyKeeper : LevelElement, IBloomAble
{
    protected bool hasPlannedToBloom;
    protected bool hasBloomed;

    public Animation flowerAnimationComponent;
    public string flowerAnimationName_Idle;
    public string flowerAnimationName_Bloom;
    public string flowerAnimationName_Fade;
    public float flowerAnimationSpeed_Idle = 1.0f;
    public float flowerAnimationSpeed_Bloom = 1.0f;
    public float flowerAnimationSpeed_Fade = .5f;

    public Transform rotatingTransform;
    /// <summary>
    /// Seconds since the bloom started, read by both callbacks and advanced only by the animation
    /// one. It is never reset, so the effect runs once.
    /// </summary>
    protected float animationTime;
    public float effectDuration = 60f;
    public Vector3 rotationAxis = Vector3.up;
    public float rotationSpeed = 180f;
    /// <summary>
    /// Length of both the ramp-in phase and the ramp-out phase; bounces only happen between them.
    /// </summary>
    public float rotationSpeedTransitionDuration = 2f;
    public float ellipseVerticalRadius = 8f;
    /// <summary>
    /// Horizontal-to-vertical ratio. With a vertical radius of 8 and a ratio of 1.3, the semi-axes
    /// are 10.4 along X and 8 along Z.
    /// </summary>
    public float ellipseRatio = 1.3f;
    /// <summary>
    /// xOrigin and yOrigin are not assigned here, so they stay 0 and the ellipse is centred on the
    /// world origin, where Init places keeperGraphics.
    /// </summary>
    private float xOrigin;
    private float yOrigin;

    public float bloomAbleRadius = .25f;
    public string bloomParticleEffectPrefabCode;
    public ParticleSystem bloomParticleSystem;
    public GraphicalOnlyGameObject keeperGraphics;
    /// <summary>
    /// Texture scroll speeds indexed like keeperGraphics._renderers; renderers beyond this array's
    /// length are not scrolled.
    /// </summary>
    public float[] materialRotationSpeed;
    /// <summary>
    /// When the bloom starts, animatedScale is set to 1 plus this value (3.5 by default) and then
    /// eases back toward 1.
    /// </summary>
    public float animatedScaleOffset = 2.5f;
    public float animatedScaleLerp = 5.0f;
    protected float animatedScale = 1.0f;
    public float ballRotationImplied = 100f;

    public override void Init(BricksManager bm)
    {
        bricksManager = bm;

        if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Idle))
        {
            AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_Idle);
            if (clip != null)
            {
                // The speed is set only if the clip exists, but Play runs either way.
                flowerAnimationComponent[flowerAnimationName_Idle].speed = flowerAnimationSpeed_Idle;
            }

            flowerAnimationComponent.Play(flowerAnimationName_Idle);
        }

        if (keeperGraphics != null)
        {
            keeperGraphics.Hide();
            for (int i = 0; i < keeperGraphics._renderers.Length; i++)
            {
                keeperGraphics._renderers[i].material = keeperGraphics._renderers[i].sharedMaterial;
            }
            // The graphic sits at the world origin with X stretched by ellipseRatio, matching the
            // ellipse used for bounces, and stays hidden until the bloom.
            keeperGraphics._transform.position = Vector3.zero;
            keeperGraphics._transform.localScale = new Vector3(ellipseRatio, 1.0f, 1.0f);
        }
    }

    public bool Bloom(float delay = 0f)
    {
        if (!hasPlannedToBloom)
        {
            hasPlannedToBloom = true;
            Invoke("AnimateBloom", delay);
        }
        return false;
    }

    public float GetBloomAbleRadius()
    {
        return bloomAbleRadius;
    }

    protected void AnimateBloom()
    {
        if (!hasBloomed)
        {
            hasBloomed = true;

            if (!String.IsNullOrEmpty(bloomParticleEffectPrefabCode))
            {
                GameObjectPoolManager.manager.CreateNewInstanceOf(bloomParticleEffectPrefabCode, _transform.position);
            }

            if (bloomParticleSystem != null)
            {
                bloomParticleSystem.Play(true);
            }

            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Bloom))
            {
                AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_Bloom);
                if (clip != null)
                {
                    flowerAnimationComponent[flowerAnimationName_Bloom].speed = flowerAnimationSpeed_Bloom;
                }

                flowerAnimationComponent.CrossFade(flowerAnimationName_Bloom);
            }

            // The disk starts large so that it shrinks in as the effect begins.
            animatedScale = 1.0f + animatedScaleOffset;

            // Both subscriptions are removed by ManualUpdate once animationTime reaches
            // effectDuration.
            GameManager.manager.OnUpdate += ManualUpdate;
            GameManager.manager.OnLateUpdate += ManualUpdate_Animation;
        }
    }

    protected void ManualUpdate_Animation()
    {
        if (animationTime < effectDuration)
        {
            animationTime += Time.deltaTime;
            
            if (rotatingTransform != null)
            {
                // Degrees per second: full rotationSpeed in the middle, ramped linearly up from 0
                // over the first transition and back down to 0 over the last. With the defaults
                // (180, 2 s, 60 s), the speed is 90 deg/s at 1 s and again at 59 s.
                float movementAlongRotation = rotationSpeed;
                // Rotation speed
                if (animationTime < rotationSpeedTransitionDuration)
                {
                    // Lerp smaller
                    movementAlongRotation = Mathf.Lerp(0f, rotationSpeed, animationTime / rotationSpeedTransitionDuration);
                }
                else if (animationTime > (effectDuration - rotationSpeedTransitionDuration))
                {
                    // Lerp smaller
                    movementAlongRotation = Mathf.Lerp(0f, rotationSpeed, (effectDuration - animationTime) / rotationSpeedTransitionDuration);
                }

                // Scaling by frame time makes the rotation a per-second rate.
                movementAlongRotation *= Time.deltaTime;
                rotatingTransform.Rotate(rotationAxis, movementAlongRotation);
            }

            if (keeperGraphics != null)
            {
                // Animated scale
                // Animate a disk scale from 1 to animatedScaleOffset by changing local scale
                float targetAnimatedScale = 1f;
                if (animationTime < rotationSpeedTransitionDuration)
                {
                    targetAnimatedScale = 1.0f + animatedScaleOffset * (1.0f - (animationTime / rotationSpeedTransitionDuration));
                }
                else if (animationTime > (effectDuration - rotationSpeedTransitionDuration))
                {
                    targetAnimatedScale = 1.0f + animatedScaleOffset * (1.0f - ((effectDuration - animationTime) / rotationSpeedTransitionDuration));
                }
                // Eases toward the target at rate animatedScaleLerp per second, which smooths the
                // jumps in the target at phase boundaries.
                animatedScale = Mathf.Lerp(animatedScale, targetAnimatedScale, Time.deltaTime * animatedScaleLerp);
                // X carries the ellipse ratio, so the drawn disk keeps the same proportions as the
                // bounce ellipse.
                keeperGraphics._transform.localScale = new Vector3(ellipseRatio * animatedScale, 1.0f, animatedScale * 1);

                for (int i = 0; i < keeperGraphics._renderers.Length; i++)
                {
                    if (i < materialRotationSpeed.Length)
                    {
                        Vector2 offset = keeperGraphics._renderers[i].material.mainTextureOffset;
                        offset.x += Time.deltaTime * materialRotationSpeed[i];
                        keeperGraphics._renderers[i].material.mainTextureOffset = offset;
                    }
                }
                // Shown every frame of the effect, since Init left it hidden.
                keeperGraphics.Show();
            }

            // Particles stop once the ramp-out phase begins.
            if (bloomParticleSystem != null && animationTime > effectDuration - rotationSpeedTransitionDuration)
            {
                bloomParticleSystem.Stop(true);
            }
        }
    }
    
    protected void ManualUpdate()
    {
        if (animationTime < effectDuration)
        {
            // Balls only bounce while the barrier is at full strength, strictly between the two
            // transition phases.
            if (animationTime > rotationSpeedTransitionDuration &&
                animationTime < (effectDuration - rotationSpeedTransitionDuration))
            {
                // Dividing X by the ratio maps the ellipse onto a circle of radius
                // ellipseVerticalRadius, so a single squared-length test tells inside from
                // outside.
                float xOffset = 1f / ellipseRatio;

                // Semi-axes: a2 runs along X and b2 along Z.
                float a2 = ellipseVerticalRadius * ellipseRatio;

                float b2 = ellipseVerticalRadius;

                if (WallBreaker_Level_GameManager.manager != null &&
                    WallBreaker_Level_GameManager.manager.balls != null)
                {
                    for (int i = 0; i < WallBreaker_Level_GameManager.manager.balls.Count; i++)
                    {
                        Ball_Base ball = WallBreaker_Level_GameManager.manager.balls[i];

                        Vector3 ballPosition = ball._transform.position;
                        Vector3 ballPositionFromCenter = ballPosition - new Vector3(xOrigin, 0f, yOrigin);

                        Vector3 compressedBallPositionFromCenter = Vector3.Scale(ballPositionFromCenter, new Vector3(xOffset, 0f, 1));

                        Vector3 predictedBallPositionFromCenter = Vector3.Scale(ball._transform.position + ball.velocityDirection, new Vector3(xOffset, 0f, 1)) -
                                                      new Vector3(xOrigin, 0f, yOrigin);

                        // A ball bounces only when it is outside the ellipse and its position one
                        // velocityDirection step ahead is at least as far out, meaning it is
                        // leaving rather than coming back.
                        if (compressedBallPositionFromCenter.sqrMagnitude > ellipseVerticalRadius * ellipseVerticalRadius &&
                            compressedBallPositionFromCenter.sqrMagnitude <= predictedBallPositionFromCenter.sqrMagnitude)
                        {
                            // The ball's angle around the centre picks the matching point (x2, y2)
                            // on the ellipse.
                            float theta = Mathf.Atan2(ballPositionFromCenter.z, ballPositionFromCenter.x);

                            float x2 = a2 * Mathf.Cos(theta);
                            float y2 = b2 * Mathf.Sin(theta);

                            Vector3 normalEllipse = Vector3.forward;
                            // Both branches give the same inward normal, a multiple of -(x2/a²,
                            // y2/b²), from the ellipse point toward a point halfway back along the
                            // normal line. Each branch divides by whichever of x2 and y2 is larger
                            // in size, so with nonzero radii neither divides by zero.
                            if (Mathf.Abs(x2) >= Mathf.Abs(y2))
                            {
                                normalEllipse = (new Vector3(
                                    x2 * (0.5f) + xOrigin,
                                    0f,
                                    ((x2 * (0.5f)) - x2) * ((((a2 * a2) * y2))) / ((b2 * b2) * x2) + (y2) + yOrigin
                                    ) -
                                    new Vector3(x2 + xOrigin,
                                    0f,
                                    y2 + yOrigin)).normalized;
                            }
                            else
                            {
                                normalEllipse = (new Vector3(
                                    ((y2 * (0.5f)) - y2) * ((((b2 * b2) * x2))) / ((a2 * a2) * y2) + (x2) + xOrigin,
                                    0f,
                                    y2 * (0.5f) + yOrigin
                                    ) -
                                    new Vector3(x2 + xOrigin,
                                    0f,
                                    y2 + yOrigin)).normalized;
                            }

                            // The inward normal goes to the ball's bounce and then to its wall
                            // movement effect, together with ballRotationImplied.
                            ball.BounceOnNormal(normalEllipse);
                            ball.WallMovementEffect(normalEllipse, ballRotationImplied);
                        }
                    }
                }
            }
        }
        else
        {
            // Reached on the first update after animationTime reaches effectDuration.
            // Unsubscribing here stops both callbacks, so this cleanup runs once.
            GameManager.manager.OnLateUpdate -= ManualUpdate_Animation;
            GameManager.manager.OnUpdate -= ManualUpdate;

            if (keeperGraphics != null)
            {
                keeperGraphics.Hide();
            }

            if (bloomParticleSystem != null)
            {
                bloomParticleSystem.Stop(true);
            }

            if (flowerAnimationComponent != null && !String.IsNullOrEmpty(flowerAnimationName_Fade))
            {
                AnimationClip clip = flowerAnimationComponent.GetClip(flowerAnimationName_Fade);
                if (clip != null)
                {
                    flowerAnimationComponent[flowerAnimationName_Fade].speed = flowerAnimationSpeed_Fade;
                }

                flowerAnimationComponent.CrossFade(flowerAnimationName_Fade, 2f);
            }
        }
    }
}
