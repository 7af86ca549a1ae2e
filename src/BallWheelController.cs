/*
 * Lets a circular wheel element capture balls. A trigger collider wrapped by orbitalCollider
 * reports enter and exit events. Each ball that has a Ball_Base component is asked to go under
 * WHEEL influence, with BallInfluencedMove as its per-move callback, or to leave that influence.
 * Init registers those trigger handlers and then sizes the disk mesh and the sphere collider from
 * radius. The ball list is filled and emptied through the explicit IBallInfluence methods, which
 * can only be reached through that interface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BallWheelController : LevelElement, IBallInfluence
{
    public DynamicDiskWithBorderMesh dynamicDiskWithBorderMesh;

    /// <summary>
    /// Balls the wheel currently holds. Adding does no duplicate check, and removing takes out one
    /// occurrence at a time.
    /// </summary>
    public List<Ball_Base> ballsUnderInfluence;

    public ColliderMessageDelegate orbitalCollider;

    public float radius = 2;

    /// <summary>
    /// Added to radius to get the sphere collider's size. With radius 2 and offset -0.25, the
    /// trigger radius is 1.75, so balls are caught slightly inside the drawn disk edge.
    /// </summary>
    public float colliderRadiusOffset = -0.25f;

    // Implémentation method de IBallInfluence
    void IBallInfluence.AddBallUnderInfluence(Ball_Base ball)
    {
        ballsUnderInfluence.Add(ball);
    }

    void IBallInfluence.RemoveBallUnderInfluence(Ball_Base ball)
    {
        // Removing a ball that is not in the list does nothing.
        if (ballsUnderInfluence.Contains(ball))
        {
            ballsUnderInfluence.Remove(ball);
        }
    }

    public override void Init(BricksManager bm)
    {
        base.Init(bm);

        // Init both subscribes the trigger handlers and applies radius, so calling Init twice
        // would subscribe the handlers twice.
        InitCollisions();
        RebuildAccordingRadius();
    }

    /// <summary>
    /// The context menu lets this run from the inspector to preview a radius change in the editor.
    /// </summary>
    [ContextMenu("Rebuild According Radius")]
    public void RebuildAccordingRadius()
    {
        if (dynamicDiskWithBorderMesh != null)
        {
            dynamicDiskWithBorderMesh.SetDiskSize(radius);
        }

        // Only a SphereCollider is resized; any other collider type keeps its authored size.
        if (orbitalCollider != null && orbitalCollider._collider != null && orbitalCollider._collider is SphereCollider)
        {
            (orbitalCollider._collider as SphereCollider).radius = radius + colliderRadiusOffset;
        }
    }

    /// <summary>
    /// Callback handed to a captured ball. It calls WheelRotation with the bricks manager's
    /// inertialSpeed and then NormalMove, so Init must have set bricksManager first.
    /// </summary>
    public void BallInfluencedMove(Ball_Base ball)
    {
        ball.WheelRotation(bricksManager.inertialSpeed);
        ball.NormalMove();
    }

    #region Collisions
    protected virtual void InitCollisions()
    {
        if (orbitalCollider != null)
        {
            orbitalCollider.onTriggerEnterDelegate += OnBallTriggerEnter;
            orbitalCollider.onTriggerExitDelegate += OnBallTriggerExit;
        }
    }

    public virtual void OnBallTriggerEnter(Collider other)
    {
        // Only objects on the layer named Ball count, and their Ball_Base may sit on a child
        // object.
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
            if (DebugHelper.AssertNotNull(collidingBall, "collidingBall", "Ball_Base", this))
            {
                // The ball itself decides whether it accepts the influence.
                collidingBall.TryToPutUnderInfluence(Ball_Base.InfluenceType.WHEEL, BallInfluencedMove, null, this);
            }
        }
    }

    public virtual void OnBallTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
            if (DebugHelper.AssertNotNull(collidingBall, "collidingBall", "Ball_Base", this))
            {
                collidingBall.TryToFreeFromInfluence(this);
            }
        }
    }
    #endregion
}
