using UnityEngine;

/// <summary>
/// The finger (mouse button 0) turning the wall around the screen centre. Input is read once per
/// frame; the getters read it first, so any reader sees this frame's values whatever the order of
/// the updates. A slide counts only when the press began inside the input zone.
/// </summary>
public class SliderInput : MonoBehaviour_CustomBase
{
	#region Input Zone
	/// <summary>Distance from the screen centre where the zone starts, fraction of the smaller screen side.</summary>
	public float innerRadius = 0.15f;
	/// <summary>Distance from the screen centre where the zone ends, fraction of the smaller screen side.</summary>
	public float outerRadius = 0.5f;
	#endregion Input Zone

	#region Frame State
	protected int lastUpdateFrame = -1;
	protected bool _hasInput;
	protected bool _isLastFrameOfInput;
	protected bool inputBeganInZone;
	protected Vector2 _cursorPosition;
	protected float _deltaSliderValue;

	/// <summary>True while the finger is down.</summary>
	public bool hasInput
	{
		get { UpdateDeltaInputs(); return _hasInput; }
	}

	/// <summary>True in the frame the finger lifts, when its press began inside the input zone.</summary>
	public bool isLastFrameOfInput
	{
		get { UpdateDeltaInputs(); return _isLastFrameOfInput; }
	}

	/// <summary>The finger's position, in screen pixels (kept after it lifts).</summary>
	public Vector2 cursorPosition
	{
		get { UpdateDeltaInputs(); return _cursorPosition; }
	}

	/// <summary>
	/// Pixels moved this frame along the circle round the screen centre through the finger,
	/// counter-clockwise positive.
	/// </summary>
	public float deltaSliderValue
	{
		get { UpdateDeltaInputs(); return _deltaSliderValue; }
	}
	#endregion Frame State

	/// <summary>Reads Input for this frame; later calls in the same frame change nothing.</summary>
	public void UpdateDeltaInputs()
	{
		if(lastUpdateFrame == Time.frameCount)
		{
			return;
		}
		lastUpdateFrame = Time.frameCount;

		bool hadInput = _hasInput;
		Vector2 previousPosition = _cursorPosition;

		_hasInput = Input.GetMouseButton(0);
		_isLastFrameOfInput = hadInput && !_hasInput && inputBeganInZone;
		_deltaSliderValue = 0f;

		if(!_hasInput)
		{
			return;
		}

		Vector3 mousePosition = Input.mousePosition;
		_cursorPosition = new Vector2(mousePosition.x, mousePosition.y);

		if(!hadInput)
		{
			inputBeganInZone = IsInInputZone(_cursorPosition);
		}
		else if(inputBeganInZone)
		{
			// Tangential part of the move, round the centre, measured at the previous position.
			Vector2 fromCenter = previousPosition - screenCenter;
			if(fromCenter.sqrMagnitude > 0f)
			{
				Vector2 counterClockwiseTangent = new Vector2(-fromCenter.y, fromCenter.x).normalized;
				_deltaSliderValue = Vector2.Dot(_cursorPosition - previousPosition, counterClockwiseTangent);
			}
		}
	}

	protected Vector2 screenCenter
	{
		get { return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f); }
	}

	public bool IsInInputZone(Vector2 position)
	{
		float smallerSide = Mathf.Min(Screen.width, Screen.height);
		float distance = Vector2.Distance(position, screenCenter);
		return innerRadius * smallerSide <= distance && distance <= outerRadius * smallerSide;
	}

	/// <summary>
	/// Direction, in degrees in the screen plane (0 towards +x, counter-clockwise), in which the
	/// finger at <paramref name="position"/> must move to turn the wall the positive way.
	/// </summary>
	public float GetInputAngleForPositiveDelta(Vector2 position)
	{
		Vector2 fromCenter = position - screenCenter;
		return Mathf.Atan2(fromCenter.x, -fromCenter.y) * Mathf.Rad2Deg;
	}
}
