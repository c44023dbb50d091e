/*
 * Plays whole boards through typed player commands and reads game state off tile objects. Tile
 * names carry numbers after "MJ:" that Part splits. Type maps a tile's number through
 * MakeCube.RemarkCubeExistVal to its current type. Blocked computes from neighbouring cells, and
 * ClearPair and Finish clear pairs that the camera can see, turning the view by drags when needed.
 * Tests cover new boards, pair clearing, shape locking, hints and reshuffles, camera controls,
 * finishing and records, save and continue, and local levels read from text files in the current
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EngineHost;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

// The play screen: PlayScript on "Canvas" and MakeCube on "Scripts", driven through typed input.
public class PlayTests : PlayerTest
{
	/// <summary>
	/// The level index is static and must be set before MainGame loads. Three seconds let the board
	/// finish building.
	/// </summary>
	static void Play(int level) { MenuScript.SelLevelB = level; Run("wait 1", "load MainGame", "wait 3"); }

	static string Text(string name) { return Find(name).GetComponent<UnityEngine.UI.Text>().text; }

	static List<GameObject> Tiles() { return Player.Objects.Where(g => g.activeInHierarchy && g.name.StartsWith("MJ:")).ToList(); }

	// shape, number, type (as dealt), x, y, z
	static int[] Part(GameObject t) { return t.name.Substring(3).Split(':').Select(int.Parse).ToArray(); }

	/// <summary>
	/// Reads the current type from the live table, not the dealt type in the name, so it follows
	/// reshuffles.
	/// </summary>
	static int Type(GameObject t) { return MakeCube.RemarkCubeExistVal[Part(t)[1]] - '0'; }

	static bool Blocked(GameObject t)
	{
		// Cells of every active tile, of all shapes, as "x:y:z".
		HashSet<string> cells = new HashSet<string>(Tiles().Select(o => string.Join(":", Part(o).Skip(3))));
		int[] p = Part(t);
		Func<int, int, bool> has = (dx, dz) => cells.Contains((p[3] + dx) + ":" + p[4] + ":" + (p[5] + dz));
		// Blocked when occupied on both sides along x, or on both sides along z, at the same y.
		// For example, a tile at 61:0:60 with neighbours at 60:0:60 and 62:0:60 is blocked.
		return has(-1, 0) && has(1, 0) || has(0, -1) && has(0, 1);
	}

	/// <summary>
	/// Tiles of the shape that is currently selected.
	/// </summary>
	static List<GameObject> Lit() { return Tiles().Where(t => Part(t)[0] == MakeCube.TouchLocShapeo).ToList(); }

	/// <summary>
	/// Host.ScreenPoint returns null when no camera shows the object.
	/// </summary>
	static bool Seen(GameObject t) { Camera c; return Host.ScreenPoint(t, out c) != null; }

	/// <summary>
	/// A click in the corner followed by a 400-pixel horizontal drag turns the view.
	/// </summary>
	static void Turn() { Run("click 5 5", "wait 0.3", "drag 400 0", "wait 0.3"); }

	// Taps the tile where the camera shows it, turning the view by drags until it does.
	static void Tap(GameObject t, string wait = "wait 0.4")
	{
		// After 12 turns the tile is tapped anyway.
		for (int i = 0; i < 12 && !Seen(t); i++) Turn();
		Run("tap " + t.name, wait);
	}

	// Clears a free pair of the lit shape, turning the view until both are seen; false when it has none.
	static bool ClearPair()
	{
		for (int i = 0; i < 12; i++, Turn())
		{
			List<GameObject> free = Lit().Where(t => !Blocked(t)).ToList();
			// Gives up without turning when the lit shape has no free pair at all.
			if (!free.Any(a => free.Any(b => a != b && Type(a) == Type(b)))) return false;
			foreach (GameObject a in free.Where(Seen))
				foreach (GameObject b in free.Where(Seen))
					if (a != b && Type(a) == Type(b)) { Tap(a); Tap(b); Run("wait 0.6"); return true; }
		}
		return false;
	}

	static void Finish()
	{
		// At most 40 rounds. When the lit shape has no visible pair, tapping the first remaining
		// tile can switch the lit shape, as ShapesAndLock shows.
		for (int i = 0; i < 40 && Tiles().Count > 0; i++)
			if (!ClearPair()) Tap(Tiles()[0], "wait 0.9");
		Run("wait 2");
	}

	[Theory]
	[InlineData(0, 0f, "", 5, 3)]
	[InlineData(10, 75.4f, "01:15", 3, 2)]
	[InlineData(50, 0f, "", 2, 1)]
	public void NewBoard(int level, float best, string bestText, int hints, int reshuffles)
	{
		PlayerPrefs.SetFloat("RecordTime0_" + level, best);
		Play(level);
		List<GameObject> tiles = Tiles();
		Assert.Equal((level + 1).ToString(), Text("TextLevel"));
		Assert.Equal(bestText, Text("TextBest"));
		// Each tile hangs under the holder of its shape.
		Assert.All(tiles, t => Assert.Equal("PMjMast:" + Part(t)[0], t.transform.parent.name));
		// Dealt types come in pairs.
		Assert.All(tiles.GroupBy(t => Part(t)[2]), g => Assert.Equal(0, g.Count() % 2));
		List<GameObject> lit = tiles.Where(t => Part(t)[0] == 0).ToList(), dark = tiles.Where(t => Part(t)[0] != 0).ToList();
		// TextTiles begins with lit count, slash, total count.
		Assert.StartsWith(lit.Count + "/" + tiles.Count + "(", Text("TextTiles"));
		Func<GameObject, Material> face = t => t.GetComponent<Renderer>().sharedMaterials[0];
		Assert.Single(dark.Select(face).Distinct());
		Assert.DoesNotContain(face(dark[0]), lit.Select(face));
		// Lit tiles show one face per type; all dark tiles share one face not used by any lit
		// tile.
		Assert.All(lit.GroupBy(Type), g => Assert.Single(g.Select(face).Distinct()));
		Assert.Equal(lit.Select(Type).Distinct().Count(), lit.Select(face).Distinct().Count());
		// The digit in the button name is the remaining count: 5 hints and 3 reshuffles at level
		// 0, fewer at levels 10 and 50.
		Assert.NotNull(Find("ButtonHint" + hints));
		Assert.NotNull(Find("ButtonReshuffle" + reshuffles));
		string time = Text("TextTime");
		Run("wait 2");
		Assert.NotEqual(time, Text("TextTime"));
	}

	[Fact]
	public void ClearingPairs()
	{
		Play(1);
		List<GameObject> lit = Lit();
		// a and b form a free matching pair, c is free but of another type, and x is blocked.
		GameObject a = lit.First(t => !Blocked(t) && lit.Any(o => o != t && !Blocked(o) && Type(o) == Type(t)));
		GameObject b = lit.First(o => o != a && !Blocked(o) && Type(o) == Type(a));
		GameObject c = lit.First(o => !Blocked(o) && Type(o) != Type(a));
		GameObject x = lit.First(Blocked);
		Vector3 at = x.transform.position;
		// A blocked tile is nudged and returns within a second, and gets no selection mask.
		Tap(x, "wait 0.05");
		Assert.NotEqual(at, x.transform.position);
		Run("wait 1");
		Assert.Equal(at, x.transform.position);
		Assert.Null(Find("MJMask0"));
		Tap(a);
		Assert.Equal(a.transform.position, Find("MJMask0").transform.position);
		Tap(c);
		// Tapping another free tile moves the selection mask to it.
		Assert.Equal(c.transform.position, Find("MJMask0").transform.position);
		Tap(a);
		// Level 1 starts with 12 lit tiles of 36; clearing a pair takes 2 from both counts.
		Assert.StartsWith("12/36(", Text("TextTiles"));
		Tap(b, "wait 0.2");
		Assert.StartsWith("Deaded", a.name);
		Assert.True(b.transform.localScale.x < 1);
		Assert.StartsWith("10/34(", Text("TextTiles"));
		Run("wait 0.6");
		// Destroyed objects compare equal to null.
		Assert.True(a == null && b == null && x != null);
		Assert.Null(Find("MJMask0"));
	}

	[Fact]
	public void ShapesAndLock()
	{
		Play(0);
		GameObject other = Tiles().First(t => Part(t)[0] == 1);
		// Locks shape 0, shown by ButtonLock1. While locked, tapping a shape 1 tile only shows
		// "Locked!!".
		Run("send Canvas OnButtonLock 0", "wait 1");
		Assert.NotNull(Find("ButtonLock1"));
		Tap(other);
		Assert.StartsWith("Locked!!", Text("TextMessage"));
		Assert.Equal(0, MakeCube.TouchLocShapeo);
		Run("send Canvas OnButtonLock 1", "wait 1");
		Tap(other);
		Assert.Equal(1, MakeCube.TouchLocShapeo);
		// Shape 1 holds 8 of the 20 tiles.
		Assert.StartsWith("8/20(", Text("TextTiles"));
		Run("send Canvas OnButtonLock 0", "wait 1");
		while (ClearPair()) { }
		// Clearing all 8 tiles of the locked shape leaves 12, and the lock is then shown released.
		Assert.Equal(12, Tiles().Count);
		Assert.NotNull(Find("ButtonLock0"));
		Assert.Null(Find("ButtonLock1"));
	}

	static int Count(string start) { return Player.Log.Count(l => l.StartsWith(start)); }

	[Fact]
	public void HintAndReshuffle()
	{
		Play(0);
		Run("send Canvas OnButtonHint", "wait 0.5");
		// Each hint marker is matched to the lit tile at its position.
		List<GameObject> marked = Player.Objects.Where(g => g.name == "MjCubeBox__mask(Clone)")
			.Select(m => Lit().Single(t => Vector3.Distance(t.transform.position, m.transform.position) < 0.01f)).ToList();
		Assert.Equal(2, marked.Count);
		Assert.Equal(Type(marked[0]), Type(marked[1]));
		Assert.NotNull(Find("ButtonHint4"));
		List<GameObject> lit = Lit(), dark = Tiles().Except(lit).ToList();
		List<int> types = lit.Select(Type).ToList(), darkTypes = dark.Select(Type).ToList();
		Run("wait 2", "send Canvas OnButtonReshuffle", "wait 2");
		Assert.NotNull(Find("ButtonReshuffle2"));
		// Reshuffle reorders the lit tiles' types, keeps their multiset, and leaves dark tiles
		// untouched.
		Assert.NotEqual(types, lit.Select(Type));
		Assert.Equal(types.OrderBy(t => t), lit.Select(Type).OrderBy(t => t));
		Assert.Equal(darkTypes, dark.Select(Type));
		ClearPair();
		// Level 0 has 12 lit tiles of 20, so one cleared pair gives 10 of 18.
		Assert.StartsWith("10/18(", Text("TextTiles"));
		for (int i = 0; i < 5; i++) Run("wait 2", "send Canvas OnButtonHint", "wait 2", "send Canvas OnButtonReshuffle");
		// One hint plus five more tries are logged as 5 in all, and one reshuffle plus five more
		// tries as 3 in all. Both button rows are then gone.
		Assert.Equal(5, Count("SetHint"));
		Assert.Equal(3, Count("SetReshuffle"));
		Assert.DoesNotContain(Player.Objects, g => g.activeInHierarchy && (g.name.StartsWith("ButtonHint") || g.name.StartsWith("ButtonReshuffle")));
	}

	// `show` ends each tile's line with the face its renderer shows, and lists the hint markers as pictures.
	[Fact]
	public void ShowNamesTheFacesAndTheHintMarkers()
	{
		Play(0);
		// Substring(9) drops "tappable " and the regex drops the screen point, leaving name and
		// material, in the same order as the seen tiles.
		Func<List<string>> faces = () => Show().Where(l => l.StartsWith("tappable MJ:")).Select(l => Regex.Replace(l.Substring(9), @" at \(\d+, \d+\)", "")).ToList();
		Func<List<string>> drawn = () => Tiles().Where(Seen).Select(t => t.name + " " + t.GetComponent<Renderer>().sharedMaterial.name).ToList();
		List<string> before = faces();
		Assert.NotEmpty(before);
		Assert.Equal(drawn(), before);
		Run("send Canvas OnButtonReshuffle", "wait 2");
		Assert.NotEqual(before, faces());
		Assert.Equal(drawn(), faces());
		Run("send Canvas OnButtonHint");
		Assert.Equal(2, Show().Count(l => l.StartsWith("picture MjCubeBox__mask(Clone) at (")));
	}

	[Fact]
	public void View()
	{
		Play(0);
		Transform cam = Find("Main Camera").transform;
		Vector3 at = cam.position;
		Run("click 5 5", "wait 0.3", "drag 400 0", "wait 0.1");
		Assert.True(Vector3.Distance(at, cam.position) > 1);
		foreach (string c in new[] { "scroll 1", "key PageUp", "pinch 200", "scroll -1", "key PageDown", "pinch -150" })
		{
			float d = ProtectCameraFromWallClip.closestDistance1;
			Run(c, "wait 0.3");
			// Zoom-in commands (scroll 1, PageUp, pinch 200) lower closestDistance1, and commands
			// with "-" or "Down" raise it.
			Assert.Equal(c.Contains("-") || c.Contains("Down"), ProtectCameraFromWallClip.closestDistance1 > d);
		}
		// Eighty presses each way reach the limits: about 7.6 to 8 inward and 30 to 30.4 outward.
		for (int i = 0; i < 80; i++) Run("key PageUp");
		Assert.InRange(ProtectCameraFromWallClip.closestDistance1, 7.6f, 8f);
		for (int i = 0; i < 80; i++) Run("key PageDown");
		Assert.InRange(ProtectCameraFromWallClip.closestDistance1, 30f, 30.4f);
	}

	/// <summary>
	/// For example, 75.4 s gives "01:15".
	/// </summary>
	static string Clock(float seconds) { return TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss"); }

	[Fact]
	public void TheFinish()
	{
		Play(0);
		Finish();
		// The first finish stores its time and a count of 1.
		float record = PlayerPrefs.GetFloat("RecordTime0_0");
		Assert.Equal(1, PlayerPrefs.GetInt("RecordCount0_0"));
		Assert.NotNull(Find("FinalPanal"));
		Assert.Equal(Clock(record), Text("TextFinal"));
		Run("send Canvas OnButtonAgain", "wait 4");
		Assert.Null(Find("FinalPanal"));
		Assert.Equal(20, Tiles().Count);
		Assert.Equal(Clock(record), Text("TextBest"));
		Finish();
		// The kept record is the better of the two runs, and the count becomes 2.
		record = Math.Min(record, PlayerPrefs.GetFloat("RecordTime0_0"));
		Assert.Equal(2, PlayerPrefs.GetInt("RecordCount0_0"));
		Run("send Canvas OnButtonExit", "wait 1");
		Assert.Equal("LevelChallenge", Player.Scene);
		Assert.Contains(Player.Log, l => l.StartsWith("usetime " + Clock(record) + "(2)"));
		// Level 1 cleared opens level 2; the other 18 stay locked.
		Assert.Equal(18, Show().Count(l => l.StartsWith("picture fr__lock")));
	}

	/// <summary>
	/// Sorted, with the dealt type replaced by the current one, so comparisons survive reshuffles
	/// and ignore object order.
	/// </summary>
	static List<string> Board() { return Tiles().Select(t => string.Join(":", Part(t).Select((v, i) => i == 2 ? Type(t) : v))).OrderBy(n => n).ToList(); }

	/// <summary>
	/// "01:15" gives 75.
	/// </summary>
	static int Seconds(string clock) { return int.Parse(clock.Substring(0, 2)) * 60 + int.Parse(clock.Substring(3)); }

	static void ExitAndContinue() { Run("send Canvas OnButtonExit", "wait 1", "tap pb_continue", "wait 4"); }

	[Fact]
	public void SaveAndContinue()
	{
		Play(0);
		ClearPair();
		Run("send Canvas OnButtonHint", "wait 2", "send Canvas OnButtonReshuffle", "wait 2", "send Canvas OnButtonExit", "wait 1");
		Assert.Equal("Menu", Player.Scene);
		// Time saved at exit. After the 4 s continue load, the clock should read 1 to 4 s more.
		float saved = PlayerPrefs.GetFloat("RecordLastTime");
		Run("tap pb_continue", "wait 4");
		Assert.Equal("1", Text("TextLevel"));
		Assert.StartsWith("10/18(", Text("TextTiles"));
		Assert.InRange(Seconds(Text("TextTime")), saved + 1, saved + 4);
		Assert.NotNull(Find("ButtonHint4"));
		Assert.NotNull(Find("ButtonReshuffle2"));
	}

	[Fact]
	public void ContinuedBoardHasTheTilesLeft()
	{
		Play(0);
		ClearPair();
		Run("wait 2", "send Canvas OnButtonReshuffle", "wait 2");
		List<string> left = Board();
		ExitAndContinue();
		Assert.Equal(left, Board());
		Tap(Tiles().First(t => Part(t)[0] == 1), "wait 1");
		ClearPair();
		left = Board();
		ExitAndContinue();
		// 20 tiles minus one pair from each shape leaves 16.
		Assert.Equal(16, left.Count);
		Assert.Equal(left, Board());
	}

	// Plays the local level (level -1) from the folder given, or from a new one holding the level and shape texts.
	static void PlayLocal(string folder, string level = null, string shapes = null)
	{
		string dir = Environment.CurrentDirectory;
		if (folder == null)
		{
			folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "level-" + Guid.NewGuid())).FullName;
			// Level text: a line of eight zeros, the given records, then "9".
			File.WriteAllText(Path.Combine(folder, "mj_level.txt"), "0,0,0,0,0,0,0,0,\n" + level + "\n9\n");
			File.WriteAllText(Path.Combine(folder, "mj_shape.txt"), shapes);
		}
		// The current directory is restored even when loading fails, so later tests read files
		// from their own folder.
		try { Environment.CurrentDirectory = folder; Play(-1); }
		finally { Environment.CurrentDirectory = dir; }
	}

	[Fact]
	public void LocalLevel()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.slnx"))) root = Path.GetDirectoryName(root);
		PlayLocal(root);
		Assert.Equal("0", Text("TextLevel"));
		// Shapes hold 8, 16 and 10 tiles: 34 in all, with 8 lit.
		Assert.Equal(new[] { 8, 16, 10 }, Tiles().GroupBy(t => Part(t)[0]).OrderBy(g => g.Key).Select(g => g.Count()));
		Assert.StartsWith("8/34(", Text("TextTiles"));
		Assert.Equal("", PlayScript.ErrorMessage);
		ClearPair();
		List<string> left = Board();
		string dir = Environment.CurrentDirectory;
		// The continue runs with the same current directory as the play.
		try { Environment.CurrentDirectory = root; ExitAndContinue(); }
		finally { Environment.CurrentDirectory = dir; }
		Assert.Equal(left, Board());
		Assert.Empty(Errors);
	}

	// Shape 0 holds one pair, x 15 free and the next one blocked by shape 1's tiles on both sides: far from the
	// free one (x 17), it can't pair and the shape has no pair, even reshuffled; touching it (x 16), it pairs.
	[Theory]
	[InlineData("#.#-/z", "1,0,0,61,0,60,0,0,0,0,0,0,", "2/4(0)", "No available now.", "2/4(")]
	[InlineData("##-/z#.#-/z", "1,0,1,62,0,60,0,0,0,0,0,0,", "2/4(1)", "", "0/2(")]
	public void BlockedTilePairsOnlyWhenTouching(string shapes, string second, string before, string message, string after)
	{
		// The first record is the same in both cases; only the second record and the shape text
		// differ.
		PlayLocal(null, "1,0,0,60,0,60,0,0,0,0,0,0,\n" + second, shapes);
		Assert.Equal(before, Text("TextTiles"));
		Assert.StartsWith(message, Text("TextMessage"));
		List<GameObject> lit = Lit();
		Tap(lit.Single(t => !Blocked(t)));
		Tap(lit.Single(Blocked), "wait 1");
		// After tapping the free tile and then the blocked one: 0/2 when they pair, still 2/4 when
		// they cannot.
		Assert.StartsWith(after, Text("TextTiles"));
		Assert.Empty(Errors);
	}

	// A one-pair board (its second record a decoration) ends at once, under 5 s, or after a wait; records are kept per theme.
	[Theory]
	[InlineData(100f, 0, 100f, 0, 0)]
	[InlineData(100f, 6, 0f, 1, 0)]
	[InlineData(6f, 6, 6f, 1, 1)]
	public void RecordKeepsTheBetterTimeOfFiveSecondsOrMore(float stored, int wait, float kept, int count, int theme)
	{
		Run("wait 1");
		MenuScript.SelThemes = theme;
		// The local level is index -1, and records are keyed by theme and level.
		PlayerPrefs.SetFloat("RecordTime" + theme + "_-1", stored);
		PlayLocal(null, "1,0,0,60,0,60,0,0,0,0,0,0,\n8,0,1,70,0,60,100,100,100,0,0,0,", "##-/z");
		Run("wait " + wait);
		Finish();
		Assert.NotNull(Find("FinalPanal"));
		Assert.Equal(count, PlayerPrefs.GetInt("RecordCount" + theme + "_-1"));
		float record = PlayerPrefs.GetFloat("RecordTime" + theme + "_-1");
		// Finishing at once keeps 100 with no count. Waiting 6 s stores a time of 5 to 10 s. A
		// stored 6 s is kept against the slower run, with the count still raised to 1.
		if (kept > 0) Assert.Equal(kept, record);
		else Assert.InRange(record, 5f, 10f);
	}

	[Fact]
	public void EveryLevelBuilds()
	{
		Run("wait 1");
		for (int n = 0; n < TableName.NameLevelbuf.Length; n++)
		{
			MenuScript.SelLevelB = n;
			Run("load MainGame", "wait 0.8");
			List<GameObject> tiles = Tiles();
			// The level number in the message names the level that fails.
			Assert.True(tiles.Count == MakeCube.CardAmount && tiles.Count > 0 && tiles.GroupBy(Type).All(g => g.Count() % 2 == 0), "level " + n);
			Assert.Equal("", PlayScript.ErrorMessage);
		}
		Assert.Empty(Errors);
	}
}
