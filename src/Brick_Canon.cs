/*
 * Holds a ball that hits it, then fires it back out. HasCollided puts the ball under a STICKY
 * influence with this brick, and AddBallUnderInfluence records it as stickedBall. ManualUpdate
 * runs each frame through GameManager.OnUpdate; it fills stickingLoad over timeToLoad seconds and
 * then asks the ball to leave. RemoveBallUnderInfluence then sets the ball's exit direction and
 * speed and clears stickedBall.
 */
using UnityEngine;

/// <summary>
/// Brick_ canon : lorsqu'une balle rentre en collision avec la brick, la balle adoptera la vélocité de la canon ::
/// Lorsque la balle sort, elle gagne des points de bonus.
/// </summary>
public class Brick_Canon : Brick_Base, IBallInfluence
{	
	/// <summary>
	/// Scales targetSpeed on exit: a targetSpeed of 10 with the default 2.0 leaves at speed 20.
	/// </summary>
	[Range(0.0001f,100)]
	public float stickingBallSpeedMultiplier = 2.0f;
	/// <summary>
	/// Seconds a ball is held; the lower bound keeps the division in ManualUpdate away from zero.
	/// </summary>
	[Range(0.0001f,100)]
	public float timeToLoad = 2.0f;

	public string collisionParticlesPrefabCode;
	public string expulsionParticlesPrefabCode;
	public string stickingLoadParticlesPrefabCode;

	protected Ball_Base stickedBall = null;
	protected float stickingLoad = 0.0f;

    void IBallInfluence.AddBallUnderInfluence(Ball_Base ball)
    {
		stickedBall = ball;

		Vector3 localForward = _transform.TransformDirection(0.0f,0.0f,1.0f);
		Vector3 localRight = _transform.TransformDirection(1.0f,0.0f,0.0f);
		Vector3 position = _transform.position;
		Vector3 positionBall = stickedBall._transform.position;
		Vector3 deltaPosition = positionBall - position;
		float localDeltaZ = Vector3.Dot(localForward,deltaPosition);
		float localDeltaX = Vector3.Dot(localRight,deltaPosition);

		Vector3 directionExpulsion = Vector3.zero;
		// Beyond either half-width edge, the exit points from that edge's midpoint to the ball:
		// with xSize 2 and the ball at local x 1.5, it points away from local x 1. Otherwise it
		// points straight forward if the ball is at or past the front half-depth, else straight
		// back.
		if(localDeltaX > xSize * 0.5f)
		{
			directionExpulsion = (positionBall - (localRight * xSize * 0.5f + position)).normalized;
		}
		else if(localDeltaX < -xSize * 0.5f)
		{
			directionExpulsion = (positionBall - (-localRight * xSize * 0.5f + position)).normalized;;			
		}
		else if(localDeltaZ >= zSize * 0.5f)
		{
			directionExpulsion = _transform.TransformDirection(Vector3.forward);
		}
		else
		{
			directionExpulsion = _transform.TransformDirection(-Vector3.forward);			
		}

		// The particles are parented to the brick, so position and rotation are given in its local
		// space: halfway between ball and brick, facing the exit direction.
		GameObjectPoolManager.manager.CreateNewInstanceOf(stickingLoadParticlesPrefabCode,_transform.InverseTransformPoint((stickedBall._transform.position + _transform.position) * 0.5f),Quaternion.LookRotation(_transform.InverseTransformDirection(directionExpulsion)).eulerAngles,Vector3.one,_transform);
    }

    /// <summary>
    /// Reads stickedBall rather than the ball argument, so AddBallUnderInfluence must have run
    /// first; the exit is recomputed from where the ball is at release.
    /// </summary>
    void IBallInfluence.RemoveBallUnderInfluence(Ball_Base ball)
    {
		stickingLoad = 0.0f;

		Vector3 localForward = _transform.TransformDirection(0.0f,0.0f,1.0f);
		Vector3 localRight = _transform.TransformDirection(1.0f,0.0f,0.0f);
		Vector3 position = _transform.position;
		Vector3 positionBall = stickedBall._transform.position;
		Vector3 deltaPosition = positionBall - position;
		float localDeltaZ = Vector3.Dot(localForward,deltaPosition);
		float localDeltaX = Vector3.Dot(localRight,deltaPosition);

		Vector3 directionExpulsion = Vector3.zero;
		if(localDeltaX > xSize * 0.5f)
		{
			directionExpulsion = (positionBall - (localRight * xSize * 0.5f + position)).normalized;
		}
		else if(localDeltaX < -xSize * 0.5f)
		{
			directionExpulsion = (positionBall - (-localRight * xSize * 0.5f + position)).normalized;;			
		}
		else if(localDeltaZ >= zSize * 0.5f)
		{
			directionExpulsion = _transform.TransformDirection(Vector3.forward);
		}
		else
		{
			directionExpulsion = _transform.TransformDirection(-Vector3.forward);			
		}

		stickedBall.velocityDirection = directionExpulsion;
		stickedBall.SetSpeed(stickedBall.targetSpeed * stickingBallSpeedMultiplier);
		GameObjectPoolManager.manager.CreateNewInstanceOf(expulsionParticlesPrefabCode,(stickedBall._transform.position + _transform.position) * 0.5f,Quaternion.LookRotation(directionExpulsion).eulerAngles);

		stickedBall = null;
    }

    protected override void Awake()
	{
		base.Awake();
		GameManager.manager.OnUpdate += ManualUpdate;
	}


	public override void OnDestroy()
	{
		GameManager.manager.OnUpdate -= ManualUpdate;

		base.OnDestroy();
	}
	
	protected void ManualUpdate()
	{
		if(stickedBall != null)
		{
			// Release comes one frame after the load reaches 1: with timeToLoad 2 at 60 fps, each
			// frame adds about 0.0083, so the ball is held for about two seconds.
			if(stickingLoad >= 1.0f)
			{
				stickedBall.TryToFreeFromInfluence(this);
			}
			else
			{
				stickingLoad = Mathf.Clamp01(stickingLoad + Time.deltaTime / timeToLoad);
			}
		}
		else
		{
			stickingLoad = 0.0f;
		}
	}

    public override void HasCollided(Ball_Base collidingBall = null)
    {
        base.HasCollided(collidingBall);

		if(collidingBall != null)
		{
			if(!string.IsNullOrEmpty(collisionParticlesPrefabCode))
			{
				GameObjectPoolManager.manager.CreateNewInstanceOf(collisionParticlesPrefabCode,(collidingBall._transform.position + _transform.position) * 0.5f,Quaternion.LookRotation(collidingBall._transform.position - _transform.position).eulerAngles);
			}

			collidingBall.HitStopCombo();

			// Only one ball is held at a time; any other ball that hits meanwhile only gets the
			// particles and the combo stop.
			if(stickedBall == null && bricksManager != null)
			{
				collidingBall.TryToPutUnderInfluence(Ball_Base.InfluenceType.STICKY,NoMove,_transform,this);
			}
		}
    }

	public void NoMove(Ball_Base ball)
	{
	}
   
}
