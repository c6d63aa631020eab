/*
 * Small text helpers. GetTimePassedString gives a UTC time's age in whole days, hours or minutes,
 * rounded down: 90 minutes gives "1h ago" and 30 hours gives "1d ago". A future time gives
 * negative minutes.
 */
using System;

public static class GHTool {
	public static string GetTimePassedString(DateTime iTime) {
		TimeSpan passed = GHTime.currentTimeUTC - iTime;
		if (passed.TotalDays >= 1) {
			return (int)passed.TotalDays + "d ago";
		}
		if (passed.TotalHours >= 1) {
			return (int)passed.TotalHours + "h ago";
		}
		return (int)passed.TotalMinutes + "m ago";
	}

	public static string Format(string iFormat, params object[] iArgs) {
		return string.Format(iFormat, iArgs);
	}

	public static string GetEnumString(Enum iValue) {
		return iValue.ToString();
	}
}
