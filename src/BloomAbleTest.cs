/*
 * Shows a before-bloom state on Init (its particles playing, its graphic shown, the bloom ones
 * stopped and hidden) and swaps to the bloomed state once. Bloom schedules TestBloom after the
 * delay; hasPlannedToBloom and hasBloomed keep the schedule and the swap from running twice. Each
 * particle system and graphic is optional and is skipped when null.
 */
using UnityEngine;

public class BloomAbleTest : LevelElement, IBloomAble {

	protected bool hasPlannedToBloom = false;
	protected bool hasBloomed = false;
	
	public ParticleSystem beforeBloomParticleSystem;
	public ParticleSystem bloomParticleSystem;

	public GraphicalOnlyGameObject beforeBloomGraphicalObject;
	public GraphicalOnlyGameObject bloomGraphicalObject;

	public float bloomAbleRadius = 0.25f;

	public override void Init (BricksManager bm) {
		bricksManager = bm;

		// TeaPot
		if(beforeBloomParticleSystem != null) {
			beforeBloomParticleSystem.Play();
		}
		if(beforeBloomGraphicalObject != null) {
			beforeBloomGraphicalObject.Show();
		}
		
		// Flower
		if(bloomParticleSystem != null) {
			bloomParticleSystem.Stop();
		}
		if(bloomGraphicalObject != null) {
			bloomGraphicalObject.Hide();
		}
	}

	/// <summary>
	/// Returns true only for the first call. For example, Bloom(1.5f) then Bloom(0) return true
	/// then false, and the swap happens 1.5 s after the first call. Invoke finds TestBloom by its
	/// name, so renaming that method breaks the delayed call.
	/// </summary>
	public bool Bloom(float delay = 0) {
		Debug.Log("TestBloom with delay : " + delay);
		if (!hasPlannedToBloom) {
			hasPlannedToBloom = true;
			Invoke("TestBloom", delay);
			return true;
		}
		return false;
	}
	public float GetBloomAbleRadius () {
		return bloomAbleRadius;
	}

	protected void TestBloom () {
		Debug.Log ("TestBloom called");
		if (!hasBloomed) {
			hasBloomed = true;
			// TeaPot
			if(beforeBloomParticleSystem != null) {
				beforeBloomParticleSystem.Stop();
			}
			if(bloomParticleSystem != null) {
				bloomParticleSystem.Play();
			}
			if(beforeBloomGraphicalObject != null) {
				beforeBloomGraphicalObject.Hide();
			}
			
			// Flower
			if(bloomGraphicalObject != null) {
				bloomGraphicalObject.Show();
			}
		}

	}
}
