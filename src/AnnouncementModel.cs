using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public enum AnnouncementCategory
{
	None,
	News,
	Clan
}

public class AnnouncementModel : Singleton<AnnouncementModel>, ISavable<ISavableGlobal>, ISavableGlobal, IServerSave
{
	public System.Action UpdatedAnnouncementDelegate;
	public System.Action<int> UpdatedNewAnnouncementCountDelegate;
	private bool pullOnNextOpen = false;
	public List<AnnouncementInfo> allAnnoucements { get; private set; }
	public List<int> allNewsRemove { get; private set; }
	public List<int> allClanRemove { get; private set; }
	public List<int> allNewsCollected { get; private set; }
	public List<string> currentlySavingURL { get; private set; }
	public AnnouncementTab savedTab;
	public DateTime lastGotTime { get; private set; }
	public DateTime lastSeenTime { get; private set; }
	public int lastGotID { get; private set; }
	public int lastSeenID { get; private set; }
	public int newAnnouncementsCount { get; private set; }
	public DateTime nextServerPull { get; private set; }

	private void Awake()
	{
		savedTab = AnnouncementTab.News;
		lastGotTime = DateTime.MinValue;
		lastSeenTime = lastGotTime;
		lastGotID = 0;
		lastSeenID = lastGotID;
		allAnnoucements = new List<AnnouncementInfo>();
		allNewsRemove = new List<int>();
		allClanRemove = new List<int>();
		allNewsCollected = new List<int>();
		currentlySavingURL = new List<string>();
		Singleton<ClanModel>.instance.ClanChangedDelegate += UpdateClanHandler;
		Singleton<AccountModel>.instance.accountSyncedDelegate += Initialize;
	}

	/// <summary>
	/// Sets up the announcement model
	/// </summary>
	public void Initialize()
	{
		// A lastGotTime of MinValue means nothing has ever been fetched or loaded, which is
		// treated as a fresh install.
		bool freshInstall = lastGotTime == DateTime.MinValue;
		if (freshInstall)
		{
			//Our first time getting, clear out all image caches, cause this is a fresh install.
			if (Directory.Exists(Application.persistentDataPath + "/Announcement_Images"))
				Directory.Delete(Application.persistentDataPath + "/Announcement_Images", true);
		}
		ServerAPI.AnnouncementUpdate(lastGotTime, lastGotID, delegate(ServerResponse result)
		{
			if (result.IsSuccess)
			{
				AnnouncementUpdate(result);
			}

			if (freshInstall)
			{
				Directory.CreateDirectory(Application.persistentDataPath + "/Announcement_Images");
				// Tracks URLs already queued so that several announcements sharing one image start
				// only one download.
				List<string> locked = new List<string>();
				foreach (AnnouncementInfo info in allAnnoucements)
				{
					string imageURL = info.imageID;
					if (imageURL != string.Empty && !locked.Contains(imageURL))
					{
						locked.Add(imageURL);
						StartCoroutine("InitLoad", imageURL);
					}
				}
			}
		});
	}

	public void OnEnabled()
	{
		UpdatePullTime(false);
	}

	public void SortAnnouncements()
	{
		allAnnoucements.Sort(delegate(AnnouncementInfo a1, AnnouncementInfo a2)
		{
			return -1 * a1.timeStamp.CompareTo(a2.timeStamp);
		});
	}

	public void RemoveAnnouncement(int iAnnouncement, AnnouncementCategory iCategory)
	{
		AnnouncementListType listType = GetAnnouncementListType(iCategory);
		if (listType == AnnouncementListType.News)
		{
			//News logic
			if (!allNewsRemove.Contains(iAnnouncement))
				allNewsRemove.Add(iAnnouncement);
		}
		else if (listType == AnnouncementListType.Clan)
		{
			//Clan logic
			if (!allClanRemove.Contains(iAnnouncement))
				allClanRemove.Add(iAnnouncement);
		}
	}

