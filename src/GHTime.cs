/*
 * A game clock built on Unity's realtime counter. The current UTC time is the wall-clock time when
 * this class was first used, plus the seconds since startup. totalInactiveGameTime stays 0 unless
 * something sets it.
 */
using System;
using UnityEngine;

public static class GHTime {
	private static readonly DateTime startTimeUTC = DateTime.UtcNow;

	public static DateTime currentTimeUTC { get { return startTimeUTC.AddSeconds(Time.realtimeSinceStartupAsDouble); } }
	public static float totalActiveGameTime { get { return (float)Time.realtimeSinceStartupAsDouble; } }
	public static float totalInactiveGameTime = 0;
}
