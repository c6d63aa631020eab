/*
 * Passes log messages, and errors with their context object, straight to Unity's Debug.
 */
using UnityEngine;

public static class GHDebug {
	public static void Log(string iMessage) {
		Debug.Log(iMessage);
	}

	public static void LogError(string iMessage, Object iContext) {
		Debug.LogError(iMessage, iContext);
	}
}
