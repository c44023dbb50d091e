using System;
using System.Globalization;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

// The start-up (StartScript) and the menu (MenuScript, MenuAniProc), run from Start as the example builds them.
public class StartMenuTests : PlayerTest, IDisposable
{
	readonly CultureInfo culture = CultureInfo.CurrentUICulture;

	public void Dispose() { CultureInfo.CurrentUICulture = culture; }

	// Starts the player afresh on a machine whose language is the given culture's.
	static void StartIn(string name)
	{
		CultureInfo.CurrentUICulture = new CultureInfo(name);
		Host.Start();
	}

	[Theory]
	[InlineData("zh-TW", "Chinese")]
	[InlineData("zh-CN", "Chinese")]
	[InlineData("en-US", "English")]
	public void StartTakesTheLanguageRequestsAdsAndLoadsTheMenu(string name, string language)
	{
		StartIn(name);
		Assert.Equal(language, StartScript.Language);
		Run("wait 0.4");
		Assert.Equal("Start", Player.Scene);
		Assert.Contains("Ads: BannerView requested", Player.Log);
		Assert.Contains("Ads: InterstitialAd requested", Player.Log);
		Run("wait 0.2");
		Assert.Equal("Menu", Player.Scene);
		Assert.NotNull(Find("StartScript"));
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("zh-TW", "title_zh", "title_en")]
	[InlineData("en-US", "title_en", "title_zh")]
	public void MenuShowsTheTitleOfTheLanguage(string name, string shown, string hidden)
	{
		StartIn(name);
		Run("wait 1");
		Assert.NotNull(Find("MenuGroup/" + shown));
		Assert.Null(Find("MenuGroup/" + hidden));
		Assert.Contains(Show(), l => l.StartsWith("3dtext " + shown + " "));
	}

	[Fact]
	public void EasyHidesItselfReloadsTheBannerAndOpensLevelChallenge()
	{
		Run("wait 1");
		MenuScript.SelThemes = 2;
		MenuScript.SelContinue = true;
		int from = Player.Log.Count;
		Run("tap pb_easy");
		Assert.Null(Find("MenuGroup/pb_easy"));
		Run("wait 0.1");
		Assert.NotNull(Find("MenuGroup/pb_easy"));
		Run("wait 0.5");
		Assert.Equal("LevelChallenge", Player.Scene);
		Assert.Equal(0, MenuScript.SelThemes);
		Assert.False(MenuScript.SelContinue);
		// The reload: the old banner destroyed, then a new one requested.
		var ads = Player.Log.Skip(from).Where(l => l.StartsWith("Ads: BannerView")).ToList();
		Assert.Equal(new[] { "Ads: BannerView destroyed", "Ads: BannerView requested" }, ads);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ContinueShowsWithSavedProgressAndOpensTheGame()
	{
		PlayerPrefs.SetInt("RecordLastCheck", 99);
		Run("wait 1");
		Assert.NotNull(Find("MenuGroup/pb_continue1"));
		Run("tap pb_continue");
		Assert.Null(Find("MenuGroup/pb_continue"));
		Assert.Empty(Errors);
		// Checked as the game loads: PlayScript uses the flag up soon after.
		for (int i = 0; i < 30 && Player.Scene == "Menu"; i++) Player.Step();
		Assert.Equal("MainGame", Player.Scene);
		Assert.True(MenuScript.SelContinue);
	}

	[Fact]
	public void WithoutSavedProgressContinueStaysHiddenAndItsPlaceDoesNothing()
	{
		Run("wait 1");
		Assert.Null(Find("MenuGroup/pb_continue"));
		Assert.Null(Find("MenuGroup/pb_continue1"));
		int from = Player.Log.Count;
		// Where pb_continue would be: between pb_easy and pb_help.
		Run("click 360 640", "wait 0.5");
		Assert.Equal("Menu", Player.Scene);
		Assert.DoesNotContain(Player.Log.Skip(from), l => l.StartsWith("Checkray"));
		// The buttons come back after another button's tap, Continue still not.
		Run("tap pb_help", "wait 0.2");
		Assert.NotNull(Find("MenuGroup/pb_help"));
		Assert.Null(Find("MenuGroup/pb_continue"));
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("zh-TW", "help_zh")]
	[InlineData("en-US", "help_en")]
	public void HelpOpensThePictureAndTheNextClickClosesIt(string name, string picture)
	{
		string help = "button (x:54, y:181, width:612, height:918) \"\" " + picture;
		StartIn(name);
		Run("wait 1");
		Assert.DoesNotContain(help, Show());
		Run("tap pb_help", "wait 0.3");
		Assert.Contains(help, Show());
		// The closing click is used up: pb_easy under it is not taken.
		Run("tap pb_easy", "wait 0.5");
		Assert.DoesNotContain(help, Show());
		Assert.Equal("Menu", Player.Scene);
		Assert.Empty(Errors);
	}

	// The camera's angle around its target, in degrees, in the plane that it turns in.
	static float Angle(GameObject camera, Vector3 target)
	{
		Vector3 d = camera.transform.position - target;
		return (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI);
	}

	[Fact]
	public void CubeStackIsBuiltAroundTheTargetAndItsCameraSwings()
	{
		Run("wait 1");
		Vector3 target = Find("AniTarget").transform.position;
		var cubes = Player.Objects.Where(o => o.name.StartsWith("Mjbox_")).ToList();
		Assert.Equal(LevelTable0.TabDef[1].Count(c => c == '#' || c == '@'), cubes.Count);
		Assert.All(cubes, c => Assert.Contains(c.name, MenuAniProc.TabDefName.Select(n => n + "(Clone)")));
		Assert.All(cubes, c => Assert.True(Vector3.Distance(c.transform.position, target) < 2));
		GameObject camera = Find("Ani Camera");
		float a1 = Angle(camera, target);
		Run("wait 9");
		Assert.InRange(Angle(camera, target) - a1, 60, 66);
		Run("wait 10");
		Assert.InRange(Angle(camera, target) - a1, -3, 3);
		Assert.Empty(Errors);
	}
}