	/// <summary>
	/// If we have more than 50 stored announcements then we need to get rid of the olds ones so it doesn't get too heavy. We also need to get rid of any announcements that are older than a month.
	/// </summary>
	private void CleanUpNewsTab()
	{
		DateTime currentTime = GHTime.currentTimeUTC;
		TimeSpan cutOffDate = new TimeSpan(30, 0, 0, 0);
		// ToArray iterates a copy, because DeleteNewsAnnouncement removes from allAnnoucements
		// while the loop runs.
		foreach (AnnouncementInfo info in allAnnoucements.ToArray())
		{
			if (GetAnnouncementListType(info.category) == AnnouncementListType.News)
			{
				if (currentTime - info.timeStamp >= cutOffDate)
				{
					//its been a month
					DeleteNewsAnnouncement(info);
				}
			}
		}
		// With 57 news entries left after the age pass, 7 are removed; a result of zero or less
		// removes nothing.
		int numToRemove = GetTabAnnouncementCount(AnnouncementTab.News) - 50;
		// The list is sorted newest first, so walking backwards removes the oldest news entries
		// and skips clan entries without counting them.
		for (int i = allAnnoucements.Count - 1; numToRemove > 0 && i >= 0; --i)
		{
			if (GetAnnouncementListType(allAnnoucements[i].category) == AnnouncementListType.News)
			{
				AnnouncementInfo removeCheck = allAnnoucements[i];
				DeleteNewsAnnouncement(removeCheck);
				--numToRemove;
			}
		}
	}

	/// <summary>
	/// If we have laft a clan or been kicked we need to delete old data immidiatly, because news will redownload anyways.
	/// If we are still in a clan, delete it if its over a month old, or more than 50 items in it
	/// </summary>
	public void CleanUpClanTab()
	{

		// With no clan, every clan entry and its removed mark are dropped at once, regardless of
		// age.
		if (Singleton<ClanModel>.instance.myClan == null)
		{
			foreach (AnnouncementInfo info in allAnnoucements.ToArray())
			{
				if (GetAnnouncementListType(info.category) == AnnouncementListType.Clan)
				{
					if (allClanRemove.Contains(info.announcementID))
						allClanRemove.Remove(info.announcementID);
					if (allAnnoucements.Contains(info))
						allAnnoucements.Remove(info);
				}
			}
		}
		else
		{
			DateTime currentTime = GHTime.currentTimeUTC;
			TimeSpan cutOffDate = new TimeSpan(30, 0, 0, 0);
			foreach (AnnouncementInfo info in allAnnoucements.ToArray())
			{
				if (GetAnnouncementListType(info.category) == AnnouncementListType.Clan)
				{
					if (currentTime - info.timeStamp >= cutOffDate)
					{
						//its been a month
						if (allClanRemove.Contains(info.announcementID))
							allClanRemove.Remove(info.announcementID);
						if (allAnnoucements.Contains(info))
							allAnnoucements.Remove(info);
					}
				}
			}
			int numToRemove = GetTabAnnouncementCount(AnnouncementTab.Clan) - 50;

			// Walking backwards keeps RemoveAt from shifting entries that have not been visited
			// yet.
			for (int i = allAnnoucements.Count - 1; numToRemove > 0 && i >= 0; --i)
			{
				if (GetAnnouncementListType(allAnnoucements[i].category) == AnnouncementListType.Clan)
				{
					if (allClanRemove.Contains(allAnnoucements[i].announcementID))
						allClanRemove.Remove(allAnnoucements[i].announcementID);

					allAnnoucements.RemoveAt(i);
					--numToRemove;
				}
			}
		}
	}

	/// <summary>
	/// How many announcements are in the siad tab that is new
	/// </summary>
	public int GetNewAnnouncementCount(AnnouncementTab iTab)
	{
		int newCount = 0;
		foreach (AnnouncementInfo info in allAnnoucements)
		{
			if (iTab == GetAnnouncementTab(info.category))
			{
				AnnouncementListType category = GetAnnouncementListType(info.category);
				if (category == AnnouncementListType.News)
				{
					// A news item counts as unseen when it is stamped at or after the last time
					// the news tab was seen and the player has not removed it.
					if (info.timeStamp >= lastSeenTime && !allNewsRemove.Contains(info.announcementID))
						++newCount;
				}
				else if (category == AnnouncementListType.Clan)
				{
					// A clan item counts as unseen when its ID is above the highest seen ID, so
					// this relies on clan IDs rising over time.
					if (info.announcementID > lastSeenID && !allClanRemove.Contains(info.announcementID))
						++newCount;
				}
			}
		}
		return newCount;
	}

