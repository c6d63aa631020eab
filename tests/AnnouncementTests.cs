using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnnouncementTests : GameTest {
	[Fact]
	public void StartPullsTheSampleAnnouncements() {
		AnnouncementModel model = StartGame();

		Assert.Equal(new[] { 4, 3, 2, 1 }, IDs(model));
		AnnouncementInfo welcome = model.allAnnoucements[3];
		Assert.Equal(AnnouncementCategory.News, welcome.category);
		Assert.Equal("NEWS_WELCOME_TITLE", welcome.title);
		Assert.Equal(RewardID.Diamonds, welcome.reward);
		Assert.Equal(50, welcome.rewardAmount);
		Assert.Equal(4, model.newAnnouncementsCount);
	}
}
