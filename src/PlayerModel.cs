/// <summary>
/// Tutorial identifiers, plus a player model singleton that has no members of its own.
/// </summary>
public enum TutorialID {
	Intro,
	Prestige
}

public class PlayerModel : Singleton<PlayerModel> {
}
