/*
 * A collectible level element with two states: in NORMAL it is shown and can be hit. A hit comes
 * either from a ball moving toward it or without a ball, as from an explosion. On a hit it spawns
 * particles and a green disk, adds points, and becomes INACTIVE and hidden. Hits arrive through
 * OnTriggerEnter for objects on the Ball layer or through direct HasCollided calls. Init applies
 * the configured starting state with forced set, so the graphics match it even when the state is
 * unchanged.
 */
using System;
using UnityEngine;

public class GoldenMushroom : LevelElement
{
    public GraphicalOnlyGameObject graphics;

    /// <summary>
    /// Serialized starting state; Init applies it, and SetState keeps it current afterwards.
    /// </summary>
    public GoldenMushroomState goldenMushroomState;

    public float greenDiskBaseRadius = 2f;
    public int pointsGrantedForDestruction = 150;

    public string collisionParticlesPrefabCode;

    public override void Init(BricksManager bm)
    {
        base.Init(bm);
        SetState(goldenMushroomState, true);
    }

    public void SetState(GoldenMushroomState newState)
    {
        SetState(newState, false);
    }

    public void SetState(GoldenMushroomState newState, bool forced)
    {
        GoldenMushroomState former_goldenMushroomState = goldenMushroomState;
        // Without forced, setting the state it already has does nothing, so the graphics are only
        // touched on real changes.
        if (forced || former_goldenMushroomState != newState)
        {
            goldenMushroomState = newState;

            // Hide first, then each state shows what it needs; INACTIVE leaves the graphics
            // hidden.
            graphics.Hide();
            switch (goldenMushroomState)
            {
                case GoldenMushroomState.INACTIVE:
                    break;
                case GoldenMushroomState.NORMAL:
                    graphics.Show();
                    break;
                default:
                    DebugHelper.LogWarning("goldenMushroomState should not be default");
                    break;
            }
        }
    }

    // If collectible, destructible, activable...
    public override bool CanCollide()
    {
        // Only NORMAL mushrooms can be hit; once INACTIVE, every further hit is ignored.
        return base.CanCollide() && goldenMushroomState == GoldenMushroomState.NORMAL;
    }

    public override void HasCollided(Ball_Base collidingBall = null)
    {
        base.HasCollided(collidingBall);
        if (CanCollide())
        {
            if (collidingBall != null)
            {
                // Direction from the mushroom's centre to the ball.
                Vector3 normal = collidingBall._transform.position - _transform.position;
                // A negative dot product means the ball is moving toward the centre. A ball moving
                // away is neither bounced nor scored, and the mushroom stays NORMAL.
                if (Vector3.Dot(collidingBall.velocityDirection, normal) < 0f)
                {
                    // Normal is from the mushroom centre to the ball, in world space.
                    collidingBall.BounceOnNormal(normal, false);

                    if (!String.IsNullOrEmpty(collisionParticlesPrefabCode))
                    {
                        GameObjectPoolManager.manager.CreateNewInstanceOf(collisionParticlesPrefabCode, _transform.position);
                    }

                    collidingBall.HitForCombo();

                    if (WallBreaker_Level_GameManager.manager != null)
                    {
                        // The disk radius grows by the ball's own offset: with a base of 2 and an
                        // offset of 0.5, it is 2.5. The score uses the ball's multiplier.
                        WallBreaker_Level_GameManager.manager.SpawnGreenDisk(_transform.position, greenDiskBaseRadius + collidingBall.GetGreenDiskRadiusOffset(), 0f);
                        WallBreaker_Level_GameManager.manager.AddScore(pointsGrantedForDestruction, collidingBall.GetScoreMultiplier());
                    }

                    SetState(GoldenMushroomState.INACTIVE);
                }
            }
            else
            {
                // A hit without a ball gives the same rewards, but with the base disk radius, a
                // multiplier of 1, and no bounce or direction test.
                if (!String.IsNullOrEmpty(collisionParticlesPrefabCode))
                {
                    GameObjectPoolManager.manager.CreateNewInstanceOf(collisionParticlesPrefabCode, _transform.position);
                }

                if (WallBreaker_Level_GameManager.manager != null)
                {
                    WallBreaker_Level_GameManager.manager.SpawnGreenDisk(_transform.position, greenDiskBaseRadius, 0f);
                    WallBreaker_Level_GameManager.manager.AddScore(pointsGrantedForDestruction, 1);
                }

                SetState(GoldenMushroomState.INACTIVE);
            }
        }
    }

    #region Collisions
    public void OnTriggerEnter(Collider other)
    {
        // CanCollide is checked first, so inactive mushrooms skip the layer and component lookup.
        if (CanCollide() &&
            other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
            if (DebugHelper.AssertNotNull(collidingBall, "collidingBall", "Ball_Base", this))
            {
                HasCollided(collidingBall);
            }
        }
    }
    #endregion

    #region Enums
    public enum GoldenMushroomState : int
    {
        INACTIVE,
        NORMAL
    }
    #endregion
}
