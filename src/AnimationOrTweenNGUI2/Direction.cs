/*
 * Declares a second Direction enum, with the same values as AnimationOrTween.Direction, in a
 * separate namespace.
 */
using UnityEngine;
using AnimationOrTween;

namespace AnimationOrTweenNGUI2{
	/// <summary>
	/// Animation direction when toggling on or off.
	/// </summary>

	public enum Direction {
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
