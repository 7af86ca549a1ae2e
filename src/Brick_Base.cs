/*
 * Base brick placed on a path whose trigger forwards ball hits to CollideWithBall. That method
 * redirects the ball according to where it sits relative to the brick's rectangle. A successful
 * collision raises onBrickSuccessfullyCollideWithBall and gives the ball spin from the path's
 * movement before HasCollided runs for subclasses. The brick also relays spore spreads to the
 * bricks manager and exposes its transform, rigidbody and path position to the path.
 */
using UnityEngine;
using System;

/// <summary>
/// Brick_Base is the base class to derive from to create a new kind of Brick. 
/// A Brick is a class which can be hit by a ball to trigger some effects and which belongs to a path
/// </summary>
public class Brick_Base : LevelElement, SmoothPath.IElementOnPath
{

	public BricksManager_BricksPath owner;
	public ColliderMessageDelegate brickCollider;
	public GameObject sporeSpreadPrefab = null;

	/// <summary>
	/// Position along the owning path, returned by GetPathPosition.
	/// </summary>
	public float position;

	//Warning, da order matter so if not used, let -1 !
	public int indexInBricksArray = -1;
	
	#region Brick Transformations Variables
	public float xSize = 1f;
	public float zSize = 0.5f;
	#endregion Brick Transformations Variables

	/// <summary>
	/// Whether face bounces triggered by the collider spread the ball's spores; subclasses may
	/// change it.
	/// </summary>
	protected bool ballShouldLoseSporesLayerOnImpact = true;

	#region Green Disk Variables
	public float greenDiskBaseRadius = 2f;
	#endregion
	
	#region Events
    public event Action<Brick_Base,Ball_Base> onBrickSuccessfullyCollideWithBall;
	#endregion

	#region MonoBehaviour Custom

	protected virtual void Awake()
	{
		// brickCollider must be assigned before Awake runs.
		brickCollider.onTriggerEnterDelegate += OnTriggerEnter;
	}

	public virtual void OnDestroy()
	{
	}
	
	public override bool CanDisappear()
	{
    	return false;
	}

	public override bool HasDisappeared()
	{
    	return false;
	}
	#endregion MonoBehaviour Custom

	#region Bounce

	/// <summary>
	/// Falls back to 45 degrees, PI/4, when no bricks manager is set.
	/// </summary>
	public float brickSideTrajectoryAngleInRadiansFromPath
	{
		get
		{
			if(bricksManager != null)
			{
				return bricksManager.brickSideTrajectoryAngleFromPath * Mathf.Deg2Rad;
			}
			return Mathf.PI/4;
		}
	}
	#endregion

	#region Collisions

	public void OnTriggerEnter(Collider other) 
	{
		if(CanCollide() && other.gameObject.layer == LayerMask.NameToLayer("Ball"))
		{
			Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();

			if(DebugHelper.AssertNotNull(collidingBall,"collidingBall","Brick",this))
			{
				bool collide = CollideWithBall(collidingBall);
				if(collide)
				{
					HasCollided(collidingBall);
				}
			}
		}
	}

	public bool CollideWithBall(Ball_Base collidingBall)
	{
		return CollideWithBall(collidingBall,ballShouldLoseSporesLayerOnImpact );
	}

