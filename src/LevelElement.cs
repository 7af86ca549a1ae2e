/*
 * Base for level elements. Init stores the bricks manager, and the virtual defaults say the
 * element never disappears, can always collide, ignores hits and reports
 * collisionRadiusApproximation as its size.
 */
using UnityEngine;

public class LevelElement : MonoBehaviour_CustomBase, IGlobalBrickGameElement
{
    protected BricksManager bricksManager;

    public float collisionRadiusApproximation = 0.4f;

    public virtual void Init(BricksManager bm)
    {
        bricksManager = bm;
    }

    public virtual bool CanDisappear()
    {
        return false;
    }

    public virtual bool HasDisappeared()
    {
        return false;
    }

    public virtual bool CanCollide()
    {
        return true;
    }

    public virtual void HasCollided(Ball_Base collidingBall = null)
    {
    }

    public virtual float GetCollisionRadiusApproximation()
    {
        return collisionRadiusApproximation;
    }
}
