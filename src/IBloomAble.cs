/*
 * Something that can bloom, optionally after a delay, with a radius.
 */
using UnityEngine;

public interface IBloomAble {

	
	bool Bloom (float delay = 0f);

	float GetBloomAbleRadius();

}
