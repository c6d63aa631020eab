/// <summary>
/// Keeps the account flags that the server sends. SyncAccount sets cheaterState and isDev from a
/// successful answer, with absent keys giving None and false, and then calls accountSyncedDelegate.
/// A failed answer changes nothing and calls no delegate.
/// </summary>
public enum CheaterState {
	None,
	Flagged
}

public class AccountModel : Singleton<AccountModel> {
	public System.Action accountSyncedDelegate;
	public CheaterState cheaterState { get; private set; }
	public bool isDev { get; private set; }

	public void SyncAccount() {
		ServerAPI.AccountSync(delegate(ServerResponse result) {
			if (result.IsSuccess) {
				cheaterState = result.GetValueOrDefault<CheaterState>("CheaterState", CheaterState.None);
				isDev = result.GetValueOrDefault<bool>("IsDev", false);
				if (accountSyncedDelegate != null) {
					accountSyncedDelegate();
				}
			}
		});
	}
}
