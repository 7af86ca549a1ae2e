/*
 * A trigger zone that removes any ball on the Ball layer that enters it, first spawning pooled
 * particles parented to the zone.
 */
using UnityEngine;

public class KillBallZoneOriented : MonoBehaviour_CustomBase {

    public string killBallParticlesPrefabCode;


	public void OnTriggerEnter( Collider other )
	{
		if( other.gameObject.layer == LayerMask.NameToLayer("Ball") )
		{
			Ball_Base collidingBall = other.gameObject.GetComponentInChildren<Ball_Base>();
			if( DebugHelper.AssertNotNull( collidingBall, "collidingBall", "Brick", this ) )
			{
                // The ball position is converted to zone-local space because the particle instance
                // is parented to _transform. It is spawned with zero rotation.
                GameObjectPoolManager.manager.CreateNewInstanceOf( killBallParticlesPrefabCode, _transform.InverseTransformPoint( collidingBall._transform.position ), Vector3.zero, _transform );
                WallBreaker_Level_GameManager.manager.DestroyBall( collidingBall );
			}
		}
	}
}