	/// <summary>
	/// How many announcemnts does the indicated tab have
	/// </summary>
	public int GetTabAnnouncementCount(AnnouncementTab iTab)
	{
		int count = 0;
		foreach (AnnouncementInfo info in allAnnoucements)
		{
			if (iTab == GetAnnouncementTab(info.category))
				++count;
		}
		return count;
	}

	/// <summary>
	/// How many clan announcements are stored
	/// </summary>
	public int GetClanAnnouncementCount()
	{
		int count = 0;
		foreach (AnnouncementInfo info in allAnnoucements)
		{
			AnnouncementListType listType = GetAnnouncementListType(info.category);
			switch (listType)
			{
				case AnnouncementListType.Clan:
				{
					++count;
					break;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Updates how many new announcements are  in all tabs
	/// </summary>
	public void UpdateNewAnnouncementCount()
	{
		newAnnouncementsCount = 0;
		newAnnouncementsCount += GetNewAnnouncementCount(AnnouncementTab.News);
		newAnnouncementsCount += GetNewAnnouncementCount(AnnouncementTab.Clan);
		if (UpdatedNewAnnouncementCountDelegate != null)
			UpdatedNewAnnouncementCountDelegate(newAnnouncementsCount);
	}
	public AnnouncementPanelScript CreateAnnouncementPanel()
	{
		// When a pull is pending, this call only starts the pull and returns null; the panel is
		// opened later through AnnouncementUpdate with iOpenPanel set.
		if (pullOnNextOpen)
		{
			pullOnNextOpen = false;
			ServerAPI.AnnouncementUpdate(lastGotTime, lastGotID, info =>
			{
				if (info.IsSuccess)
					AnnouncementUpdate(info, true);
			});
		}
		else
		{
			GameObject panelObject = Singleton<PanelModel>.instance.CreatePanel(Resources.Load("Prefabs/AnnouncementPanel") as GameObject);
			if (panelObject != null)
			{
				AnnouncementPanelScript panel = panelObject.GetComponent<AnnouncementPanelScript>();
				if (panel != null)
				{
					panel.InitPanel();
					return panel;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// AnnouncementUpdate interprives the server respone from announcements in such a way
	/// that it won't matter how it is returned, since it is only using current count,
	/// which may change, it won't go over the server multiple times.
	/// </summary>
	public void AnnouncementUpdate(ServerResponse result, bool iOpenPanel = false)
	{


		// Any local entry whose ID is absent from active_ids is dropped; an empty active_ids list
		// therefore removes every stored entry.
		if (result.GetData().ContainsKey("active_ids"))
		{

			//Delete local announcements that are no longer active.
			List<int> active_ids = result.GetIntList("active_ids");
			List<int> localIDs = GetAllAnnouncementIDs();
			for (int i = 0; i < active_ids.Count; ++i)
			{
				if (localIDs.Contains(active_ids[i]))
					localIDs.Remove(active_ids[i]);
			}
			for (int i = 0; i < localIDs.Count; ++i)
			{
				int index = GetIndexOf(localIDs[i]);
				if (index != -1)
				{
					AnnouncementInfo info = allAnnoucements[index];
					DeleteNewsAnnouncement(info);
				}
			}
		}
		if (result.GetData().ContainsKey("announcements"))
		{
			//bundles the announcements into the singleton
			List<ServerResponse> announcements = result.GetServerResponseList("announcements");
			if (announcements != null)
			{
				foreach (ServerResponse response in announcements)
				{
					//First we grab all the values that would be used.
					DateTime timeStamp = response.GetValueOrDefault<DateTime>("Timestamp", DateTime.MinValue);
					// Entries stamped later than current UTC time are skipped and not stored, so
					// they can come back in a later pull once their time has passed.
					if (timeStamp > GHTime.currentTimeUTC)
					{
						//its a future announcement, drop it
						continue;
					}
					
					int announcementID = response.GetValueOrDefault<int>("AnnouncementID", -1);
					AnnouncementCategory category = response.GetValueOrDefault<AnnouncementCategory>("AnnouncementCategory", AnnouncementCategory.None);
					string title = response.GetValueOrDefault<string>("Title", string.Empty);
					string text = response.GetValueOrDefault<string>("Description", string.Empty);
					string image = response.GetValueOrDefault<string>("Image", string.Empty);
					
					//create a reward out of the reward string
					string rewardAmounts = response.GetValueOrDefault<string>("Reward", string.Empty);
					RewardID reward = RewardID.None;
					float rewardAmount = 0;
					if (rewardAmounts != string.Empty)
					{
						// The reward string has the form "Type:Amount", for example "Diamonds:50"
						// gives RewardID.Diamonds and 50; with no ":" the reward stays None and
						// the amount stays 0.
						int splitCharacterIndex = rewardAmounts.IndexOf(":");
						if (splitCharacterIndex >= 0)
						{
							reward = ConvertRewardTypeToRewardID(rewardAmounts.Substring(0, splitCharacterIndex));
							float.TryParse(rewardAmounts.Substring(splitCharacterIndex + 1), out rewardAmount);
							// A missing or unparsable amount after the colon, as in "Pet:", is
							// read as 0 and becomes 1, so a typed reward always grants at least
							// one.
							if (rewardAmount == 0)
							{
								rewardAmount = 1;
							}
						}
					}
					// Clan entries replace the server title with the poster's name followed by
					// their role sprite, matching the format built in GetYourAnnouncementTitle.
					if (category == AnnouncementCategory.Clan)
					{
						ClanRole role = response.GetValueOrDefault<ClanRole>("Role", ClanRole.Member);
						string name = response.GetValueOrDefault<string>("Name", string.Empty);
						
						string iconSprite = ClanModel.GetClanRoleSprite(role);
						title = name + " " + iconSprite;
					}

					//Then bundle that stuff into an info and put it into the info list if it doesn't exist.
					AnnouncementInfo info = new AnnouncementInfo(announcementID, timeStamp, category, title, text, image,reward, rewardAmount);
					// Contains relies on AnnouncementInfo equality, so repeated pulls of the same
					// entry do not add duplicates only as far as that equality matches them.
					if (!allAnnoucements.Contains(info))
					{
						allAnnoucements.Add(info);
					}
					//save off the last got time.
					AnnouncementListType listType = GetAnnouncementListType(info.category);
					// News progress is tracked by time and clan progress by ID, which is why the
					// two tabs count unseen items differently in GetNewAnnouncementCount.
					if (listType == AnnouncementListType.News)
					{
						lastGotTime = GHTime.currentTimeUTC;
					}
					else if (listType == AnnouncementListType.Clan)
					{
						lastGotID = info.announcementID;
					}
				}
			}
			UpdatePullTime(true);
		}
		// Sorting newest first must happen before cleanup, because the cleanup loops walk from the
		// end of the list and so remove the oldest entries first.
		SortAnnouncements();
		CleanUpNewsTab();
		CleanUpClanTab();

		// The unseen count is recomputed after cleanup so pruned entries are not counted.
		UpdateNewAnnouncementCount();
		// The panel is reopened only from the localisation callback, and only when unseen news
		// exists; with no unseen news a deferred open from CreateAnnouncementPanel shows nothing.
		if (GetNewAnnouncementCount(AnnouncementTab.News) != 0)
		{
			//update localisation cause we need news updated if there is a new news thing
			InfoDocsUpdater.UpdateLocalizationUpdate(delegate()
			{
				Singleton<LocalizationModel>.instance.ParseUpdateLocalizationInfoDoc();
				if (iOpenPanel)
					CreateAnnouncementPanel();
			});
		}
	}

	#region IServerSave and ISaveable implementations

	public void SaveToSaveDict(SaveDict<ISavableGlobal> writeToThis)
	{
		List<Dictionary<string, object>> announcements = new List<Dictionary<string, object>>();
		for (int i = 0; i < allAnnoucements.Count; ++i)
		{
			announcements.Add(allAnnoucements[i].GetSaveDict());
		}
		writeToThis["allAnnouncement"] = announcements;
		List<object> removeNews = new List<object>();
		for (int i = 0; i < allNewsRemove.Count; ++i)
		{
			removeNews.Add(allNewsRemove[i]);
		}
		writeToThis["allNewsRemove"] = removeNews;
		List<object> removeClan = new List<object>();
		for (int i = 0; i < allClanRemove.Count; ++i)
		{
			removeClan.Add(allClanRemove[i]);
		}
		writeToThis["allClanRemove"] = removeClan;
		List<object> newsCollected = new List<object>();
		for (int i = 0; i < allNewsCollected.Count; ++i)
		{
			newsCollected.Add(allNewsCollected[i]);
		}
		writeToThis["allNewsCollected"] = newsCollected;
		writeToThis["lastGotTime"] = lastGotTime;
		writeToThis["lastSeenTime"] = lastSeenTime;
		writeToThis["lastGotID"] = lastGotID;
		writeToThis["lastSeenID"] = lastSeenID;
	}

	public void LoadFromSaveDict(SaveDict<ISavableGlobal> readFromThis)
	{
		if (readFromThis.ContainsKey("allAnnouncement"))
		{
			List<Dictionary<string, object>> announcements = readFromThis.GetValueOrDefault<List<Dictionary<string, object>>>("allAnnouncement", null);
			// Loading merges into the current lists and skips duplicates rather than replacing
			// what is already held.
			foreach (Dictionary<string, object> announcement in announcements)
			{
				AnnouncementInfo info = new AnnouncementInfo();
				info.LoadSaveDict(announcement);
				if (!allAnnoucements.Contains(info))
					allAnnoucements.Add(info);
			}
		}
		if (readFromThis.ContainsKey("allNewsRemove"))
		{
			List<object> loadRemove = readFromThis.GetValueOrDefault<List<object>>("allNewsRemove", null);
			foreach (object value in loadRemove)
			{
				// Stored IDs are unboxed with a direct int cast, so each saved value must be a
				// boxed int.
				int intVal = (int)value;
				if (!allNewsRemove.Contains(intVal))
					allNewsRemove.Add(intVal);
			}
		}
		if (readFromThis.ContainsKey("allClanRemove"))
		{
			List<object> loadRemove = readFromThis.GetValueOrDefault<List<object>>("allClanRemove", null);
			foreach (object value in loadRemove)
			{
				int intVal = (int)value;
				if (!allClanRemove.Contains(intVal))
					allClanRemove.Add(intVal);
			}
		}
		if (readFromThis.ContainsKey("allNewsCollected"))
		{
			List<object> loadCollected = readFromThis.GetValueOrDefault<List<object>>("allNewsCollected", null);
			foreach (object value in loadCollected)
			{
				int intVal = (int)value;
				if (!allNewsCollected.Contains(intVal))
					allNewsCollected.Add(intVal);
			}
		}

		if (readFromThis.ContainsKey("lastGotTime"))
			lastGotTime = readFromThis.GetValueOrDefault<DateTime>("lastGotTime", default(DateTime));
		if (readFromThis.ContainsKey("lastSeenTime"))
			lastSeenTime = readFromThis.GetValueOrDefault<DateTime>("lastSeenTime", default(DateTime));
		if (readFromThis.ContainsKey("lastGotID"))
			lastGotID = readFromThis.GetValueOrDefault<int>("lastGotID", 0);
		if (readFromThis.ContainsKey("lastSeenID"))
			lastSeenID = readFromThis.GetValueOrDefault<int>("lastSeenID", 0);
		// Listeners are notified once after all fields are restored.
		if (UpdatedAnnouncementDelegate != null)
			UpdatedAnnouncementDelegate();
	}

	public void SaveToServer(Dictionary<string, object> saveDict)
	{
		SaveDict<ISavableGlobal> currentSaveDict = new SaveDict<ISavableGlobal>();
		SaveToSaveDict(currentSaveDict);
		saveDict["allAnnouncement"] = currentSaveDict;
	}

	public void LoadFromServer(Dictionary<string, object> saveDict)
	{
		try
		{
			if (saveDict.ContainsKey("allAnnouncement"))
			{
				// The server copy is nested under "allAnnouncement" exactly as SaveToServer writes
				// it; a bad shape is caught and logged so a broken save does not stop loading.
				SaveDict<ISavableGlobal> readFromThis = new SaveDict<ISavableGlobal>((Dictionary<string, object>)saveDict["allAnnouncement"]);
				LoadFromSaveDict(readFromThis);
			}
		}
		catch (Exception e)
		{
			GHDebug.LogError(e.StackTrace, null);
		}
	}

	public void SyncToServer(Dictionary<string, object> data) { }

	#endregion

	#region Downloading and stuff

	/// <summary>
	/// Resets how long untill the next time it downloads, based on current server time
	/// </summary>
	public void UpdatePullTime(bool iNewTime)
	{
		// Cancelling first keeps at most one pending scheduled pull.
		CancelInvoke("PullFromServer");
		if (iNewTime)
		{
			// A new time schedules the next pull five minutes from now; with false, the previously
			// stored time is reused, and a time already passed pulls at once.
			nextServerPull = GHTime.currentTimeUTC + new TimeSpan(0, 5, 0);
		}
		float timeTill = (float)(nextServerPull - GHTime.currentTimeUTC).TotalSeconds;
		if (timeTill <= 0)
		{
			PullFromServer();
		}
		else
		{
			Invoke("PullFromServer", (float)(nextServerPull - GHTime.currentTimeUTC).TotalSeconds);
		}
	}

	public void PullFromServer()
	{
		ServerAPI.AnnouncementUpdate(lastGotTime, lastGotID, delegate(ServerResponse result)
		{
			if (result.IsSuccess)
			{
				AnnouncementUpdate(result);
			}
		});
	}

	public bool IsUrlUsed(string url)
	{
		for (int i = 0; i < allAnnoucements.Count; i++)
		{
			if (allAnnoucements[i].imageID == url)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The cached file name is the URL with every "/" removed, so "a/b/c.png" is stored as
	/// "abc.png" under Announcement_Images; anything that later reads the cache must strip the URL
	/// the same way to find the file.
	/// </summary>
	private IEnumerator InitLoad(string url)
	{
		string file = url;
		while (file.Contains("/"))
		{
			file = file.Remove(file.IndexOf("/"), 1);
		}
		WWW www = new WWW(url);
		yield return www;
		// The file is written only when the request finished without an error, so a failed
		// download leaves no partial file behind.
		if (string.IsNullOrEmpty(www.error))
		{
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath + "/Announcement_Images", file), www.bytes);
		}
	}


	#endregion

	#region Currently Saving URL

	/// <summary>
	/// Returns true only for the first caller claiming a file, so concurrent writers of the same
	/// file can tell whether they own it.
	/// </summary>
	public bool SavingFile(string file)
	{
		if (!currentlySavingURL.Contains(file))
		{
			currentlySavingURL.Add(file);
			return true;
		}
		return false;
	}

	public void DoneSavingFile(string file)
	{
		if (currentlySavingURL.Contains(file))
			currentlySavingURL.Remove(file);
	}

	public void ClearSavingURLs()
	{
		currentlySavingURL.Clear();
	}

	#endregion

	#region Category Switching helpers

	/// <summary>
	/// Unknown categories, including None, fall into the News tab.
	/// </summary>
	public AnnouncementTab GetAnnouncementTab(AnnouncementCategory iCategory)
	{
		AnnouncementTab returnTab = AnnouncementTab.News;
		switch (iCategory)
		{
			case AnnouncementCategory.News:
			{
				returnTab = AnnouncementTab.News;
				break;
			}
			case AnnouncementCategory.Clan:
			{
				returnTab = AnnouncementTab.Clan;
				break;
			}
		}
		return returnTab;
	}

	/// <summary>
	/// Unknown categories, including None, are handled as News in the counts and cleanup.
	/// </summary>
	public AnnouncementListType GetAnnouncementListType(AnnouncementCategory iCategory)
	{
		AnnouncementListType returnListType = AnnouncementListType.News;
		switch (iCategory)
		{
			case AnnouncementCategory.News:
			{
				returnListType = AnnouncementListType.News;
				break;
			}
			case AnnouncementCategory.Clan:
			{
				returnListType = AnnouncementListType.Clan;
				break;
			}
		}
		return returnListType;
	}

	#endregion

	#region Clan Changes

	/// <summary>
	/// When player Changes their clan we want to do some actions
	/// </summary>
	public void UpdateClanHandler(Clan iClan)
	{
		if (iClan == null)
		{
			CleanUpClanTab();
		}
		else
		{
			//We have joined a clan so we need to get the clan announcements since it hadn't before
			PullFromServer();
			UpdatePullTime(true);
		}
	}

	#endregion

	public string GetYourAnnouncementTitle()
	{
		if (Singleton<ClanModel>.instance.player == null)
		{
			GHDebug.LogError("Tried to GetYourAnnouncementTitle when player was null", null);
			return string.Empty;
		}
		ClanRole role = Singleton<ClanModel>.instance.player.clanRole;
		string roleSprite = ClanModel.GetClanRoleSprite(role);
		return Singleton<ClanModel>.instance.player.playerName + " " + roleSprite;
	}

	public void UpdateLastSeenTime()
	{
		lastSeenTime = GHTime.currentTimeUTC;
		UpdateNewAnnouncementCount();
	}

	public void UpdateLastSeenID(int iNewID)
	{
		// The seen ID only moves forward; a lower ID leaves it and the count unchanged.
		if (iNewID > lastSeenID)
		{
			lastSeenID = iNewID;
			UpdateNewAnnouncementCount();
		}
	}

	public void PullOnNextOpen()
	{
		pullOnNextOpen = true;
	}

	#region News Collecting
	public void CollectAnnouncementReward(int iAnnouncement, AnnouncementListItem item)
	{
		// A reward already marked collected makes no server call.
		if (!allNewsCollected.Contains(iAnnouncement))
		{
			ServerAPI.CollectAnnouncementReward(iAnnouncement, delegate(ServerResponse result)
			{
				if (result.IsSuccess)
				{
					Singleton<RewardModel>.instance.ProcessRewards(result);
					allNewsCollected.Add(iAnnouncement);
					item.CollectCallBack();
				}
				else if (result.GetValueOrDefault<string>("Error", string.Empty) == "AlreadyCollected")
				{
					Singleton<NotificationModel>.instance.ShowNotification(LocalizationModel.GetLocalizedString("ANNOUNCEMENT_ALREADY_COLLECTED"), 5);
					allNewsCollected.Add(iAnnouncement);
					item.CollectCallBack();
				}
			});
		}
	}

	#endregion

	#region Announcement getters
	public List<int> GetAllAnnouncementIDs()
	{
		List<int> ids = new List<int>();
		for (int i = 0; i < allAnnoucements.Count; ++i)
		{
			ids.Add(allAnnoucements[i].announcementID);
		}
		return ids;
	}

	public int GetIndexOf(int iAnnouncementID)
	{
		int index = -1;
		// Stops at the first match and returns -1 when the ID is not held.
		for (int i = 0; i < allAnnoucements.Count && index == -1; ++i)
		{
			if (allAnnoucements[i].announcementID == iAnnouncementID)
				index = i;
		}
		return index;
	}
	#endregion

	private void DeleteNewsAnnouncement(AnnouncementInfo iInfo)
	{
		string stringToCheck = iInfo.imageID;
		if (allNewsRemove.Contains(iInfo.announcementID))
			allNewsRemove.Remove(iInfo.announcementID);
		if (allAnnoucements.Contains(iInfo))
			allAnnoucements.Remove(iInfo);
		IsUrlUsed(stringToCheck);
	}

	private RewardID ConvertRewardTypeToRewardID(string iRewardType)
	{
		RewardID rewardID = RewardID.None;
		switch (iRewardType)
		{
			case ("MonsterGold"):
			{
				rewardID = RewardID.MonsterGold;
				break;
			}
			case ("Diamonds"):
			{
				rewardID = RewardID.Diamonds;
				break;
			}
			case ("Equipment"):
			{
				rewardID = RewardID.Equipment;
				break;
			}
			case ("Perk"):
			{
				rewardID = RewardID.Perk;
				break;
			}
			case ("Relics"):
			{
				rewardID = RewardID.Relics;
				break;
			}
			// Both helper weapon types map to one reward ID, as do the two pet types below;
			// unlisted type names give RewardID.None.
			case ("HelperWeapon"):
			case ("FortuneHelperWeapon"):
			{
				rewardID = RewardID.HelperWeapon;
				break;
			}
			case ("SkillPoint"):
			{
				rewardID = RewardID.SkillPoint;
				break;
			}
			case ("ChestTokens"):
			{
				rewardID = RewardID.ChestTokens;
				break;
			}
				case ("Avatar"):
			{
				rewardID = RewardID.Avatar;
				break;
			}
			case ("Pet"):
			case ("RandomLevelPet"):
			{
				rewardID = RewardID.Pet;
				break;
			}
			case ("RandomPetWithLevel"):
			{
				rewardID = RewardID.PetWithLevel;
				break;
			}
				
		}
		return rewardID;
	}
}
