using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The ScrollLists scene: the infinite, limited and loop item controllers on their lists, scrolled by the wheel.
public class ScrollListTests : PlayerTest
{
	public ScrollListTests() { Run("wait 1", "load ScrollLists", "wait 0.1"); }

	static Transform Content(string list) { return Find(list).GetComponentInChildren<InfiniteScroll>().transform; }

	static string Number(Transform row) { return row.GetComponentInChildren<Text>().text; }

	// The rows' numbers by their places in the list (0 the first place, 100 px a row).
	static Dictionary<int, string> Rows(string list)
	{
		return Content(list).Cast<Transform>().ToDictionary(r => (int)Math.Round(-r.localPosition.y / 100), Number);
	}

	static void ShowOwnNumbers(Dictionary<int, string> rows, int place)
	{
		Assert.Contains(place, rows.Keys);
		Assert.All(rows, r => Assert.Equal(r.Key.ToString(), r.Value));
	}

	[Fact]
	public void InfiniteListMovesWithoutLimitAndRowsShowTheirNumbersBothWays()
	{
		Run("scroll -5250 120 640", "wait 0.1");
		Assert.Equal(5250, Content("ListInfinite").localPosition.y);
		ShowOwnNumbers(Rows("ListInfinite"), 60);
		Run("scroll 5600 120 640", "wait 0.1");
		Assert.Equal(-350, Content("ListInfinite").localPosition.y);
		ShowOwnNumbers(Rows("ListInfinite"), -4);
	}

	[Fact]
	public void LimitedListIsMaxRowsTallAndStopsAtItsEnds()
	{
		Run("scroll -5000 360 640", "wait 0.1");
		Transform content = Content("ListLimited");
		Assert.Equal(3300, ((RectTransform)content).sizeDelta.y);
		// Stops where the last row, 32, is at the bottom of the 500 px view.
		Assert.Equal(2800, content.localPosition.y);
		ShowOwnNumbers(Rows("ListLimited"), 32);
		Run("scroll 6000 360 640", "wait 0.1");
		Assert.Equal(0, content.localPosition.y);
		ShowOwnNumbers(Rows("ListLimited"), 0);
	}

	[Fact]
	public void LoopListRowsKeepTheNumbersOfTheSetupWhileItMovesWithoutLimit()
	{
		Transform content = Content("ListLoop");
		Dictionary<Transform, string> setup = content.Cast<Transform>().ToDictionary(r => r, Number);
		Assert.Equal(Enumerable.Range(0, 9).Select(i => i.ToString()), setup.Values);
		Run("scroll -5250 600 640", "wait 0.1");
		Assert.Equal(5250, content.localPosition.y);
		Assert.Contains(60, Rows("ListLoop").Keys);
		Assert.All(setup, r => Assert.Equal(r.Value, Number(r.Key)));
	}
}
