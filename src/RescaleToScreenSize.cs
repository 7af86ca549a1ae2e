using UnityEngine;

public class RescaleToScreenSize : MonoBehaviour {

	public float refScreenRatio; // the ratio for wich the element's scale should be equal to 1

	void Start () {
		// Width factor is the current aspect over the reference one; e.g. 16:9 screen against a
		// 4:3 reference gives 1.778 / 1.333 = 1.333.
		float coefScaleElt = (float)Screen.width/(float)Screen.height / refScreenRatio; //multiply the scale of this element with this number
		Debug.Log ("COEF: " + coefScaleElt);
		// Only x is stretched, so height and depth stay as authored.
		transform.localScale = new Vector3 (transform.localScale.x * coefScaleElt, transform.localScale.y, transform.localScale.z); // change element scale
		// Removes only this component once, after the scale is applied.
		Destroy(this); // script no longer needed
	}
	
}
