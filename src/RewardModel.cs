/*
 * Reward and resource enums, with a running sum of granted rewards: ProcessRewards adds each
 * answer's RewardAmount to the total kept under its RewardType.
 */
using System.Collections.Generic;

public enum RewardID {
	None,
	MonsterGold,
	Diamonds,
	Equipment,
	Perk,
	Relics,
	HelperWeapon,
	SkillPoint,
	ChestTokens,
	Avatar,
	Pet,
	PetWithLevel
}

public enum ResourceType {
	Gold,
	Diamonds
}

public enum FairyReward {
	Gold,
	Diamonds
}

public class RewardModel : Singleton<RewardModel> {
	public Dictionary<string, float> totals = new Dictionary<string, float>();

	/// <summary>
	/// Grants the reward that the server's answer carries.
	/// </summary>
	public void ProcessRewards(ServerResponse iResponse) {
		string type = iResponse.GetValueOrDefault<string>("RewardType", string.Empty);
		// A missing type is counted under the empty string and a missing amount adds 0. For
		// example, Diamonds 50 granted twice totals 100.
		totals[type] = totals.GetValueOrDefault(type) + iResponse.GetValueOrDefault<float>("RewardAmount", 0);
	}
}
