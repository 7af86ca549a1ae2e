using UnityEngine;

/// <summary>
/// Base of the game's behaviours: caches the Transform and the Rigidbody on first use.
/// Declares no Unity message, so subclasses may declare Awake, Start... without override,
/// and the caches work before Awake and in edit mode (ContextMenu code).
/// </summary>
public class MonoBehaviour_CustomBase : MonoBehaviour
{
	private Transform __transform;
	public Transform _transform
	{
		get
		{
			if (__transform == null)
			{
				__transform = transform;
			}
			return __transform;
		}
	}

	private Rigidbody __rigidbody;
	public Rigidbody _rigidbody
	{
		get
		{
			if (__rigidbody == null)
			{
				__rigidbody = GetComponent<Rigidbody>();
			}
			return __rigidbody;
		}
	}
}
