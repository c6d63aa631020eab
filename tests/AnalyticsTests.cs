/*
 * Tests the analytics model against a served account and a started game, which the GameTest base
 * sets up. Each test reads back what the stub SDKs recorded in Analytics.sent and
 * GameAnalytics.sent, and the Swrve tests also read the captured log. The cases show which account
 * flags and switches hold events back, how event names are built, and how the Swrve switch is
 * saved.
 */
using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class AnalyticsTests : GameTest {
	/// <summary>
	/// account holds extra account fields, such as "\"IsDev\":true", and is empty for a plain
	/// player.
	/// </summary>
	private AnalyticsModel StartAnalytics(string account = "") {
		Serve(account);
		StartGame();
		return Singleton<AnalyticsModel>.instance;
	}

	[Theory]
	[InlineData("", "TestEvent.Regular")]
	[InlineData("\"IsDev\":true", "TestEvent.Dev")]
	public void TestEventIsSentOneSecondAfterTheStart(string account, string testEvent) {
		StartAnalytics(account);
		// At 0.9 seconds nothing has gone out; 0.1 seconds later the test event has, with
		// GameAnalytics getting the name with colons in place of dots.
		Time.Advance(0.9);
		Assert.Empty(Analytics.sent);

		Time.Advance(0.1);
		Assert.Equal(new[] { "CustomEvent " + testEvent }, Analytics.sent);
		Assert.Equal(new[] { "Design " + testEvent.Replace('.', ':') }, GameAnalytics.sent);
	}

	[Fact]
	public void LogCallsSendTheirNames() {
		AnalyticsModel analytics = StartAnalytics();

		// A null value is sent as an empty text, which gives "Key=" in the checked line.
		analytics.LogEvent("Custom.Event", new System.Collections.Generic.Dictionary<string, string> { { "Key", null } });
		analytics.LogCurrentVersion();
		analytics.LogTutorialStart(TutorialID.Intro);
		analytics.LogTutorialFinished(TutorialID.Prestige);
		analytics.LogFairyShown();
		analytics.LogFairyClicked();
		analytics.LogFatFairyShown();
		analytics.LogFatFairyClicked();
		analytics.LogFairyVideoShown(FairyReward.Gold);
		analytics.LogFairyVideoAccepted(FairyReward.Gold);
		// A whale payer turns the Diamonds video events into WhaleShown and WhaleAccepted; Gold
		// ones before this stay plain.
		Singleton<IAPModel>.instance.payerStatus = PayerStatus.Whale;
		analytics.LogFairyVideoShown(FairyReward.Diamonds);
		analytics.LogFairyVideoAccepted(FairyReward.Diamonds);
		// The expected "Prestige:2:130" shows the second figure rounded down to a multiple of ten:
		// 139 gives 130.
		analytics.LogPrestigeEvent(2, 139);

		Assert.Equal(new[] { "Custom:Event", "GameVersion:1:0:0", "Tutorial:Intro:Start", "Tutorial:Prestige:Finished", "Fairy:Shown", "Fairy:Clicked", "Fairy:Fat:Shown", "Fairy:Fat:Clicked", "FairyVideo:Gold:Shown", "FairyVideo:Gold:Accepted", "FairyVideo:Diamonds:WhaleShown", "FairyVideo:Diamonds:WhaleAccepted", "Prestige:2:130" }, GameAnalytics.sent.Select(e => e.Substring("Design ".Length)));
		Assert.Equal("CustomEvent Custom.Event Key=", Analytics.sent[0]);
		Assert.Equal("CustomEvent Tutorial.Intro.Start MinutesActive=" + (int)(GHTime.totalActiveGameTime / 60) + " DaysInactive=0", Analytics.sent[2]);
	}

	[Fact]
	public void LogIAPSendsTheTransactionBusinessEventAndConversion() {
		AnalyticsModel analytics = StartAnalytics();

		// The default prices are used: 4.99 is recorded as 499 in the business event. An empty
		// placement drops the suffix from the conversion event.
		analytics.LogIAP(IAPItem.DiamondsLarge, "receipt", "signature", PurchaseType.Shop, "gems");
		analytics.LogIAP(IAPItem.DiamondsSmall, "receipt", "signature", PurchaseType.IAP, string.Empty);

		Assert.Equal(new[] { "Transaction DiamondsLarge 4.99 USD", "CustomEvent IAP.Conversion.Shop.gems", "Transaction DiamondsSmall 0.99 USD", "CustomEvent IAP.Conversion.IAP" }, Analytics.sent);
		Assert.Equal("Business USD 499 Shop gems Shop receipt signature", GameAnalytics.sent[0]);
	}

	[Fact]
	public void ResourceEventsGoToGameAnalytics() {
		// In test mode with a dev account, resource events still reach GameAnalytics.
		GameModel.isTestMode = true;
		AnalyticsModel analytics = StartAnalytics("\"IsDev\":true");

		analytics.LogResourceGain(ResourceType.Gold, 10, "Quest", "q1");
		analytics.LogPurchaseItem(PurchaseType.Shop, "Pet", ResourceType.Diamonds, 20);

		Assert.Equal(new[] { "Resource Source Gold 10 Quest q1", "Resource Sink Diamonds 20 Shop Pet" }, GameAnalytics.sent);
	}

	[Theory]
	[InlineData("\"CheaterState\":\"Flagged\"", false, false, false)]
	[InlineData("\"IsDev\":true", false, false, true)]
	[InlineData("", true, false, true)]
	[InlineData("", false, true, false)]
	public void GatedCallsSendNothingUnlessForced(string account, bool testMode, bool teaPot, bool resourceSent) {
		AnalyticsModel analytics = StartAnalytics(account);
		GameModel.isTestMode = testMode;
		ServerAPI.isTeaPot = teaPot;

		analytics.LogFairyShown();
		analytics.LogIAP(IAPItem.DiamondsSmall, "receipt", "signature", PurchaseType.IAP, "gems");
		analytics.LogResourceGain(ResourceType.Gold, 10, "Quest", "q1");
		Assert.Equal(resourceSent, GameAnalytics.sent.Any(e => e.StartsWith("Resource")));
		Assert.Empty(Analytics.sent);

		analytics.LogEvent("Forced", null, true);
		Assert.Equal(new[] { "CustomEvent Forced" }, Analytics.sent);
	}

	[Fact]
	public void SwrveSwitchIsSavedAndInitsOnce() {
		AnalyticsModel analytics = StartAnalytics();

		analytics.SetCanDoSwrveByServer(true);
		// The repeated call must not init again: the assertion below finds exactly one init line.
		analytics.SetCanDoSwrveByServer(true);
		SaveDict<ISavableGlobal> save = new SaveDict<ISavableGlobal>();
		analytics.SaveToSaveDict(save);
		// The saved dictionary still holds true, so loading it after this turns the switch back
		// on.
		analytics.SetCanDoSwrveByServer(false);

		Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("GH: initing swrve:0"));
		Assert.Contains("GH: not initing swrve because canDoSwr == false", log.ToString());
		Assert.False(analytics.CanDoSwrve());
		analytics.LoadFromSaveDict(save);
		Assert.True(analytics.CanDoSwrve());
		Assert.Equal("SWRVE_API_KEY", analytics.GetSwrveApiKey());
	}

	[Fact]
	public void SwrveIsNotInitedForACheaterAndUsesTheDevKeyForDev() {
		AnalyticsModel analytics = StartAnalytics("\"CheaterState\":\"Flagged\",\"IsDev\":true");

		analytics.SetCanDoSwrveByServer(true);
		// A flagged cheater gets no init even when the server allows it, while the dev flag still
		// picks the dev key and game ID 0.
		analytics.UpdatePlayerAttribute();

		Assert.DoesNotContain("initing swrve", log.ToString());
		Assert.Equal("SWRVE_DEV_API_KEY", analytics.GetSwrveApiKey());
		Assert.Equal(0, analytics.GetSwrveGameID());
	}
}
