using UnityEngine;
using System;

/// <summary>
/// Passes the trigger messages of its own collider on to the delegates that other scripts set.
/// </summary>
public class ColliderMessageDelegate : MonoBehaviour_CustomBase {

	public Action<Collider> onTriggerEnterDelegate;
	public Action<Collider> onTriggerStayDelegate;
	public Action<Collider> onTriggerExitDelegate;

	private Collider __collider;
	public Collider _collider {
		get {
			if (__collider == null) {
				__collider = GetComponent<Collider>();
			}
			return __collider;
		}
	}

	protected void OnTriggerEnter(Collider other) {
		if (onTriggerEnterDelegate != null) {
			onTriggerEnterDelegate(other);
		}
	}

	protected void OnTriggerStay(Collider other) {
		if (onTriggerStayDelegate != null) {
			onTriggerStayDelegate(other);
		}
	}

	protected void OnTriggerExit(Collider other) {
		if (onTriggerExitDelegate != null) {
			onTriggerExitDelegate(other);
		}
	}
}
