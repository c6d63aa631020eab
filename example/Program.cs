// The start: does the engine's part (the first scene's GameModel, the frame clock, the player's taps)
// and makes the calls that the rest of the game makes, printing what each shows.
// Usage: dotnet run --project example [-- server-data-file]
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		// The optional argument points the server stub at another data file; setting dataFile also
		// drops any data already read and the set of rewards already paid.
		if (args.Length > 0) {
			ServerAPI.dataFile = Path.GetFullPath(args[0]);
		}
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "announcements-example");

		Console.WriteLine("== Start: account sync, then the announcements pull");
		// Adding GameModel plays the first scene. In the engine stub, AddComponent runs Start at
		// once, so the models are made and the account is synced before the next line runs.
		new GameObject("GameModel").AddComponent<GameModel>();
		// Start has already made this model, so this returns that instance rather than a new one.
		AnnouncementModel model = Singleton<AnnouncementModel>.instance;
		PrintAnnouncements(model);
		// Moves the virtual clock on one second, so any Invoke due by then runs. The analytics
		// tests show the test event going out at this mark.
		Time.Advance(1);

		Console.WriteLine("\n== The player opens the news panel");
		AnnouncementPanelScript panel = model.CreateAnnouncementPanel();
		PrintPanel(panel);
		Console.WriteLine("unseen news now: " + model.GetNewAnnouncementCount(AnnouncementTab.News));

		Console.WriteLine("\n== The player taps Collect on the first reward, then again");
		// Picks the first item that shows a reward type. First throws if no listed post carries a
		// reward.
		AnnouncementListItem item = panel.listItems.First(i => i.collectTypeText.text != string.Empty);
		item.collectButton.SimulateClick();
		// The second tap shows what a repeat does. The server stub pays a post only once and
		// answers AlreadyCollected after that.
		item.collectButton.SimulateClick();
		Console.WriteLine(item.collectTypeText.text + " " + item.collectCollectedText.text);
		Console.WriteLine("reward totals: " + string.Join(", ", Singleton<RewardModel>.instance.totals.Select(t => t.Key + " " + t.Value)));

		Console.WriteLine("\n== Five minutes later");
		// Three hundred virtual seconds pass, so GHTime.currentTimeUTC moves on five minutes and
		// any Invoke due in that span runs on the way.
		Time.Advance(300);
		PrintAnnouncements(model);

		Console.WriteLine("\n== The player joins a clan and opens the clan tab");
		// Joining a clan matters because the server stub sends clan posts only to a player whose
		// ClanModel holds a clan.
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);
		// Switching the saved tab makes the next panel list the clan-tab posts and record them as
		// seen by ID.
		model.savedTab = AnnouncementTab.Clan;
		PrintPanel(model.CreateAnnouncementPanel());

		Console.WriteLine("\n== Analytics calls from the rest of the game");
		AnalyticsModel analytics = Singleton<AnalyticsModel>.instance;
		analytics.LogCurrentVersion();
		analytics.LogTutorialFinished(TutorialID.Intro);
		analytics.LogFairyVideoShown(FairyReward.Diamonds);
		analytics.LogPrestigeEvent(2, 137);
		analytics.LogIAP(IAPItem.DiamondsSmall, "receipt", "signature", PurchaseType.IAP, "diamonds");
		analytics.LogResourceGain(ResourceType.Diamonds, 50, "Announcement", "1");
		analytics.LogPurchaseItem(PurchaseType.Shop, "Pet", ResourceType.Diamonds, 20);
		analytics.SetCanDoSwrveByServer(true);

		Console.WriteLine("\n== Reinstalled: the same reward is collected again");
		// Destroying every live object makes each stored singleton compare equal to null, so the
		// next access builds fresh models, as after a reinstall.
		foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			UnityEngine.Object.Destroy(gameObject);
		}
		// ServerAPI keeps its static set of paid IDs across this restart, so the server still
		// knows this reward was paid.
		new GameObject("GameModel").AddComponent<GameModel>();
		// The old item is destroyed, but its title text can still be read, and the title finds the
		// same post in the new panel.
		string title = item.title.text;
		panel = Singleton<AnnouncementModel>.instance.CreateAnnouncementPanel();
		item = panel.listItems.First(i => i.title.text == title);
		item.collectButton.SimulateClick();
		Console.WriteLine(item.collectTypeText.text + " " + item.collectCollectedText.text);
	}

	private static void PrintAnnouncements(AnnouncementModel model) {
		foreach (AnnouncementInfo info in model.allAnnoucements) {
			Console.WriteLine("  #" + info.announcementID + " " + info.category + " \"" + info.title + "\" reward " + info.reward + " " + info.rewardAmount);
		}
		Console.WriteLine("unseen: " + model.newAnnouncementsCount);
	}

	private static void PrintPanel(AnnouncementPanelScript panel) {
		foreach (AnnouncementListItem item in panel.listItems) {
			Console.WriteLine("  [" + item.icon.spriteName + "] " + item.title.text + " (" + item.time.text + ")");
			Console.WriteLine("    " + item.desc.text.Replace("\n", " "));
			if (item.collectTypeText.text != string.Empty) {
				Console.WriteLine("    " + item.collectButtonText.text + " " + item.collectTypeText.text);
			}
			Texture image;
			// An item has a main texture only once an image has been set on its material, so posts
			// without one print no size.
			if (item.image.material.textures.TryGetValue("_MainTex", out image)) {
				Console.WriteLine("    image " + image.width + "x" + image.height);
			}
			Console.WriteLine("    height +" + item.GetComponent<RectTransform>().sizeDelta.y);
		}
	}
}
