public enum ClanRole {
	Member,
	Officer,
	Leader
}

public class ClanModel : Singleton<ClanModel> {
	public System.Action<Clan> ClanChangedDelegate;
	public Clan myClan { get; private set; }
	public ClanMember player { get; private set; }

	public static string GetClanRoleSprite(ClanRole iRole) {
		return "<sprite=\"textSprites\" index=" + (29 + (int)iRole) + ">";
	}

	/// <summary>
	/// The player joined iClan with iRole, or left their clan when iClan is null.
	/// </summary>
	public void ChangeClan(Clan iClan, string iPlayerName, ClanRole iRole) {
		myClan = iClan;
		player = iClan == null ? null : new ClanMember(iPlayerName, iRole);
		if (ClanChangedDelegate != null) {
			ClanChangedDelegate(myClan);
		}
	}
}
