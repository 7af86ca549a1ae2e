/*
 * A zone that registers itself with a ball as a spore generator when the ball enters its trigger,
 * and unregisters on exit. GetDeltaSporeValue returns sizeAmountPerSecond scaled by frame time.
 */
using UnityEngine;

public class Zone_Sporadic : LevelElement, ISporeGenerator
{
    public ColliderMessageDelegate zoneCollider;

    public float sizeAmountPerSecond = 1f;

    public void Awake()
    {
        // Subscribed in Awake, so zoneCollider must already be assigned when the object wakes.
        zoneCollider.onTriggerEnterDelegate += OnBallTriggerEnter;
        zoneCollider.onTriggerExitDelegate += OnBallTriggerExit;
    }

    public void OnBallTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
            if (DebugHelper.AssertNotNull(collidingBall, "collidingBall", "Zone_BallColorChange", this))
            {
                collidingBall.AddGenerator(this);
            }
        }
    }

    public void OnBallTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
            if (DebugHelper.AssertNotNull(collidingBall, "collidingBall", "Zone_BallColorChange", this))
            {
                collidingBall.RemoveGenerator(this);
            }
        }
    }

    public float GetDeltaSporeValue(Ball_Base ball)
    {
        // At 1 per second and a 0.02 s frame, this gives 0.02; the ball argument is not used.
        return sizeAmountPerSecond * Time.deltaTime;
    }
}