	/// <summary>
	/// Projects the ball's offset and heading onto the brick's axes, where right is local Z and
	/// forward local X. Offsets beyond half zSize hit a long face and reflect only when the ball
	/// moves into it. Offsets beyond half xSize hit an end and send the ball outward along forward,
	/// tilted toward its side. Otherwise the ball is inside the footprint. Only face bounces pass
	/// the spore flag.
	/// </summary>
	public bool CollideWithBall(Ball_Base collidingBall, bool ballShouldLoseSporesLayer)
	{
		bool hasCollided = false;

		Vector3 right = _transform.TransformDirection(0f,0f,1f);
		Vector3 forward = _transform.TransformDirection(1f,0f,0f);
		Vector3 distanceFromBrick = collidingBall._transform.position - _transform.position;
		
		float ballDirectionDotBrickRight = Vector3.Dot(right,collidingBall.velocityDirection);
		float ballDirectionDotBrickForward = Vector3.Dot(forward,collidingBall.velocityDirection);
		float distanceFromBrickDotBrickRight = Vector3.Dot(right,distanceFromBrick);
		float distanceFromBrickDotBrickForward = Vector3.Dot(forward,distanceFromBrick);
		
		if(distanceFromBrickDotBrickRight<=-zSize/2f)
		{
			if(ballDirectionDotBrickRight>0)
			{
				collidingBall.BounceOnNormal(-right,ballShouldLoseSporesLayer);
				hasCollided = true;
			}
		}
		else if(distanceFromBrickDotBrickRight >= zSize/2f)
		{
			if(ballDirectionDotBrickRight<0)
			{
				collidingBall.BounceOnNormal(right,ballShouldLoseSporesLayer);
				hasCollided = true;
			}
		}
		//Comming on brick on the side of a brick
		else if(distanceFromBrickDotBrickForward < -0.5f*xSize )
		{

			if(distanceFromBrickDotBrickRight<0)
			{
				// At 45 degrees this is (-forward - right) * 0.707 for a ball on the negative
				// side; BounceToDirection normalizes it.
				collidingBall.BounceToDirection(
					-forward*Mathf.Cos(brickSideTrajectoryAngleInRadiansFromPath)-
					right*Mathf.Sin(brickSideTrajectoryAngleInRadiansFromPath));
			}
			else
			{
				collidingBall.BounceToDirection(
					-forward*Mathf.Cos(brickSideTrajectoryAngleInRadiansFromPath)+
					right*Mathf.Sin(brickSideTrajectoryAngleInRadiansFromPath));
			}
			hasCollided = true;

		}
		else if(distanceFromBrickDotBrickForward > 0.5f*xSize )
		{

			if(distanceFromBrickDotBrickRight<0)
			{
				collidingBall.BounceToDirection(
					forward*Mathf.Cos(brickSideTrajectoryAngleInRadiansFromPath)-
					right*Mathf.Sin(brickSideTrajectoryAngleInRadiansFromPath));
			}
			else
			{
				collidingBall.BounceToDirection(
					forward*Mathf.Cos(brickSideTrajectoryAngleInRadiansFromPath)+
					right*Mathf.Sin(brickSideTrajectoryAngleInRadiansFromPath));
			}
			hasCollided = true;

		}
		//sinon collision au centre
		else
		{
			float cos = Mathf.Cos(brickSideTrajectoryAngleInRadiansFromPath);
			float sin = Mathf.Sin(brickSideTrajectoryAngleInRadiansFromPath);
			// Heading component away from the brick on the ball's side: at 45 degrees sin is
			// 0.707, so a ball already leaving at least that steeply is left alone.
			float angleState = Mathf.Sign(distanceFromBrickDotBrickRight) * ballDirectionDotBrickRight;
			if( angleState < sin )
			{
				collidingBall.BounceToDirection(
					Mathf.Sign(ballDirectionDotBrickForward) * forward * cos +
					Mathf.Sign(distanceFromBrickDotBrickRight) * right * sin );
				hasCollided = true;
			}
		}

		if(hasCollided && onBrickSuccessfullyCollideWithBall != null)
		{
			onBrickSuccessfullyCollideWithBall.Invoke(this,collidingBall);
		}

		// Spin uses the path direction at the brick's current position plus the path offset, and
		// the path owner's inertialSpeed; skipped without that owner chain.
		if(hasCollided && owner != null && owner.owner != null)
		{
			collidingBall.WallMovementEffect(owner.GetPositiveDirectionVector(GetPathPosition() + owner.GetPathPositionCurrentOffset()),owner.owner.inertialSpeed);
		}

		return hasCollided;
	}
	#endregion Collisions

	#region Spores Base

	public void SpreadSpores(float sporeSpreadRadius)
	{
		SpreadSpores(sporeSpreadRadius, 1);
	}
	
	/// <summary>
	/// Gives sporeLayerIncreaseValue spores to every spore collector, brick or level element, within
	/// the radius of this brick, and shows sporeSpreadPrefab there when set.
	/// </summary>
	public void SpreadSpores(float sporeSpreadRadius, int sporeLayerIncreaseValue)
	{
		bricksManager.SpreadSpores(_transform.position, sporeSpreadRadius, sporeLayerIncreaseValue, sporeSpreadPrefab);
	}

	#endregion

	#region IElemenentOnPath Accessors
	
	public Transform GetTransform()
	{
		return _transform;
	}
	
	public Rigidbody GetRigidbody()
	{
		return _rigidbody;
	}

	public float GetPathPosition()
	{
		return position;
	}
	#endregion IElementOnPath Accessors

}
