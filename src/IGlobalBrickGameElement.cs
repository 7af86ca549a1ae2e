/*
 * Game element that reports whether it can disappear and has disappeared.
 */
using UnityEngine;

public interface IGlobalBrickGameElement {


	bool CanDisappear ();

	bool HasDisappeared ();
}
