using System;
using System.Collections.Generic;

public class AnalyticsModel : Singleton<AnalyticsModel>, ISavable<ISavableGlobal>, ISavableGlobal {
	bool canDoSwr = false;
	bool swrveInitialized = false;

	void Awake() {
	}

	void OnDestroy() {
	}

	void Start() {
		Invoke("LogTestEvent", 1f);
	}

	void Update() {
	}

	public void SaveToSaveDict(SaveDict<ISavableGlobal> saveDict) {
		saveDict.Add("canDoSwr", canDoSwr);
	}

	public void LoadFromSaveDict(SaveDict<ISavableGlobal> saveDict) {
		canDoSwr = saveDict.GetValueOrDefault<bool>("canDoSwr", false);
	}

	public void SetCanDoSwrveByServer(bool iCanDoSwrve) {
		canDoSwr = iCanDoSwrve;
		TryInitSwrve();
	}

	public bool CanDoSwrve() {
		return canDoSwr;
	}

	public void UpdatePlayerAttribute() {
		// do nothing if playerModel is not set up yet;
		PlayerModel playerModel = Singleton<PlayerModel>.instance;
		if (playerModel == null) {
			return;
		}

		if (Singleton<AccountModel>.instance.cheaterState == CheaterState.Flagged) {
			return;
		}

		IAPModel iapModel = Singleton<IAPModel>.instance;

		if (canDoSwr && swrveInitialized) {
			Dictionary<string, string> iUserAtt = new Dictionary<string, string>();
			iUserAtt.Add("appVersion", GameModel.appVersion);
		}
	}

	public void LogIAP(IAPItem iIapItem, string receipt, string signature, PurchaseType purchaseType, string itemName) {
		if (Singleton<AccountModel>.instance.cheaterState == CheaterState.Flagged || GameModel.isTestMode || Singleton<AccountModel>.instance.isDev || ServerAPI.isTeaPot) {
			return;
		}

		// unity version
		UnityEngine.Analytics.Analytics.Transaction(iIapItem.ToString(), (decimal)Singleton<IAPModel>.instance.GetIAPPrice(iIapItem), "USD", null, null);

		GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", Convert.ToInt32(IAPModel.GetDefaultIAPPriceInUSD(iIapItem) * 100), purchaseType.ToString(), itemName, purchaseType.ToString(), receipt, signature);

		string iEvent = "IAP.Conversion." + purchaseType;
		if (itemName != null && itemName.Length > 0) {
			iEvent += "." + itemName;
		}
		LogEvent(iEvent);
	}

	public void LogCurrentVersion() {
		LogEvent("GameVersion." + GameModel.appVersion);
	}

	private string GetMinutesPlayed() {
		return string.Empty + (int)(GHTime.totalActiveGameTime / 60);
	}

	private string GetDaysInactive() {
		return string.Empty + (int)(GHTime.totalInactiveGameTime / 60 / 60 / 24);
	}

	public void LogTutorialStart(TutorialID tutorialID) {
		// unity version
		Dictionary<string, string> iPayLoad = new Dictionary<string, string>();
		iPayLoad.Add("MinutesActive", GetMinutesPlayed());
		iPayLoad.Add("DaysInactive", GetDaysInactive());
		LogEvent("Tutorial." + tutorialID + ".Start", iPayLoad);
	}

	public void LogTutorialFinished(TutorialID tutorialID) {
		// unity version
		Dictionary<string, string> iPayLoad = new Dictionary<string, string>();
		iPayLoad.Add("MinutesActive", GetMinutesPlayed());
		iPayLoad.Add("DaysInactive", GetDaysInactive());
		LogEvent("Tutorial." + tutorialID + ".Finished", iPayLoad);
	}

