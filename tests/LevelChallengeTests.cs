/*
 * Checks the level challenge screen: entry from the menu, the 20-frame page grid, record digits,
 * paging, locks, and the buttons that lead to play or back to the menu. Frame numbers and records
 * are only visible as pictures, so they are counted or read back from `show` output. RunMaxLevel
 * in PlayerPrefs sets how far locks begin. Tests can narrow the level range and start page through
 * MenuScript's statics.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EngineHost;
using UnityEngine;
using Xunit;

// The level challenge screen, reached from the menu's Easy button. The page and level count are static: reset both ways.
public class LevelChallengeTests : PlayerTest, System.IDisposable
{
	/// <summary>
	/// With 79 as the reached index, all 80 default levels are open; a test that lowers it sees
	/// locks on the frames past it.
	/// </summary>
	public LevelChallengeTests() { Dispose(); PlayerPrefs.SetInt("RunMaxLevel", 79); }

	/// <summary>
	/// Called from the constructor as well, so every test starts on page 0 with 80 levels, whatever
	/// the previous test left behind.
	/// </summary>
	public void Dispose() { MenuScript.SelPageB = 0; MenuScript.DefMaxLevelB = 80; }

	static void Enter() { Run("wait 1", "tap pb_easy", "wait 1"); }

	/// <summary>
	/// For example, "num_" counts frame-number digits and "fr__lock" counts lock pictures.
	/// </summary>
	static int Count(string prefix) { return Show().Count(l => l.StartsWith("picture " + prefix)); }

	// The record text, read left to right off the digit pictures that `show` lists.
	static string Record()
	{
		// Digits are sorted by their x coordinate. "brackers1" must be replaced before "brackers",
		// or it would turn into "(1". For example, nums_0, nums_2, nums_colon, nums_0, nums_5,
		// nums_brackers, nums_3, nums_7 and nums_brackers1 read "02:05(37)".
		return string.Concat(Show().Select(l => Regex.Match(l, @"^picture nums_(\w+)\(Clone\) at \((\d+),")).Where(m => m.Success)
			.OrderBy(m => int.Parse(m.Groups[2].Value)).Select(m => m.Groups[1].Value.Replace("brackers1", ")").Replace("brackers", "(").Replace("colon", ":")));
	}

	static string Text(string name) { return Find("Canvas/UiPanel/" + name).GetComponent<UnityEngine.UI.Text>().text; }

	[Fact]
	public void PageShowsTwentyNumberedFramesAndShowsTheInterstitial()
	{
		Enter();
		GameObject[] frames = Enumerable.Range(1, 20).Select(n => Find("F" + n)).ToArray();
		Assert.DoesNotContain(null, frames);
		// Four distinct x values and five distinct y values make a 4 by 5 grid.
		Assert.Equal(4, frames.Select(f => f.transform.position.x).Distinct().Count());
		Assert.Equal(5, frames.Select(f => f.transform.position.y).Distinct().Count());
		// Frames 1 to 9 show one digit and frames 10 to 20 show two: 9 + 22 = 31 pictures.
		Assert.Equal(9 + 11 * 2, Count("num_"));
		Assert.Contains("Ads: InterstitialAd shown", Player.Log);
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData(125.4f, 37, "02:05(37)")]
	[InlineData(1.9f, 37, "")]
	[InlineData(10f, 5000, "00:10(999)")]
	public void RecordTextUnderItsLevel(float time, int count, string text)
	{
		// Key suffix 1 is the zero-based index of the second frame. 125.4 s shows as 02:05, 1.9 s
		// shows nothing, and a count of 5000 shows as 999.
		PlayerPrefs.SetFloat("RecordTime0_1", time);
		PlayerPrefs.SetInt("RecordCount0_1", count);
		Enter();
		Assert.Equal(text, Record());
	}

	[Fact]
	public void LevelsPastTheLastGetOnlyTheFrame()
	{
		// Page 3 holds frames 61 to 80. With 65 levels only frames 61 to 65 get two-digit numbers
		// (10 pictures), and only index 64, not index 65, gets a record.
		MenuScript.DefMaxLevelB = 65;
		MenuScript.SelPageB = 3;
		PlayerPrefs.SetFloat("RecordTime0_64", 50);
		PlayerPrefs.SetInt("RecordCount0_64", 3);
		PlayerPrefs.SetFloat("RecordTime0_65", 70);
		PlayerPrefs.SetInt("RecordCount0_65", 4);
		Enter();
		Assert.NotNull(Find("F80"));
		Assert.Equal(5 * 2, Count("num_"));
		Assert.Equal("00:50(3)", Record());
	}

	[Fact]
	public void RightArrowShowsTheNextPageAndDarkensForAMoment()
	{
		// 3725 s is 62 minutes 5 seconds; minutes are not wrapped at 60 in the record text.
		PlayerPrefs.SetFloat("RecordTime0_21", 3725);
		PlayerPrefs.SetInt("RecordCount0_21", 2);
		Enter();
		Run("tap pblv_right");
		Assert.True(Find("pblv_right").GetComponent<Renderer>().material.color.r < 0.9f);
		Run("wait 0.5");
		Assert.Equal(1f, Find("pblv_right").GetComponent<Renderer>().material.color.r, 3);
		Assert.Equal(1, MenuScript.SelPageB);
		Assert.NotNull(Find("F40"));
		Assert.Null(Find("F1"));
		// Page 1 holds frames 21 to 40, all with two digits.
		Assert.Equal(20 * 2, Count("num_"));
		Assert.Equal("62:05(2)", Record());
		Assert.Empty(Errors);
	}

	[Fact]
	public void PagesWrapAtBothEnds()
	{
		Enter();
		// From page 0, the left arrow wraps to page 3, the last of four pages for 80 levels; right
		// from page 3 returns to page 0.
		Run("tap pblv_left", "wait 0.5");
		Assert.Equal(3, MenuScript.SelPageB);
		Assert.NotNull(Find("F80"));
		Run("tap pblv_right", "wait 0.5");
		Assert.Equal(0, MenuScript.SelPageB);
		Assert.NotNull(Find("F1"));
	}

	[Fact]
	public void TappedFramePlaysThatLevel()
	{
		Enter();
		Run("tap F3", "wait 2");
		Assert.Equal("MainGame", Player.Scene);
		// Frames are numbered from 1 and levels from 0, so F3 plays index 2.
		Assert.Equal(2, MenuScript.SelLevelB);
		Assert.Equal(0, MenuScript.SelThemes);
		Assert.Equal("3", Text("TextLevel"));
		Assert.Contains("/72(", Text("TextTiles"));
		Assert.Empty(Errors);
	}

	// Levels past the reached one show a lock and a tap on them does nothing; three-digit frames play their level.
	[Theory]
	[InlineData(0, 0, 19, "F2", "LevelChallenge", 0)]
	[InlineData(100, 5, 0, "F101", "MainGame", 100)]
	public void FramesPastTheReachedLevelAreLocked(int reached, int page, int locks, string frame, string scene, int level)
	{
		// Reached index 0 leaves only F1 open (19 locks on page 0). Index 100 with 101 levels
		// opens every frame on page 5, which starts at F101.
		PlayerPrefs.SetInt("RunMaxLevel", reached);
		MenuScript.DefMaxLevelB = 101;
		MenuScript.SelPageB = page;
		Enter();
		Assert.Equal(locks, Count("fr__lock"));
		Run("tap " + frame, "wait 1");
		Assert.Equal(scene, Player.Scene);
		Assert.Equal(level, MenuScript.SelLevelB);
	}

	[Fact]
	public void RandomPlaysALevelOfTheEighty()
	{
		Enter();
		Run("tap pblv_random", "wait 2");
		Assert.Equal("MainGame", Player.Scene);
		// The range is inclusive, covering all 80 default levels.
		Assert.InRange(MenuScript.SelLevelB, 0, 79);
		Assert.Equal((MenuScript.SelLevelB + 1).ToString(), Text("TextLevel"));
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("tap pblv_menu")]
	[InlineData("key Escape")]
	public void BackLoadsTheMenu(string command)
	{
		Enter();
		Run(command, "wait 1");
		Assert.Equal("Menu", Player.Scene);
		Assert.Empty(Errors);
	}
}
