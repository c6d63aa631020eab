// Stand-in for the game's server (a game's server is not rebuilt): answers at once through the
// callback, from a JSON data file, stubs/server/server.json beside the program by default; the
// SERVER_DATA_FILE environment variable or ServerAPI.dataFile points it at another. Posts give
// their age in minutes from the moment the data is loaded; a negative age is a future post. Clan
// posts go only to a player in a clan, as ClanModel holds it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

public static class ServerAPI {
	public static bool isTeaPot = false;

	private static string file = Environment.GetEnvironmentVariable("SERVER_DATA_FILE") ?? Path.Combine(AppContext.BaseDirectory, "server", "server.json");
	private static Dictionary<string, object> data;
	private static DateTime loadedAt;
	private static HashSet<int> collected = new HashSet<int>();

	/// <summary>
	/// A new data file is a new server: it is read afresh and has paid no rewards.
	/// </summary>
	public static string dataFile {
		get { return file; }
		set {
			file = value;
			data = null;
			collected.Clear();
		}
	}

	private static Dictionary<string, object> Data {
		get {
			if (data == null) {
				data = (Dictionary<string, object>)Parse(JsonDocument.Parse(File.ReadAllText(file)).RootElement);
				loadedAt = GHTime.currentTimeUTC;
			}
			return data;
		}
	}

	private static List<Dictionary<string, object>> Posts() {
		return ((List<object>)Data["announcements"]).Cast<Dictionary<string, object>>().ToList();
	}

	private static object Parse(JsonElement iElement) {
		switch (iElement.ValueKind) {
		case JsonValueKind.Object:
			return iElement.EnumerateObject().ToDictionary(p => p.Name, p => Parse(p.Value));
		case JsonValueKind.Array:
			return iElement.EnumerateArray().Select(Parse).ToList();
		case JsonValueKind.String:
			return iElement.GetString();
		case JsonValueKind.Number:
			return iElement.TryGetInt32(out int lInt) ? (object)lInt : iElement.GetDouble();
		case JsonValueKind.True:
		case JsonValueKind.False:
			return iElement.GetBoolean();
		default:
			return null;
		}
	}

	/// <summary>
	/// Every ID held, with the news stamped after iLastGotTime and, for a player in a clan, the clan
	/// posts with an ID above iLastGotID.
	/// </summary>
	public static void AnnouncementUpdate(DateTime iLastGotTime, int iLastGotID, Action<ServerResponse> iCallback) {
		List<object> ids = new List<object>();
		List<object> posts = new List<object>();
		bool inClan = Singleton<ClanModel>.instance.myClan != null;
		foreach (Dictionary<string, object> post in Posts()) {
			ids.Add(post["AnnouncementID"]);
			DateTime stamp = loadedAt.AddMinutes(Convert.ToDouble(post["AgeMinutes"]) * -1);
			bool isClan = (string)post["AnnouncementCategory"] == "Clan";
			if (isClan ? inClan && (int)post["AnnouncementID"] > iLastGotID : stamp > iLastGotTime) {
				Dictionary<string, object> answer = new Dictionary<string, object>(post);
				answer.Remove("AgeMinutes");
				answer["Timestamp"] = stamp.ToString("o");
				string image = post.GetValueOrDefault("Image") as string;
				if (!string.IsNullOrEmpty(image) && !image.Contains("://")) {
					answer["Image"] = "file://" + Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), image);
				}
				posts.Add(answer);
			}
		}
		iCallback(new ServerResponse(true, new Dictionary<string, object> { { "active_ids", ids }, { "announcements", posts } }));
	}

	/// <summary>
	/// Pays a post's reward ("Type:Amount", at least one) the first time; refuses after that with the
	/// error AlreadyCollected. With no data file to read it fails with no answer, as a network error would.
	/// </summary>
	public static void CollectAnnouncementReward(int iAnnouncementID, Action<ServerResponse> iCallback) {
		if (data == null && !File.Exists(file)) {
			iCallback(new ServerResponse(false, new Dictionary<string, object>()));
			return;
		}
		Dictionary<string, object> post = Posts().FirstOrDefault(p => (int)p["AnnouncementID"] == iAnnouncementID);
		if (post == null || !collected.Add(iAnnouncementID)) {
			iCallback(new ServerResponse(false, new Dictionary<string, object> { { "Error", post == null ? "NoSuchAnnouncement" : "AlreadyCollected" } }));
			return;
		}
		string[] reward = ((post.GetValueOrDefault("Reward") as string) ?? string.Empty).Split(':');
		double amount;
		double.TryParse(reward.Length > 1 ? reward[1] : string.Empty, out amount);
		iCallback(new ServerResponse(true, new Dictionary<string, object> { { "RewardType", reward[0] }, { "RewardAmount", amount == 0 ? 1 : amount } }));
	}

	public static void AccountSync(Action<ServerResponse> iCallback) {
		iCallback(new ServerResponse(true, (Dictionary<string, object>)Data["account"]));
	}

	public static void LocalizationUpdate(Action<ServerResponse> iCallback) {
		iCallback(new ServerResponse(true, (Dictionary<string, object>)Data["localization"]));
	}
}
