/// <summary>
/// Easing functions of a normalized time.
/// </summary>
public static class Easing {

	public static class Linear {
		/// <summary>Returns t unchanged (negative values included).</summary>
		public static float easeIn(float t) {
			return t;
		}
	}
}
