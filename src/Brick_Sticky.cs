/*
 * A brick that holds a ball that hits it until the slider input ends, then launches it away.
 * HasCollided requests a STICKY influence using the empty NoMove callback, and
 * AddBallUnderInfluence stores that ball in stickedBall, so one ball is held at a time.
 * ManualUpdate, subscribed in Awake and removed in OnDestroy, frees the ball on the last frame of
 * input. RemoveBallUnderInfluence then picks the launch direction, resets the ball's speed and
 * spawns expulsion particles.
 */
using UnityEngine;

public class Brick_Sticky : Brick_Base
	, IBallInfluence
{
	public string collisionParticlesPrefabCode;
	public string expulsionParticlesPrefabCode;
	
    protected Ball_Base stickedBall;
	
	
	void IBallInfluence.AddBallUnderInfluence( Ball_Base ball )
	{
		stickedBall = ball;
	}
	
	void IBallInfluence.RemoveBallUnderInfluence( Ball_Base ball )
	{
        // Direction Rebond
        Vector3 normalXYPlan = _transform.TransformDirection( 0f, 0f, 1f );
        Vector3 normalYZPlan = _transform.TransformDirection( 1f, 0f, 0f );
        Vector3 objectPos = _transform.position;
        // Requires stickedBall to be set when removal runs.
        Vector3 ballPos = stickedBall._transform.position;
        Vector3 localBallPos = ballPos - objectPos;
        float distFromXYPlan = Vector3.Dot( normalXYPlan, localBallPos );
        float distFromYZPlan = Vector3.Dot( normalYZPlan, localBallPos );
        
        Vector3 newDir = Vector3.zero;
        // A ball past either end along local X is launched outward from that end point. Otherwise
        // it is launched along local forward or backward, depending on its side of the XY plane.
        // Example with xSize 2 and the ball at local x 1.5: 1.5 > 1, so the direction runs from
        // the +X end point to the ball.
        if( distFromYZPlan > xSize / 2f )
        {
            newDir = ( ballPos - ( ( normalYZPlan * xSize / 2f ) + objectPos ) ).normalized;
        }
        else if( distFromYZPlan < -xSize / 2f )
        {
            newDir = ( ballPos - ( ( -normalYZPlan * xSize / 2f ) + objectPos ) ).normalized;
        }
        else if( distFromXYPlan >= 0f )
        {
            newDir = _transform.TransformDirection( Vector3.forward );
        }
        else
        {
            newDir = -_transform.TransformDirection( Vector3.forward );
        }
        
		stickedBall.velocityDirection = newDir;
		// The speed is reset to the ball's targetSpeed.
		stickedBall.SetSpeed( stickedBall.targetSpeed * 1f );
		GameObjectPoolManager.manager.CreateNewInstanceOf( expulsionParticlesPrefabCode, ( ballPos + objectPos ) / 2f, Quaternion.LookRotation( newDir ).eulerAngles );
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
        if( ( stickedBall != null ) && ( bricksManager != null ) && ( bricksManager.sliderInput != null ) && ( bricksManager.sliderInput.isLastFrameOfInput ) )
		{
			stickedBall.TryToFreeFromInfluence( this );
        }
	}
	
	public override void HasCollided( Ball_Base collidingBall = null )
	{
		base.HasCollided( collidingBall );
		
		if( collidingBall != null )
		{
            if( !string.IsNullOrEmpty( collisionParticlesPrefabCode ) )
            {
                GameObjectPoolManager.manager.CreateNewInstanceOf( collisionParticlesPrefabCode, ( collidingBall._transform.position + _transform.position ) / 2f, Quaternion.LookRotation( collidingBall._transform.position - _transform.position ).eulerAngles );
            }
            
			collidingBall.HitStopCombo();
			
            // A ball that hits while another is held is not captured.
            if( ( stickedBall == null ) && ( bricksManager != null ) )
            {
                collidingBall.TryToPutUnderInfluence( Ball_Base.InfluenceType.STICKY, NoMove, _transform, this );
            }
		}
	}
    
    /// <summary>
    /// The empty move callback keeps the held ball in place.
    /// </summary>
    public void NoMove( Ball_Base ball )
    {
    }
}
