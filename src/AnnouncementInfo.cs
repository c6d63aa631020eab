/*
 * Holds the data for one announcement, with properties that only the class itself can set, and
 * round-trips it through a string-keyed dictionary for saving. LoadSaveDict changes only the
 * values whose keys are present, so loading into a default-constructed instance keeps -1,
 * MinValue, None and empty strings for any missing entry. Equality and hashing both compare the
 * category name followed by the ID text.
 */
using System;
using System.Collections.Generic;

public class AnnouncementInfo {
	/// <summary>
	/// Marks an unset announcement so that LoadSaveDict can fill in whatever the saved data holds.
	/// </summary>
	public AnnouncementInfo() {
		announcementID = -1;
		timeStamp = DateTime.MinValue;
		category = AnnouncementCategory.None;
		title = string.Empty;
		description = string.Empty;
		imageID = string.Empty;
		reward = RewardID.None;
		rewardAmount = 0;
	}

	/// <summary>
	/// The reward parameters are optional, so an announcement with no reward gets None and an
	/// amount of 0.
	/// </summary>
	public AnnouncementInfo(int iAnnouncementID, DateTime iTimeStamp, AnnouncementCategory iCategory, string iTitle, string iDescription, string iImageID, RewardID iReward = RewardID.None, float iRewardAmount = 0) {
		announcementID = iAnnouncementID;
		timeStamp = iTimeStamp;
		category = iCategory;
		title = iTitle;
		description = iDescription;
		imageID = iImageID;
		reward = iReward;
		rewardAmount = iRewardAmount;
	}

	public int announcementID { get; private set; }
	public DateTime timeStamp { get; private set; }
	public AnnouncementCategory category { get; private set; }
	public string title { get; private set; }
	public string description { get; private set; }
	public string imageID { get; private set; }
	public RewardID reward { get; private set; }
	public float rewardAmount { get; private set; }

	#region SaveLoad
	public Dictionary<string, object> GetSaveDict() {
		Dictionary<string, object> lSaveDict = new Dictionary<string, object>();

		lSaveDict["announcementID"] = announcementID;
		lSaveDict["timeStamp"] = timeStamp;
		lSaveDict["category"] = category;
		lSaveDict["title"] = title;
		lSaveDict["description"] = description;
		lSaveDict["imageID"] = imageID;
		lSaveDict["reward"] = reward;
		lSaveDict["rewardAmount"] = rewardAmount;

		return lSaveDict;
	}

	public void LoadSaveDict(Dictionary<string, object> saveDict) {
		if (saveDict.ContainsKey("announcementID")) {
			// Each unboxing cast needs the stored object to be exactly that type; a value stored
			// as, say, a long or double throws InvalidCastException.
			announcementID = (int)saveDict["announcementID"];
		}
		if (saveDict.ContainsKey("timeStamp")) {
			timeStamp = (DateTime)saveDict["timeStamp"];
		}
		if (saveDict.ContainsKey("category")) {
			// The enum entries are unboxed as int before the enum cast, so they must be stored as
			// int or as an enum whose underlying type is int.
			category = (AnnouncementCategory)(int)saveDict["category"];
		}
		if (saveDict.ContainsKey("title")) {
			title = (string)saveDict["title"];
		}
		if (saveDict.ContainsKey("description")) {
			description = (string)saveDict["description"];
		}
		if (saveDict.ContainsKey("imageID")) {
			imageID = (string)saveDict["imageID"];
		}
		if (saveDict.ContainsKey("rewardAmount")) {
			rewardAmount = (float)saveDict["rewardAmount"];
		}
		if (saveDict.ContainsKey("reward")) {
			reward = (RewardID)(int)saveDict["reward"];
		}
	}
	#endregion

	public override bool Equals(object obj) {
		if (obj == null)
			return false;
		AnnouncementInfo u = obj as AnnouncementInfo;
		if (u == null)
			return false;
    
		// Compares the category name followed by the ID, so ID 7 matches only another announcement
		// with the same category name and ID 7.
		return u.category.ToString() + u.announcementID.ToString() == category.ToString() + announcementID.ToString();
	}
  
	public override int GetHashCode() {
		// Uses the same string as Equals so that equal announcements hash alike in sets and
		// dictionaries.
		return (category.ToString() + announcementID.ToString()).GetHashCode();
	}
}
