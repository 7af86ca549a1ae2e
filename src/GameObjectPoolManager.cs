/*
 * Creates GameObjects from prefabs listed under string codes in poolablePrefabs. Each overload
 * instantiates a new copy, either at the prefab's own pose, at a world position and Euler
 * rotation, or at a local pose under a parent. It then hands the instance to Activate, which calls
 * Init(code) and then Activate() on the PoolableObjects of its root. A null, empty or unknown code
 * logs a warning and returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Makes instances of prefabs known by a code, in world or local poses; each PoolableObject on a new
/// instance gets Init(code) then Activate().
/// </summary>
public class GameObjectPoolManager : MonoBehaviour_CustomBase {

	[Serializable]
	public class PoolablePrefab {
		public string code;
		public GameObject prefab;
	}

	/// <summary>
	/// Set in Awake, so it holds the last GameObjectPoolManager to wake.
	/// </summary>
	public static GameObjectPoolManager manager;

	public List<PoolablePrefab> poolablePrefabs = new List<PoolablePrefab>();

	protected void Awake() {
		manager = this;
	}

	#region CreateNewInstanceOf

	/// <summary>At the prefab's own pose; the caller places it.</summary>
	public GameObject CreateNewInstanceOf(string code) {
		GameObject prefab = GetPrefab(code);
		if (prefab == null) {
			return null;
		}
		return Activate(code, (GameObject)Instantiate(prefab));
	}

	public GameObject CreateNewInstanceOf(string code, Vector3 position) {
		return CreateNewInstanceOf(code, position, Vector3.zero);
	}

	public GameObject CreateNewInstanceOf(string code, Vector3 position, Vector3 eulerAngles) {
		GameObject prefab = GetPrefab(code);
		if (prefab == null) {
			return null;
		}
		return Activate(code, (GameObject)Instantiate(prefab, position, Quaternion.Euler(eulerAngles)));
	}

	public GameObject CreateNewInstanceOf(string code, Vector3 localPosition, Transform parent) {
		return CreateNewInstanceOf(code, localPosition, Vector3.zero, parent);
	}

	public GameObject CreateNewInstanceOf(string code, Vector3 localPosition, Vector3 localEulerAngles, Transform parent) {
		GameObject prefab = GetPrefab(code);
		if (prefab == null) {
			return null;
		}
		// Passes the prefab's own local scale, so the instance keeps its authored size under the
		// parent. The five-argument overload looks the prefab up a second time.
		return CreateNewInstanceOf(code, localPosition, localEulerAngles, prefab.transform.localScale, parent);
	}

	public GameObject CreateNewInstanceOf(string code, Vector3 localPosition, Vector3 localEulerAngles, Vector3 localScale, Transform parent) {
		GameObject prefab = GetPrefab(code);
		if (prefab == null) {
			return null;
		}
		GameObject instance = (GameObject)Instantiate(prefab);
		Transform instanceTransform = instance.transform;
		// The parent is set before the local values so they are taken relative to it. With a null
		// parent they act as world values.
		instanceTransform.parent = parent;
		instanceTransform.localPosition = localPosition;
		instanceTransform.localEulerAngles = localEulerAngles;
		instanceTransform.localScale = localScale;
		return Activate(code, instance);
	}

	#endregion

	/// <summary>The prefab of that code, or null with a warning.</summary>
	protected GameObject GetPrefab(string code) {
		if (!string.IsNullOrEmpty(code)) {
			for (int i = 0; i < poolablePrefabs.Count; i++) {
				// The first entry with a matching code wins, so later duplicates are never
				// returned.
				if (poolablePrefabs[i].code == code) {
					return poolablePrefabs[i].prefab;
				}
			}
		}
		Debug.LogWarning("GameObjectPoolManager: no prefab for code \"" + code + "\"", this);
		return null;
	}

	protected GameObject Activate(string code, GameObject instance) {
		// Reads only the root object's components, so PoolableObjects on children get neither Init
		// nor Activate.
		PoolableObject[] poolableObjects = instance.GetComponents<PoolableObject>();
		for (int i = 0; i < poolableObjects.Length; i++) {
			poolableObjects[i].Init(code);
			poolableObjects[i].Activate();
		}
		return instance;
	}
}
