using UnityEngine;

public class TweenSprite : MonoBehaviour_CustomBase {

	[System.Serializable]
	public class TweenAnimationState
	{
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale;
	}

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{

	}
}
