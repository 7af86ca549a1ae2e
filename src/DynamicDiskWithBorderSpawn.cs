using UnityEngine;

/// <summary>
/// A disk that, once activated, grows from nothing to targetSize over animationDuration, then stays.
/// targetSize may be set right after Activate: it is read each frame.
/// </summary>
public class DynamicDiskWithBorderSpawn : PoolableObject {

	public float targetSize = 1f;
	/// <summary>Seconds of growth (scaled time).</summary>
	public float animationDuration = 0.5f;

	/// <summary>The disk to grow; found in itself or its children when not set.</summary>
	public DynamicDiskWithBorderMesh diskMesh = null;

	protected bool isGrowing = false;
	protected float growthTime = 0f;

	public override void Activate() {
		base.Activate();
		if (diskMesh == null) {
			diskMesh = GetComponentInChildren<DynamicDiskWithBorderMesh>();
		}
		growthTime = 0f;
		isGrowing = true;
		diskMesh.SetDiskSize(0f);
	}

	protected void Update() {
		if (isGrowing) {
			growthTime += Time.deltaTime;
			float progress = animationDuration > 0f ? Mathf.Clamp01(growthTime / animationDuration) : 1f;
			diskMesh.SetDiskSize(progress * targetSize);
			isGrowing = progress < 1f;
		}
	}
}
