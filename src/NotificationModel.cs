/// <summary>
/// Shows a notification only as a debug log line that names its duration.
/// </summary>
public class NotificationModel : Singleton<NotificationModel> {
	public void ShowNotification(string iText, float iSeconds) {
		GHDebug.Log("Notification (" + iSeconds + "s): " + iText);
	}
}
