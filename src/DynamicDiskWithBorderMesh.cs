using UnityEngine;

/// <summary>
/// Builds its MeshFilter's mesh: a flat disk (a triangle fan in the local XZ plane, facing up)
/// ringed by a border strip. Works in edit mode too (ContextMenu code calls SetDiskSize).
/// </summary>
public class DynamicDiskWithBorderMesh : MonoBehaviour_CustomBase {

	/// <summary>Width of the border, outside the disk radius.</summary>
	public float borderWidth = 0.1f;
	public int segmentsCount = 32;

	private Mesh diskMesh;

	/// <summary>
	/// Rebuilds the mesh for that radius. uv.x runs from 0 at the centre to 0.5 at the disk edge
	/// and 1 at the border's outer edge; uv.y follows the angle.
	/// </summary>
	public void SetDiskSize(float radius) {
		if (diskMesh == null) {
			diskMesh = new Mesh();
			diskMesh.name = "DynamicDiskWithBorder";
			GetComponent<MeshFilter>().sharedMesh = diskMesh;
		}

		// Vertex 0 is the centre; then, per rim point, the disk edge and the border's outer edge.
		// The first rim point is repeated at the end so uv.y can run from 0 to 1.
		int rimCount = segmentsCount + 1;
		Vector3[] vertices = new Vector3[1 + rimCount * 2];
		Vector3[] normals = new Vector3[vertices.Length];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[segmentsCount * 9];

		vertices[0] = Vector3.zero;
		uv[0] = new Vector2(0f, 0.5f);
		for (int i = 0; i < rimCount; i++) {
			float fraction = (float)i / segmentsCount;
			float angle = fraction * 2f * Mathf.PI;
			Vector3 direction = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
			vertices[1 + i * 2] = direction * radius;
			vertices[2 + i * 2] = direction * (radius + borderWidth);
			uv[1 + i * 2] = new Vector2(0.5f, fraction);
			uv[2 + i * 2] = new Vector2(1f, fraction);
		}
		for (int i = 0; i < normals.Length; i++) {
			normals[i] = Vector3.up;
		}

		// Clockwise seen from above, so the faces look up.
		for (int i = 0; i < segmentsCount; i++) {
			int inner = 1 + i * 2, outer = inner + 1, nextInner = inner + 2, nextOuter = inner + 3;
			int t = i * 9;
			triangles[t] = 0;
			triangles[t + 1] = nextInner;
			triangles[t + 2] = inner;
			triangles[t + 3] = inner;
			triangles[t + 4] = nextInner;
			triangles[t + 5] = outer;
			triangles[t + 6] = outer;
			triangles[t + 7] = nextInner;
			triangles[t + 8] = nextOuter;
		}

		diskMesh.Clear();
		diskMesh.vertices = vertices;
		diskMesh.normals = normals;
		diskMesh.uv = uv;
		diskMesh.triangles = triangles;
		diskMesh.RecalculateBounds();
	}
}
