/*
 * Draws two boxes over the side margins left when a 4:3 or 3:2 area is centered on the screen.
 */
using UnityEngine;

public class ShowRatioScreen : MonoBehaviour {

	public enum Ratio {
		iPad,
		iPod
	}
	
	public Ratio ratio;
	private Rect leftRect;
	private Rect rightRect;
	
	public bool showRects = true;
	
	float GetRatio(Ratio ratio) {
		float retour = 3f/2f;
		switch(ratio) {
		case Ratio.iPad:
			retour = 4f/3f;
			break;
		case Ratio.iPod:
			retour = 3f/2f;
			break;
		}
		return retour;
	}
	
	void Start () {
		// For 1920x1080 with iPad, (1920 - 1080*4/3) / 2 = (1920 - 1440) / 2 = 240 pixels per
		// side.
		float widthRect = (Screen.width - Screen.height*GetRatio(ratio))/2f;
		leftRect = new Rect(0, 0, widthRect, Screen.height);
		rightRect = new Rect(Screen.width - widthRect, 0, widthRect, Screen.height);
	}
	
	void OnGUI () {
		if (showRects) {
			GUI.Box(leftRect, string.Empty);
			GUI.Box(rightRect, string.Empty);
		}
	}
}
