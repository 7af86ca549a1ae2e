/*
 * Each left or right click places a pooled instance of the first or second configured ID where the
 * mouse ray meets the horizontal plane through the world origin.
 */
using UnityEngine;

public class TestPool : MonoBehaviour {

	public string gameObjectToInstantiateID1;
	public string gameObjectToInstantiateID2;

	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Plane plane = new Plane(Vector3.up, Vector3.zero);
			float distance = 0;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Raycast fails for rays parallel to or pointing away from the plane, and then nothing
			// is created.
			if (plane.Raycast (ray, out distance)) {
				Vector3 target = ray.origin + ray.direction * distance;

				GameObject go = GameObjectPoolManager.manager.CreateNewInstanceOf(gameObjectToInstantiateID1);
				go.transform.localPosition = target;
			}
		}
		if (Input.GetMouseButtonDown (1)) {
			Plane plane = new Plane(Vector3.up, Vector3.zero);
			float distance = 0;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (plane.Raycast (ray, out distance)) {
				Vector3 target = ray.origin + ray.direction * distance;
				
				GameObject go = GameObjectPoolManager.manager.CreateNewInstanceOf(gameObjectToInstantiateID2);
				go.transform.localPosition = target;
			}
		}
	}
}
