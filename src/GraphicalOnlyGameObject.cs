using UnityEngine;

/// <summary>
/// The visual part of an element: its renderers and its children's, shown or hidden together.
/// Usable before its own Start (callers switch it from their Awake).
/// </summary>
public class GraphicalOnlyGameObject : MonoBehaviour_CustomBase {

	private Renderer[] __renderers;
	/// <summary>Its and its children's renderers, inactive ones included, found on first use.</summary>
	public Renderer[] _renderers {
		get {
			if (__renderers == null) {
				__renderers = GetComponentsInChildren<Renderer>(true);
			}
			return __renderers;
		}
	}

	public void Show() {
		SetRenderersEnabled(true);
	}

	public void Hide() {
		SetRenderersEnabled(false);
	}

	public void SetSharedMaterial(Material material) {
		for (int i = 0; i < _renderers.Length; i++) {
			_renderers[i].sharedMaterial = material;
		}
	}

	protected void SetRenderersEnabled(bool isEnabled) {
		for (int i = 0; i < _renderers.Length; i++) {
			_renderers[i].enabled = isEnabled;
		}
	}
}
