/*
 * Receiver of spores, given as a whole-number amount per call.
 */
using UnityEngine;

public interface ISporeCollector {

	void TakeSpores (int amount);
}
