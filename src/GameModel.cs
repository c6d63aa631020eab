using UnityEngine;

/// <summary>
/// The start: the first scene holds it, and its Start makes the models and syncs the account.
/// </summary>
public class GameModel : MonoBehaviour {
	public static string appVersion = Application.version;
	public static bool isTestMode = false;

	void Start() {
		_ = Singleton<LocalizationModel>.instance;
		_ = Singleton<AnnouncementModel>.instance;
		_ = Singleton<AnalyticsModel>.instance;
		Singleton<AccountModel>.instance.SyncAccount();
	}
}
