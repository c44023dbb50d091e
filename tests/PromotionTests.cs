using System.Linq;
using EngineHost;
using Xunit;

// The menu's promotion (MenuScript.GetPhotos and its GUI button), fetched from the promotion stand-in.
public class PromotionTests : PlayerTest
{
	static string Button() { return Show().FirstOrDefault(l => l.StartsWith("button")); }

	[Fact]
	public void EnabledPromotionShowsItsPictureAtTheTopAndATapOpensItsUrl()
	{
		UsePromotions(StartPromotions(1));
		Host.Start();
		for (int i = 0; i < 10 && Button() == null; i++) Run("wait 0.5");
		// The picture is 360 x 120, on a 720-wide screen: centred at the top at its own size.
		Assert.Equal("button (x:180, y:0, width:360, height:120) \"\"", Button());
		Run("click 360 1240", "wait 0.1");
		Assert.Contains("OpenURL http://promo.example/app", Player.Log);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WithoutAnEnabledPromotionTheMenuHasNoButtonAndWorks(bool noServer)
	{
		if (noServer)
		{
			UsePromotions(1);
			Host.Start();
		}
		Run("wait 1", "wait 1");
		Assert.Null(Button());
		Assert.Equal(noServer, Player.Log.Any(l => l.StartsWith("WWW ") && l.Contains(" failed")));
		Run("click 360 1240", "tap pb_easy", "wait 1");
		Assert.DoesNotContain(Player.Log, l => l.StartsWith("OpenURL"));
		Assert.Equal("LevelChallenge", Player.Scene);
	}
}
