/*
 * After its camera renders, uses immediate-mode GL to draw debug lines in world space and two
 * triangles in normalized screen coordinates. All drawing uses one shared vertex-colored,
 * alpha-blended material created on first use.
 */
using UnityEngine;

public class TestOpenGL : MonoBehaviour {
	
	static Material lineMaterial;
	public bool onPostRender = true;
	static void CreateLineMaterial() {
		// Static and hidden, so all instances share one material that is built once and not saved
		// with the scene.
		if (!lineMaterial) {
			lineMaterial = new Material(
				"Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass { " +
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }" +
				"} } }");
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	void OnPostRender() {
		if (onPostRender) {
			CreateLineMaterial ();

			Vector3 mousePosition = Input.mousePosition;
			// Mouse pixels become viewport coordinates from 0 to 1 at the near plane: x 480 on a
			// 960-wide screen gives 0.5. The resulting world point is the end of the last line.
			mousePosition = new Vector3 (mousePosition.x / Screen.width, mousePosition.y / Screen.height, Camera.main.nearClipPlane);
			mousePosition = Camera.main.ViewportToWorldPoint (mousePosition);
			lineMaterial.SetPass (0);
			GL.Begin (GL.LINES);
			
			GL.Color( new Color( 1, 1, 1, .5F ) );
			GL.Vertex3(0, 0, 0);
			GL.Vertex3(1, 0, 0);

			GL.Vertex3(0, 1, 0);
			GL.Vertex3(1, 1, 0);
			
			GL.Color( new Color( 0, 0, 0, .5F ) );
			GL.Vertex3(0, 0, 0);
			GL.Vertex3(0, 1, 0);
			GL.Vertex3(1, 0, 0);
			GL.Vertex3(1, 1, 0);
			GL.Vertex3(0, 0, 0);
			GL.Vertex3(mousePosition.x, mousePosition.y, mousePosition.z);

			GL.End();

			GL.PushMatrix ();
			GL.LoadOrtho ();

			GL.Color (Color.red);
			GL.Begin (GL.TRIANGLES);

			GL.Vertex3 (0.25f, 0.1351f, 0);
			GL.Vertex3 (0.25f, 0.3f, 0);
			GL.Vertex3 (0.5f, 0.3f, 0);
				
			GL.Color (Color.yellow);
			GL.Vertex3 (0.5f, 0.25f, -1);
			GL.Vertex3 (0.5f, 0.1351f, -1);
			GL.Vertex3 (0.1f, 0.25f, -1);
			GL.End ();
			GL.PopMatrix ();
		}
	}
}
