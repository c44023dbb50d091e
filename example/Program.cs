// The host's part: registers the scenes, loads Start, runs the player and takes typed input, one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using EngineHost;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Runs commands until a script sets Player.Quit or input ends; Quit is tested before each
	/// read, so once it is set no further line is taken.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while (!Player.Quit && (line = Console.ReadLine()) != null) Execute(line);
	}

	public static void Start()
	{
		Scenes.Register();
		Player.Reset();
		Player.MouseAt(Screen.width / 2f, Screen.height * 0.95f);
		Player.Load("Start");
	}

	/// <summary>
	/// Invariant culture makes "0.5" parse with a dot on any system locale; text that is not a
	/// number throws FormatException, which Execute does not catch.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Execute(string line)
	{
		// A word is either a quoted run, kept whole with its quotes trimmed, or a run of
		// non-spaces: send "Main Camera" Ping 3 gives send, Main Camera, Ping and 3.
		List<string> w = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToList();
		if (w.Count == 0) return;
		switch (w[0])
		{
			case "wait": Player.Run(Number(w[1])); break;
			case "click": Click(Number(w[1]), Number(w[2])); break;
			case "tap": Tap(w[1]); break;
			case "drag": Drag(Number(w[1]), Number(w[2])); break;
			case "scroll":
				// With a position, as in scroll 3 100 200, the mouse moves to (100, 200) before
				// scrolling; otherwise it scrolls where the mouse already is.
				if (w.Count > 3) Player.MouseAt(Number(w[2]), Number(w[3]));
				Player.Scroll(Number(w[1]));
				Player.Step();
				break;
			case "pinch": Pinch(Number(w[1])); break;
			case "key": Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Player.Step(); break;
			case "send": Send(w); break;
			case "load": Player.Load(w[1]); break;
			case "show": Show(); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	public static void Click(float x, float y)
	{
		Player.MouseAt(x, y);
		// Press and release fall in separate frames, so scripts see the press in one Step and the
		// release in the next.
		Player.MouseDown();
		Player.Step();
		Player.MouseUp();
		Player.Step();
	}

	// Mouse held and moved over 40 frames.
	static void Drag(float dx, float dy)
	{
		// The drag starts wherever the mouse already is: drag 400 0 moves it 10 pixels a frame,
		// 400 in all, and takes 42 frames with the press and release.
		Player.MouseDown();
		Player.Step();
		for (int i = 0; i < 40; i++)
		{
			Player.MouseMove(dx / 40, dy / 40);
			Player.Step();
		}
		Player.MouseUp();
		Player.Step();
	}

	// Two fingers at the middle of the screen, spread by delta pixels over 20 frames.
	static void Pinch(float delta)
	{
		float cx = Screen.width / 2f, cy = Screen.height / 2f;
		for (int i = 0; i <= 20; i++)
		{
			// The fingers' spacing is 2 * half: 200 pixels at i = 0 and 200 + delta at i = 20, so
			// pinch 100 ends with them 300 apart.
			float half = 100 + delta * i / 40;
			Player.Touches(new Vector2(cx - half, cy), new Vector2(cx + half, cy));
			Player.Step();
		}
		Player.Touches();
		Player.Step();
	}

	static void Send(List<string> w)
	{
		GameObject go = GameObject.Find(w[1]);
		if (go == null) { Console.WriteLine("send: no object " + w[1]); return; }
		object arg = null;
		if (w.Count > 3)
		{
			int i;
			float f;
			// The fourth word becomes an int if it can, else a float, else the string: 3, 2.5 and
			// go give 3, 2.5f and "go"; without a fourth word the message gets null.
			if (int.TryParse(w[3], out i)) arg = i;
			else if (float.TryParse(w[3], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) arg = f;
			else arg = w[3];
		}
		go.SendMessage(w[2], arg, SendMessageOptions.RequireReceiver);
		Player.Step();
	}

	static IEnumerable<Camera> Cameras()
	{
		// Camera.main comes first, so ScreenPoint prefers it, and it is skipped in the loop so it
		// is not tried twice.
		Camera main = Camera.main;
		if (main != null) yield return main;
		foreach (GameObject go in Objects())
		{
			Camera c = go.GetComponent<Camera>();
			if (c != null && c != main) yield return c;
		}
	}

	static List<GameObject> Objects()
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject go in Player.Objects) if (go.activeInHierarchy) all.Add(go);
		return all;
	}

	// Where a camera shows the object so that a click there reaches it, or null.
	public static Vector3? ScreenPoint(GameObject go, out Camera seenBy)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		Vector3 half = box == null ? Vector3.zero : box.size * 0.35f;
		foreach (Camera c in Cameras())
		{
			// The 27 points form a 3 x 3 x 3 grid spanning 70% of the box; starting at j + 13
			// tries i = 13, the box centre, first. A box of size (3, 1, 0.1) gives half (1.05,
			// 0.35, 0.035).
			for (int j = 0; j < 27; j++)
			{
				int i = (j + 13) % 27;
				Vector3 local = new Vector3(half.x * (i % 3 - 1), half.y * (i / 3 % 3 - 1), half.z * (i / 9 - 1));
				Vector3 p = c.WorldToScreenPoint(go.transform.TransformPoint(local + (box == null ? Vector3.zero : box.center)));
				if (p.z <= c.nearClipPlane || !c.pixelRect.Contains(p)) continue;
				RaycastHit hit;
				// With a box, the ray through the point must hit this object's box first within
				// 2000 units, so points hidden behind another box are rejected; without a box
				// every sample is the object's centre, taken with no raycast.
				if (box != null && (!Physics.Raycast(c.ScreenPointToRay(p), out hit, 2000) || hit.collider.gameObject != go)) continue;
				seenBy = c;
				return p;
			}
		}
		seenBy = null;
		return null;
	}

	public static void Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		Vector3? p = go == null ? null : ScreenPoint(go, out _);
		if (p == null) { Console.WriteLine("tap: " + name + " is not in view"); return; }
		Click(p.Value.x, p.Value.y);
	}

	// What a screen would show: the UI and 3D texts, the GUI's labels and buttons, the tappable objects and the pictures in view.
	public static List<string> Show()
	{
		List<string> lines = new List<string> { "scene " + Player.Scene + " at " + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s" };
		foreach (GameObject go in Objects())
		{
			UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
			// A list's rows also give their screen height, as they move while the list scrolls.
			string y = go.GetComponentInParent<UnityEngine.UI.ScrollRect>() == null ? "" : " at y " + (int)go.transform.position.y;
			if (text != null) lines.Add("text " + Path(go.transform) + " \"" + text.text.Replace("\n", "\\n") + "\"" + y);
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null) lines.Add("3dtext " + go.name + " \"" + mesh.text.Replace("\n", "\\n") + "\"");
		}
		lines.AddRange(Player.Drawn);
		foreach (GameObject go in Objects())
		{
			Renderer r = go.GetComponent<Renderer>();
			bool picture = r != null && go.GetComponent<Collider>() == null && go.GetComponent<UnityEngine.UI.Text>() == null && go.GetComponent<TextMesh>() == null;
			// Objects that have no BoxCollider and are not pictures are skipped without
			// projecting; a picture is a renderer with no collider or text.
			Vector3? p = go.GetComponent<BoxCollider>() == null && !picture ? null : ScreenPoint(go, out _);
			if (p == null) continue;
			string at = go.name + " at (" + (int)p.Value.x + ", " + (int)p.Value.y + ")";
			// A tile's face is its first material; the default one names nothing.
			string face = r == null || r.sharedMaterial.name == "Default" ? "" : " " + r.sharedMaterial.name;
			lines.Add(picture ? "picture " + at : "tappable " + at + face);
		}
		foreach (string l in lines) Console.WriteLine(l);
		return lines;
	}

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
