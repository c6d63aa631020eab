/*
 * Wraps a server answer as a success flag and a string-keyed data dictionary with typed readers.
 * GetValueOrDefault does the converting. GetIntList and GetServerResponseList build on it, and the
 * latter wraps each nested dictionary as a successful response.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class ServerResponse {
	private Dictionary<string, object> data;

	public ServerResponse(bool iIsSuccess, Dictionary<string, object> iData) {
		IsSuccess = iIsSuccess;
		data = iData;
	}

	public bool IsSuccess { get; private set; }

	public Dictionary<string, object> GetData() {
		return data;
	}

	public List<int> GetIntList(string iKey) {
		return GetValueOrDefault<List<object>>(iKey, new List<object>()).Select(v => Convert.ToInt32(v)).ToList();
	}

	public List<ServerResponse> GetServerResponseList(string iKey) {
		List<object> lList = GetValueOrDefault<List<object>>(iKey, null);
		// A missing key gives null here, whereas GetIntList gives an empty list.
		return lList == null ? null : lList.Select(v => new ServerResponse(true, (Dictionary<string, object>)v)).ToList();
	}

	/// <summary>
	/// Converts the server's value: numbers to any number type, ISO dates to UTC, enums from names or numbers.
	/// </summary>
	public T GetValueOrDefault<T>(string iKey, T iDefault) {
		object lValue;
		// A missing key and a null value both give iDefault.
		if (!data.TryGetValue(iKey, out lValue) || lValue == null) {
			return iDefault;
		}
		if (lValue is T) {
			return (T)lValue;
		}
		Type lType = typeof(T);
		if (lType.IsEnum) {
			// For example, the string "Flagged" and the number 1 both give CheaterState.Flagged.
			return (T)(lValue is string ? Enum.Parse(lType, (string)lValue) : Enum.ToObject(lType, lValue));
		}
		if (lType == typeof(DateTime)) {
			return (T)(object)DateTime.Parse((string)lValue, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}
		// For example, a stored double 50.0 read as float gives 50f. A value that does not convert
		// throws.
		return (T)Convert.ChangeType(lValue, lType, CultureInfo.InvariantCulture);
	}
}
