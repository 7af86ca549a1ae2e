using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A smooth curve (uniform Catmull-Rom) through its control points, its children in order, closed
/// when looped. Positions on it are given by distance along it, in its local units: distances wrap
/// on a looped path and are clamped to its ends on an open one.
/// </summary>
public class SmoothPath : MonoBehaviour_CustomBase
{
	/// <summary>Something placed on a path at a distance along it (a brick).</summary>
	public interface IElementOnPath
	{
		Transform GetTransform();
		Rigidbody GetRigidbody();
		float GetPathPosition();
	}

	public bool looped = true;

	/// <summary>Samples per control point segment in the arc-length table.</summary>
	public int samplesPerSegment = 20;

	protected List<Vector3> controlPoints;

	// Arc-length table: distance along the curve at each sample, and the sample's curve parameter
	// (segment index + fraction).
	protected float[] sampleDistances;
	protected float[] sampleParameters;

	#region Length

	public float length
	{
		get
		{
			if(sampleDistances == null)
			{
				Rebuild();
			}
			return sampleDistances[sampleDistances.Length - 1];
		}
	}

	/// <summary>Re-reads the control points and measures the curve again.</summary>
	public void Rebuild()
	{
		controlPoints = new List<Vector3>(_transform.childCount);
		for(int i = 0; i < _transform.childCount; i++)
		{
			controlPoints.Add(_transform.GetChild(i).localPosition);
		}

		int samplesCount = segmentsCount * samplesPerSegment;
		sampleDistances = new float[samplesCount + 1];
		sampleParameters = new float[samplesCount + 1];

		Vector3 previousPoint = GetCurvePoint(0f);
		for(int i = 1; i <= samplesCount; i++)
		{
			float parameter = (float)i / samplesPerSegment;
			Vector3 point = GetCurvePoint(parameter);
			sampleDistances[i] = sampleDistances[i - 1] + Vector3.Distance(previousPoint, point);
			sampleParameters[i] = parameter;
			previousPoint = point;
		}
	}

	protected int segmentsCount
	{
		get
		{
			if(controlPoints.Count < 2)
			{
				return 0;
			}
			return looped ? controlPoints.Count : controlPoints.Count - 1;
		}
	}
	#endregion Length

	#region Positions

	public List<Vector3> GetLocalPositionsForValues(float[] distances)
	{
		List<Vector3> positions = new List<Vector3>(distances.Length);
		for(int i = 0; i < distances.Length; i++)
		{
			positions.Add(GetLocalPosition(distances[i]));
		}
		return positions;
	}

	public Vector3 GetLocalPosition(float distance)
	{
		return GetCurvePoint(GetParameterAtDistance(distance));
	}

	/// <summary>Unit tangent, towards growing distance, in local space.</summary>
	public Vector3 GetLocalTangent(float distance)
	{
		return GetCurveDerivative(GetParameterAtDistance(distance)).normalized;
	}

	public Vector3 GetPosition(float distance)
	{
		return _transform.TransformPoint(GetLocalPosition(distance));
	}

	/// <summary>Unit tangent, towards growing distance, in world space.</summary>
	public Vector3 GetTangent(float distance)
	{
		return _transform.TransformDirection(GetLocalTangent(distance)).normalized;
	}

	protected float GetParameterAtDistance(float distance)
	{
		float totalLength = length;
		if(totalLength <= 0f)
		{
			return 0f;
		}

		if(looped)
		{
			distance = Mathf.Repeat(distance, totalLength);
		}
		else
		{
			distance = Mathf.Clamp(distance, 0f, totalLength);
		}

		// Binary search of the sample span holding the distance.
		int low = 0;
		int high = sampleDistances.Length - 1;
		while(high - low > 1)
		{
			int middle = (low + high) / 2;
			if(sampleDistances[middle] <= distance)
			{
				low = middle;
			}
			else
			{
				high = middle;
			}
		}

		float t = Mathf.InverseLerp(sampleDistances[low], sampleDistances[high], distance);
		return Mathf.Lerp(sampleParameters[low], sampleParameters[high], t);
	}
	#endregion Positions

	#region Catmull-Rom

	protected Vector3 GetControlPoint(int index)
	{
		int count = controlPoints.Count;
		if(looped)
		{
			return controlPoints[((index % count) + count) % count];
		}
		return controlPoints[Mathf.Clamp(index, 0, count - 1)];
	}

	/// <summary>
	/// The segment holding a curve parameter (segment index plus the fraction t within it), as the
	/// coefficients of its Catmull-Rom polynomial: point(t) = 0.5 (a + b t + c t^2 + d t^3).
	/// </summary>
	protected float GetSegment(float parameter, out Vector3 a, out Vector3 b, out Vector3 c, out Vector3 d)
	{
		int segment = Mathf.Min(Mathf.FloorToInt(parameter), segmentsCount - 1);
		Vector3 p0 = GetControlPoint(segment - 1);
		Vector3 p1 = GetControlPoint(segment);
		Vector3 p2 = GetControlPoint(segment + 1);
		Vector3 p3 = GetControlPoint(segment + 2);
		a = 2f * p1;
		b = p2 - p0;
		c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
		d = 3f * p1 - p0 - 3f * p2 + p3;
		return parameter - segment;
	}

	/// <summary>Point at a curve parameter: segment index plus the fraction within it.</summary>
	protected Vector3 GetCurvePoint(float parameter)
	{
		if(controlPoints.Count < 2)
		{
			return controlPoints.Count == 1 ? controlPoints[0] : Vector3.zero;
		}

		Vector3 a, b, c, d;
		float t = GetSegment(parameter, out a, out b, out c, out d);
		return 0.5f * (a + b * t + c * (t * t) + d * (t * t * t));
	}

	protected Vector3 GetCurveDerivative(float parameter)
	{
		if(controlPoints.Count < 2)
		{
			return Vector3.right;
		}

		Vector3 a, b, c, d;
		float t = GetSegment(parameter, out a, out b, out c, out d);
		return 0.5f * (b + c * (2f * t) + d * (3f * t * t));
	}
	#endregion Catmull-Rom
}
