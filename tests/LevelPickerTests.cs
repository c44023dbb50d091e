/*
 * Exercises the one-level picker through clicks at fixed screen points and the theme screen
 * through messages and the Escape key. The preview is measured by the child count of MjMastObj1.
 * That count is compared with the number of '#' cells in the level's row of the level tables. Both
 * screens are expected to lead to MainGame with the chosen level or back to the menu.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

// The one-level picker (LevelSingle, with QuickShowProc's preview) and the theme screen (LevelView4Fix).
public class LevelPickerTests : PlayerTest
{
	/// <summary>
	/// Screen points of the picker's right and left arrows, at the same height.
	/// </summary>
	const string Right = "click 575 354", Left = "click 145 354";

	static int Preview() { return Find("MjMastObj1").transform.childCount; }

	static int Cubes(int level)
	{
		string[][] tables = { LevelTable0.TabDef, LevelTable1.TabDef0, LevelTable2.TabDef0 };
		// Levels 0 to 24 use table 0, 25 to 49 table 1, and 50 onward table 2, indexed from each
		// table's start. For example, level 30 reads row 5 of LevelTable1.TabDef0.
		int t = level < 25 ? 0 : level < 50 ? 1 : 2;
		return tables[t][level - 25 * t].Count(c => c == '#');
	}

	static void Label(string text) { Assert.Contains(Show(), l => l.StartsWith("label") && l.EndsWith("\"" + text + "\"")); }

	static string Level() { return Find("Canvas/UiPanel/TextLevel").GetComponent<UnityEngine.UI.Text>().text; }

	[Fact]
	public void LevelSinglePagesThePreviewAndPlaysTheShownLevel()
	{
		// Key suffix 1 is the second level, so only "Level:2" carries "(02:05)".
		PlayerPrefs.SetFloat("RecordTime0_1", 125.4f);
		Run("wait 1", "load LevelSingle", "wait 0.5");
		Label("Level:1");
		Assert.Equal(Cubes(0), Preview());
		Run(Right, "wait 0.5");
		Label("Level:2 (02:05)");
		Assert.Equal(Cubes(1), Preview());
		// Two lefts from level 2 wrap to 70, and the right arrow then leaves it at 70, so the top
		// end does not wrap.
		Run(Left, "wait 0.5", Left, "wait 0.5");
		Label("Level:70");
		Run(Right, "wait 0.5");
		Label("Level:70");
		Assert.Equal(Cubes(69), Preview());
		Run("tap Cube_Box(Clone)", "wait 2");
		Assert.Equal("MainGame", Player.Scene);
		Assert.Equal(69, MenuScript.SelLevelB);
		Assert.Equal("70", Level());
		Assert.Empty(Errors);
	}

	// Opens on MenuScript.SelPage; one level from each table, and past the last level an empty preview.
	[Theory]
	[InlineData(3)]
	[InlineData(30)]
	[InlineData(60)]
	[InlineData(70)]
	public void PreviewOfTheOpeningPage(int page)
	{
		Run("wait 1");
		MenuScript.SelPage = page;
		Run("load LevelSingle", "wait 0.5");
		Label("Level:" + (page + 1));
		// Page 70 is one past the last level index (69), so its label reads 71 and its preview is
		// empty.
		Assert.Equal(page < 70 ? Cubes(page) : 0, Preview());
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData("LevelSingle", "click 29 1129")]
	[InlineData("LevelSingle", "key Escape")]
	[InlineData("LevelView4Fix", "send LevelView4Fix OnButtomHome")]
	[InlineData("LevelView4Fix", "key Escape")]
	public void HomeOrEscapeLoadsTheMenu(string scene, string command)
	{
		Run("wait 1", "load " + scene, "wait 0.5", command, "wait 1");
		Assert.Equal("Menu", Player.Scene);
		Assert.Empty(Errors);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void LevelView4FixShowsTheThemeTitle(int theme)
	{
		Run("wait 1");
		MenuScript.SelThemes = theme;
		Run("load LevelView4Fix", "wait 0.5");
		Assert.Contains(Show(), l => l.StartsWith("picture lv_" + (theme + 1) + "(Clone) at ("));
		Assert.Empty(Errors);
	}

	[Fact]
	public void LevelView4FixPlaysTheSelectedItem()
	{
		Run("wait 1", "load LevelView4Fix", "wait 0.5", "send LevelView4Fix SelectItem 5", "wait 2");
		Assert.Equal("MainGame", Player.Scene);
		Assert.Equal(5, MenuScript.SelLevelB);
		Assert.Equal("6", Level());
		Assert.Empty(Errors);
	}

	[Fact]
	public void LevelView4FixIgnoresASecondPressWithinASecond()
	{
		Run("wait 1", "load LevelView4Fix", "wait 0.5");
		// Reset first, so any level started by the ignored SelectItem would show as a change.
		MenuScript.SelLevelB = 0;
		Find("LevelView4Fix").SendMessage("OnButtomHome");
		Run("send LevelView4Fix SelectItem 5", "wait 1");
		Assert.Equal("Menu", Player.Scene);
		Assert.Equal(0, MenuScript.SelLevelB);
	}
}
