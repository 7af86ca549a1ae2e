// Stand-in for NGUI's UIWidget: holds the color and alpha the game sets; draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>The widget's alpha (color.a).</summary>
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public GameObject cachedGameObject { get { return gameObject; } }
}
