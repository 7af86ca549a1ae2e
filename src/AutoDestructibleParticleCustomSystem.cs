using UnityEngine;

/// <summary>
/// A particle effect that plays once activated and destroys its GameObject after its lifetime.
/// </summary>
public class AutoDestructibleParticleCustomSystem : PoolableObject {

	/// <summary>Seconds from Activate to the destruction of the GameObject.</summary>
	public float lifetime = 2f;
	/// <summary>The radius that the effect covers at scale 1.</summary>
	public float radiusForUnitScale = 1f;

	/// <summary>Scales the effect so that it covers that radius.</summary>
	public void SetParticleShapeScale(float radius) {
		_transform.localScale = Vector3.one * (radius / radiusForUnitScale);
	}

	/// <summary>Plays its particle systems and its children's.</summary>
	public override void Activate() {
		base.Activate();
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleSystems.Length; i++) {
			particleSystems[i].Play();
		}
		Destroy(gameObject, lifetime);
	}
}
