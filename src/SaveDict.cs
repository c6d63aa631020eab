/*
 * A string-keyed save dictionary tagged by T. GetValueOrDefault casts the stored value to V and
 * gives iDefault only when the key is absent.
 */
using System.Collections.Generic;

public class SaveDict<T> : Dictionary<string, object> {
	public SaveDict() {
	}

	public SaveDict(Dictionary<string, object> iCopyFrom) : base(iCopyFrom) {
	}

	public V GetValueOrDefault<V>(string iKey, V iDefault) {
		object lValue;
		return TryGetValue(iKey, out lValue) ? (V)lValue : iDefault;
	}
}
