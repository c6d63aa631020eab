using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The models are process-wide singletons: each test starts from none, a fresh data folder and the
/// sample server, and reads what the game printed from log.
/// </summary>
public abstract class GameTest {
	protected static readonly string sampleData = Path.Combine(AppContext.BaseDirectory, "server", "server.json");
	protected StringWriter log = new StringWriter();

	protected GameTest() {
		DestroyAll();
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		ServerAPI.dataFile = sampleData;
		ServerAPI.isTeaPot = false;
		GameModel.isTestMode = false;
		UnityEngine.Analytics.Analytics.sent.Clear();
		GameAnalyticsSDK.GameAnalytics.sent.Clear();
		Console.SetOut(log);
	}

	/// <summary>
	/// Ends every live object, as a reinstall would.
	/// </summary>
	protected static void DestroyAll() {
		foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	protected AnnouncementModel StartGame() {
		new GameObject("GameModel").AddComponent<GameModel>();
		return Singleton<AnnouncementModel>.instance;
	}

	/// <summary>
	/// Points the server at a data file in a new folder holding the account and posts given, and blank.png.
	/// </summary>
	protected static string Serve(string account, params string[] posts) {
		string folder = Directory.CreateTempSubdirectory().FullName;
		File.Copy(Path.Combine(Path.GetDirectoryName(sampleData), "blank.png"), Path.Combine(folder, "blank.png"));
		ServerAPI.dataFile = Path.Combine(folder, "server.json");
		File.WriteAllText(ServerAPI.dataFile, "{\"account\":{" + account + "},\"announcements\":[" + string.Join(",", posts) + "],\"localization\":{\"T1\":\"Title one\"}}");
		return folder;
	}

	protected static string News(int id, double ageMinutes, string reward = "", string image = "") {
		return "{\"AnnouncementID\":" + id + ",\"AnnouncementCategory\":\"News\",\"AgeMinutes\":" + ageMinutes + ",\"Title\":\"T" + id + "\",\"Description\":\"D" + id + "\",\"Reward\":\"" + reward + "\",\"Image\":\"" + image + "\"}";
	}

	protected static string ClanPost(int id, double ageMinutes, string image = "") {
		return "{\"AnnouncementID\":" + id + ",\"AnnouncementCategory\":\"Clan\",\"AgeMinutes\":" + ageMinutes + ",\"Description\":\"D" + id + "\",\"Role\":\"Leader\",\"Name\":\"Aria\",\"Image\":\"" + image + "\"}";
	}

	protected static int[] IDs(AnnouncementModel model) {
		return model.allAnnoucements.Select(a => a.announcementID).ToArray();
	}
}
