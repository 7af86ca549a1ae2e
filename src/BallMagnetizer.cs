/*
 * Steers balls inside an orbital trigger toward or away from this element's centre, with direction
 * and strength taken from the sign and size of the bricks manager's inertial speed. Init wires the
 * collider delegates, registers two per-frame callbacks on GameManager.manager.OnUpdate, and sizes
 * the disk mesh and orbital sphere from radius. When a ball enters the orbital trigger it is
 * offered BallInfluencedMove as its move callback, and it is released again on exit. The
 * IBallInfluence members keep ballsUnderInfluence up to date. The physical trigger bounces balls
 * that are heading inward, and the visuals follow the same inertial speed every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallMagnetizer : LevelElement
	, IBallInfluence
{
	// Editor Variables
	public float radius = 2f;
	
	// References
	public DynamicDiskWithBorderMesh dynamicDiskWithBorderMesh;
	
	/// <summary>
	/// The orbital sphere radius is radius plus this offset, so the defaults give 2 + (-0.25) =
	/// 1.75 and the influence zone is smaller than radius.
	/// </summary>
	public float colliderRadiusOffset = -0.25f;

    public GraphicalOnlyGameObject translatedGraphicalObject;
    /// <summary>
    /// Below this absolute inertial speed the translated object keeps its current Y. At or above
    /// it, its local Y is eased toward a speed-based target.
    /// </summary>
    public float translatedGraphicalObject_MinRelativeSpeedForShow;
    /// <summary>
    /// This is the speed at which the target Y reaches MaxValueY. InverseLerp clamps, so any faster
    /// speed gives the same target.
    /// </summary>
    public float translatedGraphicalObject_MaxRelativeSpeedForShow = 10f;
    public float translatedGraphicalObject_MinValueY = -1.5f;
    public float translatedGraphicalObject_MaxValueY = -0.5f;
    /// <summary>
    /// Multiplied by Time.deltaTime to form the Lerp factor. At 60 fps a value of 10 closes about a
    /// sixth of the remaining gap each frame.
    /// </summary>
    public float translatedGraphicalObject_LerpY = 10f;
    
    
    public List< ParticleSystem > activitySporeParticleSystems;
    /// <summary>
    /// Entry i is the peak emission rate for system i in the matching list. The loops stop at the
    /// shorter of the list and the array.
    /// </summary>
    public float[] activitySporeParticleSystems_NumberOfParticles;
    public List< ParticleSystem > attractionParticleSystems;
    public float[] attractionParticleSystems_NumberOfParticles;
    public List< ParticleSystem > repulsionParticleSystems;
    public float[] repulsionParticleSystems_NumberOfParticles;
    
    /// <summary>
    /// Scales inertial speed into the 0..1 Lerp factor for emission. With 0.1, any speed of 10 or
    /// more gives the full rate.
    /// </summary>
    public float particleEmissionIntensityFromInertialSpeed = 0.1f;
	
	
	public List< Ball_Base > ballsUnderInfluence;
	
	public ColliderMessageDelegate physicalCollider;
	public ColliderMessageDelegate orbitalCollider;
	
	/// <summary>
	/// Scales the maximum turn per frame in radians, which is deltaTime * |inertialSpeed| * this.
	/// </summary>
	public float magneticInfluence = 10f;
	
	
	void IBallInfluence.AddBallUnderInfluence( Ball_Base ball )
	{
		// There is no duplicate check on add.
		ballsUnderInfluence.Add( ball );
	}
	
	void IBallInfluence.RemoveBallUnderInfluence( Ball_Base ball )
	{
		if( ballsUnderInfluence.Contains( ball ) )
		{
			ballsUnderInfluence.Remove( ball );
		}
	}
	
	public override void Init( BricksManager bm )
	{
		base.Init( bm );
		
		InitCollisions();
		
		// GameManager.manager must already be set when Init runs, because it is used here without
		// a null check.
		GameManager.manager.OnUpdate += ManualUpdate_TranslatedObject;
		
		GameManager.manager.OnUpdate += ManualUpdateParticlesEmissionRate;
		
		RebuildAccordingRadius();
	}
	
	
	
	[ContextMenu("Rebuild According Radius")]
	public void RebuildAccordingRadius()
	{
		if( dynamicDiskWithBorderMesh != null )
		{
			dynamicDiskWithBorderMesh.SetDiskSize( radius );
		}
		
		// The type check leaves other collider kinds untouched. Only a SphereCollider gets its
		// radius set.
		if( ( orbitalCollider != null ) && ( orbitalCollider._collider != null ) && ( orbitalCollider._collider is SphereCollider ) )
		{
			( orbitalCollider._collider as SphereCollider ).radius = radius + colliderRadiusOffset;
		}
	}
	
	
	protected void ManualUpdate_TranslatedObject()
	{
        if( ( translatedGraphicalObject != null ) && ( Mathf.Abs( bricksManager.inertialSpeed ) >= translatedGraphicalObject_MinRelativeSpeedForShow ) )
        {
            // Example with MinSpeed 0, MaxSpeed 10 and speed -5: InverseLerp gives 0.5, which is
            // eased and then mapped between MinValueY and MaxValueY. The current Y then moves
            // toward that target by deltaTime * LerpY of the gap.
            float newYValue = Mathf.Lerp( translatedGraphicalObject._transform.localPosition.y, Mathf.Lerp( translatedGraphicalObject_MinValueY, translatedGraphicalObject_MaxValueY, Easing.Linear.easeIn( Mathf.InverseLerp( translatedGraphicalObject_MinRelativeSpeedForShow, translatedGraphicalObject_MaxRelativeSpeedForShow, Mathf.Abs( bricksManager.inertialSpeed ) ) ) ), Time.deltaTime * translatedGraphicalObject_LerpY );
            
            
            // Only Y is replaced; X and Z are kept.
            translatedGraphicalObject._transform.localPosition = new Vector3( translatedGraphicalObject._transform.localPosition.x, newYValue, translatedGraphicalObject._transform.localPosition.z );
        }
	}
    

    public void ManualUpdateParticlesEmissionRate()
    {
        // Repulsion uses the positive inertial speed and attraction the negated one. Mathf.Lerp
        // clamps t to 0..1, so the wrong sign gives 0. Example with speed -8 and factor 0.1:
        // repulsion t = -0.8 gives 0, while attraction t = 0.8 gives 80% of its rate.
        for( int i = 0; ( i < repulsionParticleSystems.Count ) && ( i < repulsionParticleSystems_NumberOfParticles.Length ); i++ )
        {
            if( repulsionParticleSystems[ i ] != null )
            {
                repulsionParticleSystems[ i ].emissionRate = Mathf.Lerp( 0f, repulsionParticleSystems_NumberOfParticles[ i ], bricksManager.inertialSpeed * particleEmissionIntensityFromInertialSpeed );
            }
        }
        for( int i = 0; ( i < attractionParticleSystems.Count ) && ( i < attractionParticleSystems_NumberOfParticles.Length ); i++ )
        {
            if( attractionParticleSystems[ i ] != null )
            {
                attractionParticleSystems[ i ].emissionRate = Mathf.Lerp( 0f, attractionParticleSystems_NumberOfParticles[ i ], -bricksManager.inertialSpeed * particleEmissionIntensityFromInertialSpeed );
            }
        }
        // Spores use the absolute speed, so they emit for either sign. In the example above, |-8|
        // * 0.1 gives 80%.
        for( int i = 0; ( i < activitySporeParticleSystems.Count ) && ( i < activitySporeParticleSystems_NumberOfParticles.Length ); i++ )
        {
            if( activitySporeParticleSystems[ i ] != null )
            {
                activitySporeParticleSystems[ i ].emissionRate = Mathf.Lerp( 0f, activitySporeParticleSystems_NumberOfParticles[ i ], Mathf.Abs( bricksManager.inertialSpeed ) * particleEmissionIntensityFromInertialSpeed );
            }
        }
    }
	
	public void BallInfluencedMove( Ball_Base ball )
	{
        Vector3 magnetPosition = _transform.position;
        Vector3 ballOldPosition = ball._transform.position;
        Vector3 diffPositionToMagnet = ballOldPosition - magnetPosition;
        
        // With positive speed the velocity turns toward the magnet-to-ball vector (away from the
        // centre). With negative speed it turns toward the centre. A magnitude delta of 0 keeps
        // the vector's length, and the turn per frame is capped by the radians limit.
        ball.velocityDirection = Vector3.RotateTowards( ball.velocityDirection, diffPositionToMagnet * Mathf.Sign( bricksManager.inertialSpeed ), Time.deltaTime * Mathf.Abs( bricksManager.inertialSpeed ) * magneticInfluence, 0f );
        ball.velocityDirection.Normalize();
        // Only the direction is steered here; the actual displacement is left to the ball's own
        // NormalMove.
        ball.NormalMove();
	}

	protected virtual void InitCollisions()
	{
		if( physicalCollider != null )
		{
			physicalCollider.onTriggerEnterDelegate += OnBallPhysicalTriggerEnter;
		}
		if( orbitalCollider != null )
		{
			orbitalCollider.onTriggerEnterDelegate += OnBallOrbitalTriggerEnter;
			orbitalCollider.onTriggerExitDelegate += OnBallOrbitalTriggerExit;
		}
	}
	
	public virtual void OnBallPhysicalTriggerEnter( Collider other )
	{
		if( other.gameObject.layer == LayerMask.NameToLayer("Ball") )
		{
			Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
			if( DebugHelper.AssertNotNull( collidingBall, "collidingBall", "Ball_Base", this ) )
			{
                Vector3 normal = collidingBall._transform.position - _transform.position;
                // The ball bounces only while moving toward the centre, which gives a negative dot
                // with the outward normal. A ball already leaving is not reflected again while it
                // is still inside the trigger.
                if( Vector3.Dot( collidingBall.velocityDirection, normal ) < 0f )
                {
                    collidingBall.BounceOnNormal( normal );
                    collidingBall.HitStopCombo();
                }
			}
		}
	}
	public virtual void OnBallOrbitalTriggerEnter( Collider other )
	{
		Debug.Log( "Ball Enter" );
		if( other.gameObject.layer == LayerMask.NameToLayer("Ball") )
		{
			Ball_Base throwedBall = other.gameObject.GetComponentInChildren<Ball_Base>();
			if( DebugHelper.AssertNotNull( throwedBall, "collidingBall", "Ball_Base", this ) )
			{
                // The influence is requested as MAGNETIZER with this object as owner. Whether it
                // is accepted is up to the ball.
                throwedBall.TryToPutUnderInfluence( Ball_Base.InfluenceType.MAGNETIZER, BallInfluencedMove, influenceObject: this );
			}
		}
	}
	public virtual void OnBallOrbitalTriggerExit( Collider other )
	{
		Debug.Log( "Ball Exit" );
		if( other.gameObject.layer == LayerMask.NameToLayer("Ball") )
		{
			Ball_Base outingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
			if( DebugHelper.AssertNotNull( outingBall, "collidingBall", "Ball_Base", this ) )
			{
				// Leaving the orbital sphere is what ends the magnetizer's hold on a ball.
				outingBall.TryToFreeFromInfluence( this );
			}
		}
	}
}
