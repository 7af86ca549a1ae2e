/*
 * Charges an activation load while the bricks manager's inertial speed stays high and, once fully
 * charged, captures balls inside its orbital sphere and carries them around its centre on a
 * circle. ManualUpdate, registered on GameManager.manager.OnUpdate by Init, raises or lowers
 * activationLoad every frame. The setter clamps the load and, when it crosses durationOfActivation
 * in either direction, activates or deactivates the orbiter and toggles the active-state
 * particles. Balls already inside at activation are swept in by ActivateOrbiter, and later
 * arrivals are caught by the orbital trigger. The same update eases a translated object and a
 * loaded object from speed and load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BallOrbiter : LevelElement
	, IBallInfluence
{
	// References
	public GraphicalOnlyGameObject translatedGraphicalObject;
	
	public GraphicalOnlyGameObject loadedGraphicalObject;
	/// <summary>
	/// This is the smoothed scale of the loaded object. It starts at 0, so the object begins
	/// hidden.
	/// </summary>
	protected float loadedGraphicalObject_Scale = 0f;
	
    public DynamicDiskWithBorderMesh dynamicDiskWithBorderMesh;
	
	public List< ParticleSystem > activeStateParticleSystems;
	public float[] activeStateParticleSystems_NumberOfParticles;
	
	public List< Ball_Base > ballsUnderInfluence;
	
	/// <summary>
	/// Once written through the setter, the load stays within 0..durationOfActivation.
	/// </summary>
	private float _activationLoad = 0f;
	public bool activeObritalEffect
	{
		get
		{
			// Exact equality works because the setter clamps to durationOfActivation, so a full
			// load stores exactly that value.
			return _activationLoad == durationOfActivation;
		}
	}
	/// <summary>
	/// This is the number of seconds of high speed needed to charge fully, since loading adds
	/// Time.deltaTime per frame.
	/// </summary>
	[ Range( 0f, 5f ) ]
	public float durationOfActivation = 1f;
	protected float activationLoad
	{
		get
		{
			return _activationLoad;
		}
		set
		{
			float oldValue = _activationLoad;
			// Example with duration 1: old value 0.98 plus 0.03 gives 1.01, which is clamped to
			// 1.0 and activates. A later drop to 0.98 deactivates.
			_activationLoad = Mathf.Clamp( value, 0f, durationOfActivation );
			if( oldValue != _activationLoad )
			{
				// Side effects happen only on these two crossings. Changes that stay below full do
				// nothing else.
				if( ( oldValue < durationOfActivation )
				 && ( _activationLoad == durationOfActivation ) )
				{
					ActivateOrbiter();
					SetParticleEmissionActive( true );
				}
				else if( ( oldValue == durationOfActivation )
				 && ( _activationLoad < durationOfActivation ) )
				{
					DesactivateOrbiter();
					SetParticleEmissionActive( false );
				}
			}
		}
	}
	// Activity Thresholds
	public float speedThresholdForUnloading = 2f;
	/// <summary>
	/// Above this absolute speed the load grows. Between the two thresholds it decays by
	/// slowUnloadingCoef per second, and below speedThresholdForUnloading it decays by
	/// fastUnloadingCoef.
	/// </summary>
	public float speedThresholdForLoading = 10f;
	public float slowUnloadingCoef = 1f;
	public float fastUnloadingCoef = 1f;
	
	// Editor Variables
	public float radius = 2f;
	/// <summary>
	/// When true, the orbital path is applied only on steps where the ball would move farther from
	/// the centre. On other steps the ball moves straight.
	/// </summary>
	public bool catchOrbitalBallsOnlyWhenLeaving = false;
	
	public float colliderRadiusOffset = -0.25f;
	
	public float translatedGraphicalObject_MinValueY = 0.9f;
	public float translatedGraphicalObject_MaxValueY = 0.9f;
	/// <summary>
	/// The strong rate is used when rising to Max at high speed or returning to Min while inactive.
	/// The weak rate applies while active below the loading threshold.
	/// </summary>
	public float translatedGraphicalObject_StrongLerpY = 10f;
	public float translatedGraphicalObject_WeakLerpY = 1f;
	
	[ Range( 0.001f, 0.999f ) ]
	public float loadedGraphicalObject_MinRelativeLoadForShow = 0.9f;
	public float loadedGraphicalObject_ScaleLerp = 5f;
	
	public ColliderMessageDelegate physicalCollider;
	public ColliderMessageDelegate orbitalCollider;
	
	
	void IBallInfluence.AddBallUnderInfluence( Ball_Base ball )
	{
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
		
		// Without a manager, only an error is logged and the orbiter never updates.
		if( GameManager.manager != null )
		{
			GameManager.manager.OnUpdate += ManualUpdate;
		}
		else
		{
			Debug.LogError( "GameManager.manager is null" );
		}
		
		// Starts inactive: any listed balls are freed and the particles are zeroed before the
		// first frame.
		DesactivateOrbiter();
		
		SetParticleEmissionActive( false );
		
		if( loadedGraphicalObject != null )
		{
			loadedGraphicalObject.Hide();
		}
		
		RebuildAccordingRadius();
	}
	
	public void ManualUpdate()
	{
		float inertialAbsoluteSpeed = Mathf.Abs( bricksManager.inertialSpeed );
		
		// Once full, a speed between the two thresholds causes no decay; only a speed below
		// speedThresholdForUnloading drains the load. Particles emit only above the loading
		// threshold.
		if( activationLoad >= durationOfActivation )
		{
			if( inertialAbsoluteSpeed > speedThresholdForLoading )
			{
				SetParticleEmissionActive( true );
			}
			else
			{
				SetParticleEmissionActive( false );
			}
			
			if( inertialAbsoluteSpeed < speedThresholdForUnloading )
			{
				activationLoad -= Time.deltaTime * fastUnloadingCoef;
			}
		}
		else
		{
			if( inertialAbsoluteSpeed > speedThresholdForLoading )
			{
				activationLoad += Time.deltaTime;
			}
			else if( inertialAbsoluteSpeed > speedThresholdForUnloading )
			{
				activationLoad -= Time.deltaTime * slowUnloadingCoef;
			}
			else
			{
				activationLoad -= Time.deltaTime * fastUnloadingCoef;
			}
		}
		
		if( translatedGraphicalObject != null )
		{
			// This starting value is overwritten in every branch below.
			float newYValue = translatedGraphicalObject_MinValueY;
			if( activeObritalEffect )
			{
				if( inertialAbsoluteSpeed > speedThresholdForLoading )
				{
					newYValue = Mathf.Lerp( translatedGraphicalObject._transform.localPosition.y, translatedGraphicalObject_MaxValueY, Time.deltaTime * translatedGraphicalObject_StrongLerpY );
				}
				else
				{
					// Example with thresholds 2 and 10 and speed 6: InverseLerp gives 0.5, which
					// is eased and mapped between MinValueY and MaxValueY. With both defaults at
					// 0.9, the target is 0.9 whatever the speed.
					newYValue = Mathf.Lerp( translatedGraphicalObject._transform.localPosition.y, Mathf.Lerp( translatedGraphicalObject_MinValueY, translatedGraphicalObject_MaxValueY, Easing.Linear.easeIn( Mathf.InverseLerp( speedThresholdForUnloading, speedThresholdForLoading, Mathf.Abs( bricksManager.inertialSpeed ) ) ) ), Time.deltaTime * translatedGraphicalObject_WeakLerpY );
				}
			}
			else
			{
				newYValue = Mathf.Lerp( translatedGraphicalObject._transform.localPosition.y, translatedGraphicalObject_MinValueY, Time.deltaTime * translatedGraphicalObject_StrongLerpY );
			}
			translatedGraphicalObject._transform.localPosition = new Vector3( translatedGraphicalObject._transform.localPosition.x, newYValue, translatedGraphicalObject._transform.localPosition.z );
		}
		
		if( loadedGraphicalObject != null )
		{
			float minVisibleScale = 0.001f;
			
			float oldValue = loadedGraphicalObject_Scale;
			// Example with duration 1, load 0.95 and show threshold 0.9: (0.95 - 0.9) / 0.1 = 0.5.
			// Below 0.9 of full load the raw ratio is negative.
			loadedGraphicalObject_Scale = Mathf.Lerp( loadedGraphicalObject_Scale, Easing.Linear.easeIn( (  _activationLoad / durationOfActivation - loadedGraphicalObject_MinRelativeLoadForShow ) / ( 1f - loadedGraphicalObject_MinRelativeLoadForShow ) ), loadedGraphicalObject_ScaleLerp * Time.deltaTime );
			// The Max keeps localScale at 0.001 or more, so the scale never becomes zero or
			// negative. Visibility is switched separately by Show and Hide.
			loadedGraphicalObject._transform.localScale = Vector3.one * Mathf.Max( loadedGraphicalObject_Scale, minVisibleScale );
			
			// Show and Hide are called only when the smoothed scale crosses minVisibleScale, not
			// every frame.
			if( ( loadedGraphicalObject_Scale >= minVisibleScale ) && ( oldValue < minVisibleScale ) )
			{
				loadedGraphicalObject.Show();
			}
			else if( ( loadedGraphicalObject_Scale < minVisibleScale ) && ( oldValue >= minVisibleScale ) )
			{
				loadedGraphicalObject.Hide();
			}
		}
	}
	
	
	
	[ContextMenu("Rebuild According Radius")]
	public void RebuildAccordingRadius()
	{
		if( dynamicDiskWithBorderMesh != null )
		{
			dynamicDiskWithBorderMesh.SetDiskSize( radius );
		}
		
		if( ( orbitalCollider != null ) && ( orbitalCollider._collider != null ) && ( orbitalCollider._collider is SphereCollider ) )
		{
			( orbitalCollider._collider as SphereCollider ).radius = radius + colliderRadiusOffset;
		}
	}
	
	protected void SetParticleEmissionActive( bool activate = true )
	{
		// Stops at the shorter of the list and the rate array.
		for( int i = 0; ( i < activeStateParticleSystems.Count ) && ( i < activeStateParticleSystems_NumberOfParticles.Length ); i++ )
		{
			if( activeStateParticleSystems[ i ] != null )
			{
				if( activate )
				{
					activeStateParticleSystems[ i ].emissionRate = activeStateParticleSystems_NumberOfParticles[ i ];
				}
				else
				{
					activeStateParticleSystems[ i ].emissionRate = 0f;
				}
			}
		}
	}
	
	
	public void ActivateOrbiter()
	{
		List< Ball_Base > balls = Balls_GameManager.manager.balls;
		Vector3 selfPosition = _transform.position;
		if( balls.Count( ) > 0 )
		{
			// Requires orbitalCollider to hold a SphereCollider, because the cast result is used
			// without a check. Both sides of the test are squared, which avoids a square root per
			// ball.
			float detectionRadius = ( orbitalCollider._collider as SphereCollider ).radius;
			detectionRadius *= detectionRadius;
			for( int i = 0; i < balls.Count; i++ )
			{
				Ball_Base ball = balls[ i ];
				if( Vector3.SqrMagnitude( ball._transform.position -  selfPosition ) < detectionRadius )
				{
                    ball.TryToPutUnderInfluence( Ball_Base.InfluenceType.ORBITAL, BallInfluencedMove, influenceObject: this );
				}
			}
		}
	}
	public void DesactivateOrbiter()
	{
		// Walks backward so that entries removed from ballsUnderInfluence during the loop do not
		// shift the indices still to be visited.
		for( int i = ballsUnderInfluence.Count - 1; i >= 0; i-- )
		{
			Ball_Base ball = ballsUnderInfluence[ i ];
			ball.TryToFreeFromInfluence( this );
		}
	}
	
	protected void BallInfluencedMove( Ball_Base ball )
	{
		float stepValue = ball.GetStepValue();
		Vector3 motionStep = ball.velocityDirection * stepValue;
		Vector3 localPos = ball._transform.position;
		Vector3 nextPos = motionStep + localPos;
		
		Vector3 orbiterPosition = _transform.position;
		
		Vector3 curDiffPos = localPos - orbiterPosition;
		Vector3 nextDiffPos = nextPos - orbiterPosition;
		float curDiffDistance = curDiffPos.magnitude;
		float nextDiffDistance = nextDiffPos.magnitude;
		Vector3 newPos = nextPos;
		// The ball's offset is rotated about the centre by the arc angle step / distance. For
		// example, a step of 0.1 at distance 2 gives 0.05 rad, about 2.86°. The axis is the cross
		// product of the outward direction and the velocity, so the rotation keeps the ball's
		// current sense of travel.
		if( ( ! catchOrbitalBallsOnlyWhenLeaving ) || ( curDiffDistance < nextDiffDistance ) )
		{
			Vector3 curDiffDirection = curDiffPos / curDiffDistance;
			Vector3 filterQuaternionAxis = Vector3.Cross( curDiffDirection, ball.velocityDirection );
			Quaternion filterQuaternion = Quaternion.AngleAxis( stepValue / curDiffDistance * Mathf.Rad2Deg, filterQuaternionAxis );
			
			// The new velocity is the tangent, axis × radial. If the velocity is parallel to the
			// radial direction, the axis is zero, the tangent is zero, and the old direction is
			// kept.
			Vector3 newVelocityDirection = Vector3.Cross( filterQuaternionAxis, curDiffDirection ).normalized;
			if( newVelocityDirection != Vector3.zero )
			{
				ball.velocityDirection = newVelocityDirection;
			}
			// Rotating the offset keeps the ball at curDiffDistance from the centre.
			newPos = filterQuaternion * curDiffPos + orbiterPosition;
			
			ball.velocityDirection.Normalize();
		}
		
		// A ball on fixed update is moved through its rigidbody. Otherwise it is moved by
		// translating its transform by the position difference.
		if( ball.useFixedUpdate )
		{
			ball._rigidbody.MovePosition( newPos );
		}
		else
		{
			ball._transform.Translate( newPos - localPos );
		}
	}

	protected virtual void InitCollisions()
	{
		if( physicalCollider != null )
		{
			physicalCollider.onTriggerEnterDelegate += OnBallPhysicalTriggerEnter;
		}
		if( orbitalCollider != null )
		{
			// Only entry is handled here. Balls are released when DesactivateOrbiter runs.
			orbitalCollider.onTriggerEnterDelegate += OnBallOrbitalTriggerEnter;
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
		// Entries are caught only while fully loaded.
		if( activeObritalEffect )
		{
			if( other.gameObject.layer == LayerMask.NameToLayer("Ball") )
			{
				Ball_Base throwedBall = other.gameObject.GetComponentInChildren<Ball_Base>();
				if( DebugHelper.AssertNotNull( throwedBall, "collidingBall", "Ball_Base", this ) )
				{
                    throwedBall.TryToPutUnderInfluence( Ball_Base.InfluenceType.ORBITAL, BallInfluencedMove, influenceObject: this );
				}
			}
		}
	}
}
