/*
 * Pairs a colour name with a material, for lookup by ElementColorManager.
 */
using UnityEngine;


public class ElementColor : MonoBehaviour_CustomBase
{
	public string colorName;
	public Material colorMaterial;
}
