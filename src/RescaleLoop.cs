using UnityEngine;
using System.Collections;

public class RescaleLoop : MonoBehaviour {

	public float durationAnimLoop; // duration of one loop
	public float durationPause; // duration of pause between loops
	public float targetScaleCoef; // multiply that with transform initial local scale to get max animation sate

	private Vector3 initScale;

	/// <summary>
	/// Runs one grow-and-shrink pass, rests for durationPause, then starts a fresh copy of itself,
	/// so the pulse repeats for the object's whole life.
	/// </summary>
	private IEnumerator Animate() {
		float elapsedTime = 0; //To measure how much time has passed

		while(elapsedTime < durationAnimLoop) //We'll do this for some length of time
		{
			// Abs(Sin) over a full 2*PI period peaks twice per pass, so the object swells to
			// targetScaleCoef twice per loop; e.g. coef 1.2 gives 1.2x at 1/4 and 3/4 of
			// durationAnimLoop.
			float k = Mathf.Repeat (elapsedTime / durationAnimLoop, 1); // this value will be [0;1[
			transform.localScale = Vector3.Lerp (initScale, targetScaleCoef*initScale, Mathf.Abs(Mathf.Sin(k*2*Mathf.PI))); // lerp

			elapsedTime += Time.deltaTime; //increment the loop counter by the amount of time that's passed from the last frame

			yield return null; //We'll wait one frame before re-commencing the while loop.  "You'll still get to lerp every frame, it just won't look like it's stuck in a loop."
		}

		// Snaps back exactly because the last frame stops short of k = 1 and leaves a slightly
		// scaled value.
		transform.localScale = initScale; // not necessary if floating numbers were perfect
		yield return new WaitForSeconds(durationPause); // Pause at end of loop

		StartCoroutine (Animate ()); // Loop
	}

	void OnDestroy()
	{
		StopAllCoroutines ();
		// Puts the scale back so a pulse cut off midway does not leave the object enlarged.
		transform.localScale = initScale; // in case OnDestroy() was called while animating
	}

	// Use this for initialization
	void Start () {
		// Captured before the first pass; every later scale is a multiple of this value.
		initScale = transform.localScale;	
		StartCoroutine(Animate());
	}
	
}