	public void LogResourceGain(ResourceType currency, int amount, string itemType, string itemID) {
		if (Singleton<AccountModel>.instance.cheaterState == CheaterState.Flagged || ServerAPI.isTeaPot) {
			return;
		}

		// GA version
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, currency.ToString(), amount, itemType, itemID);
	}

	public void LogPurchaseItem(PurchaseType purchaseType, string itemName, ResourceType currency, int cost, int quantity = 1) {
		if (Singleton<AccountModel>.instance.cheaterState == CheaterState.Flagged || ServerAPI.isTeaPot) {
			return;
		}

		// GA version
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, currency.ToString(), cost, GHTool.GetEnumString(purchaseType), itemName);
	}

	public void LogFairyShown () {
		LogEvent("Fairy.Shown");
	}

	public void LogFairyClicked () {
		LogEvent("Fairy.Clicked");
	}

	public void LogFatFairyShown () {
		LogEvent("Fairy.Fat.Shown");
	}

	public void LogFatFairyClicked () {
		LogEvent("Fairy.Fat.Clicked");
	}

	public void LogFairyVideoShown(FairyReward rewardType) {
		if (Singleton<IAPModel>.instance.payerStatus == PayerStatus.Whale) {
			LogEvent("FairyVideo." + GHTool.GetEnumString(rewardType) + ".WhaleShown");
		} else {
			LogEvent("FairyVideo." + GHTool.GetEnumString(rewardType) + ".Shown");
		}
	}

	public void LogFairyVideoAccepted(FairyReward rewardType) {
		if (Singleton<IAPModel>.instance.payerStatus == PayerStatus.Whale) {
			LogEvent("FairyVideo." + GHTool.GetEnumString(rewardType) + ".WhaleAccepted");
		} else {
			LogEvent("FairyVideo." + GHTool.GetEnumString(rewardType) + ".Accepted");
		}
	}

	public void LogPrestigeEvent(int prestigeCount, int _stageNumber) {
		int stageCount = (_stageNumber / 10) * 10;
		LogEvent("Prestige." + prestigeCount + "." + stageCount);
	}

	public void LogEvent(string iEvent, Dictionary<string, string> iPayLoad = null, bool iForceLog = false) {
		if (!iForceLog) {
			if (Singleton<AccountModel>.instance.cheaterState == CheaterState.Flagged || GameModel.isTestMode || Singleton<AccountModel>.instance.isDev || ServerAPI.isTeaPot) {
				return;
			}
		}

		// unity version
		Dictionary<string, object> lEventAtt = new Dictionary<string, object>();
		if (iPayLoad != null) {
			foreach(KeyValuePair<string, string> entry in iPayLoad) {
				lEventAtt.Add(entry.Key, entry.Value == null ? string.Empty : entry.Value);
			}
		}
		UnityEngine.Analytics.Analytics.CustomEvent(iEvent, lEventAtt);

		GHDebug.Log ("GH Analytics Log:" + iEvent);

		// GA version
		string gaEvent = iEvent.Replace(".", ":");
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent(gaEvent);
	}

	void TryInitSwrve() {
		if (canDoSwr) {
			if (Singleton<AccountModel>.instance.cheaterState == CheaterState.None && !swrveInitialized) {
				GHDebug.Log ("GH: initing swrve:"+GetSwrveGameID());
				swrveInitialized = true;
			}
		} else {
			GHDebug.Log ("GH: not initing swrve because canDoSwr == false");
		}
	}

	public int GetSwrveGameID() {
		int gameID = 0;
		if (!Singleton<AccountModel>.instance.isDev) {
			gameID = 0;
		}
		return gameID;
	}

	public string GetSwrveApiKey() {
		string apiKey = "SWRVE_DEV_API_KEY";
		if (!Singleton<AccountModel>.instance.isDev) {
			apiKey = "SWRVE_API_KEY";
		}
		return apiKey;
	}

	// test
	private void LogTestEvent() {
		string iEvent = "TestEvent";
		#if UNITY_IPHONE
		iEvent += ".IOS";
		#elif UNITY_ANDROID
		iEvent += ".Android";
		#endif
		if (Singleton<AccountModel>.instance.isDev) {
			iEvent += ".Dev";
		} else {
			iEvent += ".Regular";
		}
		LogEvent(iEvent, null, true);
	}

	public void TestSetUserAtt() {
	}
}
