using UnityEngine;

/// <summary>
/// Base of the objects that GameObjectPoolManager hands out: Init tells it the code it was made
/// from, then Activate starts it.
/// </summary>
public class PoolableObject : MonoBehaviour_CustomBase {

	/// <summary>The pool code this object was made from (empty when instantiated directly).</summary>
	public string prefabCode { get; protected set; }

	public virtual void Init(string prefabCode) {
		this.prefabCode = prefabCode;
	}

	/// <summary>Makes the object live; subclasses start their own behaviour here.</summary>
	public virtual void Activate() {
		gameObject.SetActive(true);
	}
}
