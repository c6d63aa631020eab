/*
 * Builds the announcement panel. InitPanel sorts the model's posts, keeps those of the saved tab
 * that the player has not removed, and makes one list item from the prefab for each. It then marks
 * the tab seen: by the current time for news, by the highest listed ID for the clan tab.
 */
using System.Collections.Generic;
using UnityEngine;

public enum AnnouncementTab {
	News,
	Clan
}

public enum AnnouncementListType {
	News,
	Clan
}

public class AnnouncementPanelScript : MonoBehaviour {
	public List<AnnouncementListItem> listItems = new List<AnnouncementListItem>();

	/// <summary>
	/// Lists the saved tab's announcements that the player has not removed, newest first, then marks the tab seen.
	/// </summary>
	public void InitPanel() {
		AnnouncementModel aMod = Singleton<AnnouncementModel>.instance;
		aMod.SortAnnouncements();
		int highestID = 0;
		foreach (AnnouncementInfo info in aMod.allAnnoucements) {
			bool isNews = aMod.GetAnnouncementListType(info.category) == AnnouncementListType.News;
			// The removed-ID list is picked by the post's list type, so news and clan removals are
			// kept apart.
			if (aMod.GetAnnouncementTab(info.category) != aMod.savedTab || (isNews ? aMod.allNewsRemove : aMod.allClanRemove).Contains(info.announcementID)) {
				continue;
			}
			AnnouncementListItem item = Instantiate(Resources.Load("Prefabs/AnnouncementListItem") as GameObject).GetComponent<AnnouncementListItem>();
			item.InitListItem(info);
			listItems.Add(item);
			highestID = System.Math.Max(highestID, info.announcementID);
		}
		if (aMod.savedTab == AnnouncementTab.News) {
			aMod.UpdateLastSeenTime();
		} else {
			// If nothing was listed, highestID stays 0 and is passed on as such.
			aMod.UpdateLastSeenID(highestID);
		}
	}
}
