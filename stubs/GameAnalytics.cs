// Stand-in for the GameAnalytics Unity SDK: records and prints each event it is sent.
using System;
using System.Collections.Generic;

namespace GameAnalyticsSDK {
	public enum GAResourceFlowType {
		Source,
		Sink
	}

	public static class GameAnalytics {
		/// <summary>
		/// Tests read this list; the SDK class keeps no such record and sends events out.
		/// </summary>
		public static List<string> sent = new List<string>();

		public static void NewDesignEvent(string eventName) {
			Send("Design " + eventName);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) {
			Send("Resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId);
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) {
			Send("Business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType + " " + receipt + " " + signature);
		}

		private static void Send(string iEvent) {
			sent.Add(iEvent);
			Console.WriteLine("[GameAnalytics] " + iEvent);
		}
	}
}
