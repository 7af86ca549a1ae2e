/*
 * Holds edit-mode settings: a camera distance and show flags for four screen aspect ratios.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SafeFrame_3D_Drawer : MonoBehaviour_CustomBase {
	public float distanceFromComera = 10;
	
	public bool display4_3 = true;
	public bool display3_2 = true;
	public bool display16_10 = true;
	public bool display16_9 = true;
	
}
