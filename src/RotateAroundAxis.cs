/*
 * Spins the object every frame around one of its own local axes at speed degrees per second. Start
 * picks the rotation method once and Update calls it.
 */
using UnityEngine;
using System;

public class RotateAroundAxis : MonoBehaviour {
	public enum AXIS {
		x,
		y,
		z,
	}

	public float speed;
	public AXIS axis;


	private Transform __transform;
	public Transform _transform {
		get {
			if (__transform == null) {
				__transform = transform;
			}
			return __transform;
		}
	}

	private Action rotateFunction;
	
	private void RotateAroundX() {
		// Multiplying by Time.deltaTime makes speed a per-second rate: speed 90 with a 0.02 s
		// frame turns 1.8 degrees that frame.
		float speed = Time.deltaTime * this.speed;
		_transform.RotateAround(_transform.position, _transform.right, speed);
	}
	
	private void RotateAroundY() {
		float speed = Time.deltaTime * this.speed;
		_transform.RotateAround(_transform.position, _transform.up, speed);
	}
	
	private void RotateAroundZ() {
		float speed = Time.deltaTime * this.speed;
		_transform.RotateAround(_transform.position, _transform.forward, speed);
	}	
	
	
	// Use this for initialization
	void Start () {
		switch(axis) {
		case AXIS.x:
			rotateFunction = new Action(RotateAroundX);
			break;
		case AXIS.y:
			rotateFunction = new Action(RotateAroundY);
			break;
		case AXIS.z:
			rotateFunction = new Action(RotateAroundZ);
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		rotateFunction();
	}
}
