/// <summary>
/// Plain holders of a clan's name and of a member's player name and role, filled from the
/// constructor arguments.
/// </summary>
public class Clan {
	public string clanName;

	public Clan(string iClanName) {
		clanName = iClanName;
	}
}

public class ClanMember {
	public string playerName;
	public ClanRole clanRole;

	public ClanMember(string iPlayerName, ClanRole iClanRole) {
		playerName = iPlayerName;
		clanRole = iClanRole;
	}
}
