/*
 * A brick that rate-limits its hits and spawns particles on each one. Awake routes the collider's
 * trigger-stay events to OnTriggerEnter, so a ball lingering inside keeps reporting contact.
 * CanCollide then lets a hit through at most once every minimalDurationBetweenTwoTriggerEvent
 * seconds.
 */
using UnityEngine;

public class Brick_Unbreakable : Brick_Base
{
	public string collisionParticlesPrefabCode;
	
	public float minimalDurationBetweenTwoTriggerEvent = 0.1f;
	/// <summary>
	/// Starting at -100 lets the first hit after startup pass the time check.
	/// </summary>
	protected float lastTimeTriggerEvent = -100f;
	
	
	protected override void Awake()
	{
		base.Awake();
		
		brickCollider.onTriggerStayDelegate += OnTriggerEnter;
	}
	
	public override bool CanCollide()
	{
		return ( base.CanCollide() )
		  && ( Time.time - lastTimeTriggerEvent > minimalDurationBetweenTwoTriggerEvent );
	}
	public override void HasCollided( Ball_Base collidingBall = null )
	{
		base.HasCollided( collidingBall );
		
		// This timestamp opens the next cooldown window that CanCollide checks.
		lastTimeTriggerEvent = Time.time;
		
		if( collidingBall != null )
		{
			collidingBall.HitStopCombo();
			
            
            
            if( !string.IsNullOrEmpty( collisionParticlesPrefabCode ) )
            {
                GameObjectPoolManager.manager.CreateNewInstanceOf( collisionParticlesPrefabCode, ( collidingBall._transform.position + _transform.position ) / 2f, Quaternion.LookRotation( collidingBall._transform.position - _transform.position ).eulerAngles );
            }
		}
	}
}
