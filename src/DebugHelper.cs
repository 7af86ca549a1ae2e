using UnityEngine;

/// <summary>
/// Logging helpers for checks on references.
/// </summary>
public static class DebugHelper {

	/// <summary>
	/// True when value is set; a destroyed Unity object counts as null. Otherwise logs an error
	/// naming the value, its type and the object that asked, and returns false.
	/// </summary>
	public static bool AssertNotNull(object value, string name, string typeName, Object context) {
		// A destroyed engine object counts as null, through its own == operator.
		bool isNotNull = value is Object ? (value as Object) != null : value != null;
		if (!isNotNull) {
			Debug.LogError(name + " (" + typeName + ") is null", context);
		}
		return isNotNull;
	}

	public static void LogWarning(string text) {
		Debug.LogWarning(text);
	}
}
