/*
 * Lets an object register and release the balls it is influencing.
 */
using UnityEngine;

public interface IBallInfluence {

	void AddBallUnderInfluence(Ball_Base ball);
	void RemoveBallUnderInfluence(Ball_Base ball);
}
