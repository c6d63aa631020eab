/*
 * Save contracts. ISavable<T> writes to and reads from a SaveDict tagged by T. ISavableGlobal is a
 * tag type with no members. IServerSave does the same work with plain dictionaries for the server.
 */
using System.Collections.Generic;

public interface ISavable<T> {
	void SaveToSaveDict(SaveDict<T> saveDict);
	void LoadFromSaveDict(SaveDict<T> saveDict);
}

public interface ISavableGlobal {
}

public interface IServerSave {
	void SaveToServer(Dictionary<string, object> saveDict);
	void LoadFromServer(Dictionary<string, object> saveDict);
	void SyncToServer(Dictionary<string, object> data);
}
