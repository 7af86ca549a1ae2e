/*
 * Each LateUpdate, eases this object's yaw and x position toward the target, copies the target's y
 * position directly and keeps its own z.
 */
using UnityEngine;

public class Smooth3DFollow : MonoBehaviour {

	public Transform target;
	private Transform _transform;
	
	public float positionDamping = 2.0f;
	public float rotationDamping = 3.0f;

	void Awake () {
		_transform = transform;
	}
	
	void LateUpdate () {
		if (!target)
			return;
		
		// Only the yaw eases toward the target's; x and z rotation are kept.
		float wantedRotationAngle = target.eulerAngles.y;
		float currentRotationAngle = _transform.eulerAngles.y;

		// With damping 3 and a 0.02 s frame the factor is 0.06, so each frame closes 6 percent of
		// the remaining angle.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		_transform.eulerAngles = new Vector3(_transform.eulerAngles.x, currentRotationAngle, _transform.eulerAngles.z);
		
		_transform.position = new Vector3(
			Mathf.Lerp(_transform.position.x, target.position.x, positionDamping * Time.deltaTime),
			target.position.y,
			_transform.position.z);
	}
}
