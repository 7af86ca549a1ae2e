/*
 * Gives the spore value change that a given ball produces.
 */
using UnityEngine;

public interface ISporeGenerator {


	float GetDeltaSporeValue (Ball_Base ball);


}
