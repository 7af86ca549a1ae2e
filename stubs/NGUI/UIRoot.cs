// Stand-in for NGUI's UIRoot: the virtual screen height the interface is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 768;

	/// <summary>The height in interface units that the screen's height stands for.</summary>
	public int activeHeight { get { return manualHeight; } }
}
