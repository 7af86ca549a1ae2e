using UnityEngine;
using System;

/// <summary>
/// Two-finger pinch: while two touches are down, tells each frame how far their distance has
/// changed, in pixels, since the pinch began and since the last frame.
/// </summary>
public class PinchInput : MonoBehaviour_CustomBase
{
	/// <summary>(deltaFromBeginning, deltaForFrame), in pixels; positive when the fingers spread.</summary>
	public event Action<float, float> onPinch;

	protected bool isPinching = false;
	protected float pinchStartDistance;
	protected float lastDistance;

	protected void Update()
	{
		if(Input.touchCount < 2)
		{
			isPinching = false;
			return;
		}

		float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		if(!isPinching)
		{
			isPinching = true;
			pinchStartDistance = distance;
			lastDistance = distance;
		}

		float deltaForFrame = distance - lastDistance;
		lastDistance = distance;

		if(onPinch != null)
		{
			onPinch(distance - pinchStartDistance, deltaForFrame);
		}
	}
}
