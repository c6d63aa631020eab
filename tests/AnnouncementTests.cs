/*
 * Tests how AnnouncementModel pulls, filters, orders, counts, shows, rewards and saves posts,
 * driven through the GameTest harness. Each test may first call Serve to point the server at its
 * own data file, then StartGame to build the GameModel and reach the announcement singleton. The
 * assertions then read the model's lists, counters and delegates, the panel objects it creates,
 * the image cache folder under persistentDataPath and the captured console log. Tests that join a
 * clan do so before StartGame or through ClanModel.ChangeClan.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnnouncementTests : GameTest {
	[Fact]
	public void StartClearsTheImageCacheAndPullsTheSampleAnnouncements() {
		// Seeds a stale file in the cache folder so the test can show that starting the game
		// empties it.
		string cache = Path.Combine(Application.persistentDataPath, "Announcement_Images");
		Directory.CreateDirectory(cache);
		File.WriteAllText(Path.Combine(cache, "old.png"), "old");

		AnnouncementModel model = StartGame();

		Assert.False(File.Exists(Path.Combine(cache, "old.png")));
		// The sample server holds four news posts, listed newest first, so the list reads 4,3,2,1
		// and index 3 is post 1.
		Assert.Equal(new[] { 4, 3, 2, 1 }, IDs(model));
		AnnouncementInfo welcome = model.allAnnoucements[3];
		Assert.Equal(AnnouncementCategory.News, welcome.category);
		Assert.Equal("NEWS_WELCOME_TITLE", welcome.title);
		Assert.Equal(RewardID.Diamonds, welcome.reward);
		Assert.Equal(50, welcome.rewardAmount);
		Assert.Equal(4, model.newAnnouncementsCount);
	}

	[Fact]
	public void StartCachesTheHeldPostsImages() {
		// Both clan posts name the same blank.png, so the single cached file shows a shared image
		// is stored once, with the source's bytes.
		string folder = Serve("", ClanPost(1, 10, "blank.png"), ClanPost(2, 5, "blank.png"));
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);

		StartGame();

		string[] cached = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Announcement_Images"));
		Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "blank.png")), File.ReadAllBytes(Assert.Single(cached)));
	}

	[Fact]
	public void PullReadsPostsAsTheRulesSay() {
		// Post 5 is aged -10 minutes and lies in the future, so it is dropped, and the repeated
		// post 1 is kept once. The rest sort by age, 10,15,20,30,40, giving 1,6,2,3,4. "Pet:"
		// gives Pet with amount 1, "Diamonds" with no colon gives None and 0, and clan post 6
		// carries no reward.
		Serve("", News(1, 10, "Diamonds:50"), News(2, 20, "Pet:"), News(3, 30, "Diamonds"), News(4, 40, "RandomPetWithLevel:3"), News(5, -10, "Diamonds:1"), News(1, 10, "Diamonds:50"), ClanPost(6, 15));
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);
		AnnouncementModel model = Singleton<AnnouncementModel>.instance;
		int counted = -1;
		model.UpdatedNewAnnouncementCountDelegate += count => counted = count;

		StartGame();

		Assert.Equal(new[] { 1, 6, 2, 3, 4 }, IDs(model));
		Assert.Equal(new[] { RewardID.Diamonds, RewardID.None, RewardID.Pet, RewardID.None, RewardID.PetWithLevel }, model.allAnnoucements.Select(a => a.reward));
		Assert.Equal(new[] { 50f, 0, 1, 0, 3 }, model.allAnnoucements.Select(a => a.rewardAmount));
		// The clan title is the poster's name plus the sprite for the Leader role.
		Assert.Equal("Aria <sprite=\"textSprites\" index=31>", model.allAnnoucements[1].title);
		// The delegate reports five new posts, one for each post kept.
		Assert.Equal(5, counted);
		Assert.Equal("Title one", LocalizationModel.GetLocalizedString("T1"));
	}

	[Fact]
	public void PullDropsInactiveOldAndExcessPosts() {
		// News 1..52 are aged 1..52 minutes, and clan 101..151 are aged 200-i, from 99 down to 49.
		string[] posts = Enumerable.Range(1, 52).Select(i => News(i, i)).Concat(Enumerable.Range(101, 51).Select(i => ClanPost(i, 200 - i))).ToArray();
		// 30*24*60+1 is one minute past thirty days, so news 60 and clan 160 are both dropped as
		// too old.
		Serve("", posts.Concat(new[] { News(60, 30 * 24 * 60 + 1), ClanPost(160, 30 * 24 * 60 + 1) }).ToArray());
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);
		AnnouncementModel model = StartGame();

		// Only the 50 newest of each category stay: news 1..50, with 51 and 52 gone, and clan 151
		// down to 102, with 101, the oldest at 99 minutes, gone.
		Assert.Equal(Enumerable.Range(1, 50), IDs(model).Where(id => id < 100));
		Assert.Equal(Enumerable.Range(102, 50).Reverse(), IDs(model).Where(id => id > 100));

		// Serving every post but news 1 makes the next pull drop it. The count falls from 100 to
		// 99, so no older post refills the freed slot.
		Serve("", posts.Skip(1).ToArray());
		model.PullFromServer();

		Assert.DoesNotContain(1, IDs(model));
		Assert.Equal(99, IDs(model).Length);
	}

	[Fact]
	public void PullsAgainFiveMinutesLaterAndWhenEnabledAfterThat() {
		// Post 2 is three minutes and post 3 seven minutes in the future when the game starts.
		Serve("", News(1, 10), News(2, -3), News(3, -7));
		AnnouncementModel model = StartGame();
		Time.Advance(299);
		Assert.Equal(new[] { 1 }, IDs(model));

		// At 300 seconds the repeating pull runs, and post 2 is now in the past.
		Time.Advance(1);
		Assert.Equal(new[] { 2, 1 }, IDs(model));

		// Once the repeat is cancelled, post 3 comes due at 420 seconds but is not listed until
		// OnEnabled pulls again.
		model.CancelInvoke("PullFromServer");
		Time.Advance(301);
		Assert.Equal(new[] { 2, 1 }, IDs(model));
		model.OnEnabled();
		Assert.Equal(new[] { 3, 2, 1 }, IDs(model));
	}

	[Fact]
	public void CountsUnseenPostsPerTab() {
		// With a clan joined, the sample gives 4 news posts and 2 clan posts, 6 and 7.
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);
		AnnouncementModel model = StartGame();
		Assert.Equal(4, model.GetNewAnnouncementCount(AnnouncementTab.News));
		Assert.Equal(2, model.GetNewAnnouncementCount(AnnouncementTab.Clan));
		Assert.Equal(4, model.GetTabAnnouncementCount(AnnouncementTab.News));
		Assert.Equal(2, model.GetClanAnnouncementCount());

		// Marking the seen time clears the news count, while seen ID 6 still leaves clan post 7
		// unseen.
		model.UpdateLastSeenTime();
		model.UpdateLastSeenID(6);
		Assert.Equal(0, model.GetNewAnnouncementCount(AnnouncementTab.News));
		Assert.Equal(1, model.newAnnouncementsCount);

		// lastSeenID only rises, so 6 after 7 leaves it at 7.
		model.UpdateLastSeenID(7);
		model.UpdateLastSeenID(6);
		Assert.Equal(7, model.lastSeenID);
		Assert.Equal(0, model.newAnnouncementsCount);
	}

	[Fact]
	public void RemovedPostIsNeitherUnseenNorListed() {
		AnnouncementModel model = StartGame();

		// Removing post 1 takes it out of the unseen count, 4 to 3, and out of the panel's list.
		model.RemoveAnnouncement(1, AnnouncementCategory.News);

		Assert.Equal(3, model.GetNewAnnouncementCount(AnnouncementTab.News));
		Assert.DoesNotContain("Welcome, hero!", model.CreateAnnouncementPanel().listItems.Select(i => i.title.text));
	}

	[Fact]
	public void PanelListsTheSavedTabNewestFirstAndMarksItSeen() {
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);
		AnnouncementModel model = StartGame();

		// After PullOnNextOpen the call returns null, yet exactly one panel exists, which the test
		// then checks.
		model.PullOnNextOpen();
		Assert.Null(model.CreateAnnouncementPanel());
		AnnouncementPanelScript panel = Assert.Single(Object.FindObjectsOfType<AnnouncementPanelScript>());
		Assert.Equal(new[] { "Maintenance done", "Update 1.1 is here", "A new friend", "Welcome, hero!" }, panel.listItems.Select(i => i.title.text));
		Assert.Equal(0, model.GetNewAnnouncementCount(AnnouncementTab.News));

		// Opening the Clan tab lists its 2 posts and raises the last seen ID to the newest clan
		// post, 7.
		model.savedTab = AnnouncementTab.Clan;
		Assert.Equal(2, model.CreateAnnouncementPanel().listItems.Count);
		Assert.Equal(7, model.lastSeenID);
	}

	[Fact]
	public void ListItemShowsThePostAndCachesItsImage() {
		// Post 1 is 3000 minutes old and has an image. Post 4 is 60 minutes old, so it comes first
		// and shows "1h ago". Its title stays "T4" because the file only localizes T1.
		string folder = Serve("", News(1, 3000, "Diamonds:50", "blank.png"), News(4, 60, "RandomPetWithLevel:3"));
		AnnouncementModel model = StartGame();
		// Deleting the cache after start makes the panel cache the image again, so one file is
		// expected.
		Directory.Delete(Path.Combine(Application.persistentDataPath, "Announcement_Images"), true);
		AnnouncementListItem[] items = model.CreateAnnouncementPanel().listItems.ToArray();

		Assert.Equal(new[] { "T4", "D4", "1h ago", "Announcement_News", "Reward: Lv. 3 <sprite=\"textSprites\" index=8>" }, new[] { items[0].title.text, items[0].desc.text, items[0].time.text, items[0].icon.spriteName, items[0].collectTypeText.text });
		Assert.Equal("Title one", items[1].title.text);
		Assert.Equal("Reward: 50 <sprite=\"textSprites\" index=0>", items[1].collectTypeText.text);
		Assert.Equal(300, items[1].image.material.textures["_MainTex"].height);
		Assert.Equal(0.5f + 0.2f + 2.2f, items[1].GetComponent<RectTransform>().sizeDelta.y, 4);
		Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Announcement_Images")));

		// With the source image gone, the second panel still loads a 600-wide texture, which must
		// come from the cache.
		File.Delete(Path.Combine(folder, "blank.png"));
		AnnouncementListItem again = model.CreateAnnouncementPanel().listItems[1];
		Assert.Equal(600, again.image.material.textures["_MainTex"].width);
	}

	[Fact]
	public void LongDescriptionGrowsTheItem() {
		AnnouncementModel model = StartGame();
		// Index 1 is sample post 3, whose description runs long enough to add height.
		AnnouncementListItem update = model.CreateAnnouncementPanel().listItems[1];

		Assert.Equal(0.4f + 2.2f, update.GetComponent<RectTransform>().sizeDelta.y, 4);
	}

	[Fact]
	public void CollectGrantsOnceThenShowsCollected() {
		AnnouncementModel model = StartGame();
		AnnouncementListItem welcome = model.CreateAnnouncementPanel().listItems[3];
		// While the server is unreachable, a collect records nothing.
		ServerAPI.dataFile = Path.Combine(Application.persistentDataPath, "unreachable.json");
		welcome.collectButton.SimulateClick();
		Assert.Empty(model.allNewsCollected);
		ServerAPI.dataFile = sampleData;

		// The second click grants the reward. The button is then shown again and clicked once
		// more, but the total stays at 50 and no "already collected" line is logged.
		welcome.collectButton.SimulateClick();
		welcome.collectButton.gameObject.SetActive(true);
		welcome.collectButton.SimulateClick();

		Assert.Equal(50, Singleton<RewardModel>.instance.totals["Diamonds"]);
		Assert.Equal("Collected <sprite=\"textSprites\" index=27>", welcome.collectCollectedText.text);
		Assert.True(model.CreateAnnouncementPanel().listItems[3].collectCollectedText.gameObject.activeSelf);
		Assert.DoesNotContain("already collected", log.ToString());
	}

	[Fact]
	public void CollectOfAPostThatTheServerPaidShowsANotification() {
		// The first game collects post 1 on the server. After every object is destroyed, the
		// second game's collect gets a notification instead of a reward and marks post 1
		// collected.
		StartGame().CreateAnnouncementPanel().listItems[3].collectButton.SimulateClick();
		DestroyAll();
		AnnouncementModel model = StartGame();

		AnnouncementListItem welcome = model.CreateAnnouncementPanel().listItems[3];
		welcome.collectButton.SimulateClick();

		Assert.Contains("You have already collected this reward.", log.ToString());
		Assert.Empty(Singleton<RewardModel>.instance.totals);
		Assert.Contains(1, model.allNewsCollected);
		Assert.True(welcome.collectCollectedText.gameObject.activeSelf);
	}

	[Fact]
	public void JoiningAClanPullsItsPostsAndLeavingDropsThem() {
		AnnouncementModel model = StartGame();
		// With no clan, the title is empty and an error is logged.
		Assert.Equal(string.Empty, model.GetYourAnnouncementTitle());
		Assert.Contains("ERROR: Tried to GetYourAnnouncementTitle", log.ToString());

		// Joining as Officer pulls clan posts 7 and 6, and the title uses the Officer sprite.
		// Leaving the clan clears them.
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Officer);
		Assert.Equal(new[] { 7, 6 }, model.allAnnoucements.Where(a => a.category == AnnouncementCategory.Clan).Select(a => a.announcementID));
		Assert.Equal("You <sprite=\"textSprites\" index=30>", model.GetYourAnnouncementTitle());

		Singleton<ClanModel>.instance.ChangeClan(null, null, ClanRole.Member);
		Assert.Equal(0, model.GetClanAnnouncementCount());
	}

	[Fact]
	public void SaveAndLoadRoundTrips() {
		Singleton<ClanModel>.instance.ChangeClan(new Clan("Dragons"), "You", ClanRole.Member);
		AnnouncementModel saved = StartGame();
		saved.RemoveAnnouncement(2, AnnouncementCategory.News);
		saved.RemoveAnnouncement(7, AnnouncementCategory.Clan);
		// The last item of the news tab is post 1, the one collected here.
		saved.CreateAnnouncementPanel().listItems.Last().collectButton.SimulateClick();
		saved.UpdateLastSeenID(6);
		SaveDict<ISavableGlobal> save = new SaveDict<ISavableGlobal>();
		saved.SaveToSaveDict(save);
		Object.Destroy(saved.gameObject);

		AnnouncementModel loaded = Singleton<AnnouncementModel>.instance;
		bool notified = false;
		loaded.UpdatedAnnouncementDelegate += () => notified = true;
		// Loading twice must not duplicate anything. lastGotID stays 7 even though post 7 was
		// removed.
		loaded.LoadFromSaveDict(save);
		loaded.LoadFromSaveDict(save);

		Assert.True(notified);
		Assert.Equal(IDs(saved), IDs(loaded));
		Assert.Equal(saved.allAnnoucements.Select(a => a.title + a.timeStamp + a.reward + a.rewardAmount), loaded.allAnnoucements.Select(a => a.title + a.timeStamp + a.reward + a.rewardAmount));
		Assert.Equal(new[] { 2 }, loaded.allNewsRemove);
		Assert.Equal(new[] { 7 }, loaded.allClanRemove);
		Assert.Equal(new[] { 1 }, loaded.allNewsCollected);
		Assert.Equal(new object[] { saved.lastGotTime, saved.lastSeenTime, 7, 6 }, new object[] { loaded.lastGotTime, loaded.lastSeenTime, loaded.lastGotID, loaded.lastSeenID });
	}

	[Fact]
	public void ServerSaveRoundTripsAndLogsABadShape() {
		AnnouncementModel saved = StartGame();
		System.Collections.Generic.Dictionary<string, object> save = new System.Collections.Generic.Dictionary<string, object>();
		saved.SaveToServer(save);
		Object.Destroy(saved.gameObject);

		AnnouncementModel loaded = Singleton<AnnouncementModel>.instance;
		loaded.LoadFromServer(save);
		// A payload with the wrong shape logs an error and leaves the list from the first load in
		// place.
		loaded.LoadFromServer(new System.Collections.Generic.Dictionary<string, object> { { "allAnnouncement", "bad" } });

		Assert.Equal(new[] { 4, 3, 2, 1 }, IDs(loaded));
		Assert.Contains("ERROR: ", log.ToString());
	}

	[Fact]
	public void KeepsImageFileBookkeeping() {
		AnnouncementModel model = StartGame();

		// SavingFile claims a name and refuses it while held. Releasing it with DoneSavingFile or
		// ClearSavingURLs frees it again.
		Assert.True(model.SavingFile("a.png"));
		Assert.False(model.SavingFile("a.png"));
		model.DoneSavingFile("a.png");
		Assert.True(model.SavingFile("a.png"));
		model.ClearSavingURLs();
		Assert.True(model.SavingFile("a.png"));
		Assert.True(model.IsUrlUsed(model.allAnnoucements[3].imageID));
		Assert.False(model.IsUrlUsed("b.png"));
		Assert.Equal(new[] { 4, 3, 2, 1 }, model.GetAllAnnouncementIDs());
		// GetIndexOf gives the list position, so post 1 is at 3, and it gives -1 for an unknown
		// ID.
		Assert.Equal(3, model.GetIndexOf(1));
		Assert.Equal(-1, model.GetIndexOf(99));
	}
}
