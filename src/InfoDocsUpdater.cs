/*
 * Fetches the server's localization update. A successful answer replaces localizationUpdate with
 * its data; a failed one keeps the previous dictionary, which starts out empty. Either way the
 * callback then runs.
 */
using System.Collections.Generic;

public static class InfoDocsUpdater {
	public static Dictionary<string, object> localizationUpdate { get; private set; } = new Dictionary<string, object>();

	public static void UpdateLocalizationUpdate(System.Action iCallback) {
		ServerAPI.LocalizationUpdate(delegate(ServerResponse result) {
			if (result.IsSuccess) {
				localizationUpdate = result.GetData();
			}
			if (iCallback != null) {
				iCallback();
			}
		});
	}
}
