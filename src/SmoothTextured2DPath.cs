using UnityEngine;

/// <summary>
/// Draws a SmoothPath as a textured strip: its MeshFilter's mesh is rebuilt along the path, in the
/// path's local frame (XZ plane, facing +Y). Put it on the path's object or one with the same pose.
/// </summary>
public class SmoothTextured2DPath : MonoBehaviour_CustomBase
{
	/// <summary>The path to follow; when null, the SmoothPath on this object.</summary>
	public SmoothPath smoothPath;

	/// <summary>Width of the strip, in the path's units.</summary>
	public float width = 40f;

	/// <summary>Distance along the path between two cross sections of the strip.</summary>
	public float sectionLength = 10f;

	/// <summary>
	/// Fills the mesh with a strip from the start of the path to <paramref name="length"/> along it.
	/// uv.x goes 0 to 1 across, uv.y is the distance along divided by the width (the texture repeats).
	/// </summary>
	public void BuildPathMesh(float length)
	{
		if(smoothPath == null)
		{
			smoothPath = GetComponent<SmoothPath>();
		}

		int sectionsCount = Mathf.Max(1, Mathf.CeilToInt(length / sectionLength)) + 1;
		Vector3[] vertices = new Vector3[sectionsCount * 2];
		Vector2[] uv = new Vector2[sectionsCount * 2];
		int[] triangles = new int[(sectionsCount - 1) * 6];

		for(int i = 0; i < sectionsCount; i++)
		{
			float distance = length * i / (sectionsCount - 1);
			Vector3 center = smoothPath.GetLocalPosition(distance);
			// Across the path, in its plane: to the right of the direction of travel seen from above.
			Vector3 side = Vector3.Cross(Vector3.up, smoothPath.GetLocalTangent(distance)).normalized * (width * 0.5f);

			vertices[2 * i] = center - side;
			vertices[2 * i + 1] = center + side;
			uv[2 * i] = new Vector2(0f, distance / width);
			uv[2 * i + 1] = new Vector2(1f, distance / width);

			if(i > 0)
			{
				// Two triangles per quad, clockwise seen from above.
				int t = (i - 1) * 6;
				int v = (i - 1) * 2;
				triangles[t] = v;
				triangles[t + 1] = v + 2;
				triangles[t + 2] = v + 1;
				triangles[t + 3] = v + 1;
				triangles[t + 4] = v + 2;
				triangles[t + 5] = v + 3;
			}
		}

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		if(mesh == null)
		{
			mesh = new Mesh();
			meshFilter.mesh = mesh;
		}
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
