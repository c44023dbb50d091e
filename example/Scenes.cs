// The host's scenes, built in code with what the scripts look up by name, reach through their public fields,
// or need to be tapped. Pictures and prefabs are blank placeholders.
using System;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public static class Scenes
{
	/// <summary>
	/// Each scene name is paired with a method that creates that scene's objects; Start gets one
	/// object carrying StartScript.
	/// </summary>
	public static void Register()
	{
		Player.Register("Start", () => Make("StartScript", Vector3.zero, null, typeof(StartScript)));
		Player.Register("Menu", Menu);
		Player.Register("LevelChallenge", LevelChallenge);
		Player.Register("MainGame", MainGame);
		Player.Register("LevelSingle", LevelSingle);
		Player.Register("LevelView4Fix", LevelView4Fix);
		Player.Register("ScrollLists", ScrollLists);
	}

	static GameObject Make(string name, Vector3 position, Transform parent, params Type[] types)
	{
		GameObject go = new GameObject(name, types);
		if (parent != null) go.transform.parent = parent;
		// The position is set after parenting, so it is an offset from the parent.
		go.transform.localPosition = position;
		return go;
	}

	// A blank object that the player can tap.
	static GameObject Button(string name, Vector3 position, Transform parent, Vector3 size)
	{
		// A Renderer with a BoxCollider makes Show list the object as tappable and lets
		// ScreenPoint raycast its box; size is in the object's own space.
		GameObject go = Make(name, position, parent, typeof(Renderer), typeof(BoxCollider));
		go.GetComponent<BoxCollider>().size = size;
		return go;
	}

	static Camera MakeCamera(string name, Vector3 position, Vector3 target)
	{
		Camera camera = Make(name, position, null, typeof(Camera)).GetComponent<Camera>();
		camera.transform.LookAt(target);
		return camera;
	}

	static Text MakeText(string name, Transform parent, float y)
	{
		return Make(name, new Vector3(360, y, 0), parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
	}

	static void Menu()
	{
		Camera camera = MakeCamera("Main Camera", new Vector3(0, 0, -10), Vector3.zero);
		MenuScript menu = Make("Menu", Vector3.zero, null, typeof(MenuScript)).GetComponent<MenuScript>();
		menu._camPlayer = camera;
		menu.myGUI_Dialog_Help = new Texture2D(600, 900) { name = "help_en" };
		menu.myGUI_Dialog_HelpZH = new Texture2D(600, 900) { name = "help_zh" };
		Transform group = Make("MenuGroup", Vector3.zero, null).transform;
		// Both titles share one spot; Show lists each one that is active.
		Make("title_zh", new Vector3(0, 3.5f, 0), group, typeof(TextMesh)).GetComponent<TextMesh>().text = "title (Chinese)";
		Make("title_en", new Vector3(0, 3.5f, 0), group, typeof(TextMesh)).GetComponent<TextMesh>().text = "title (English)";
		string[] buttons = { "pb_easy", "pb_continue", "pb_help" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// The buttons go down 1.5 apart, at y 1.5, 0 and -1.5, each 3 by 1, facing the camera
			// at z -10; each one's renderer-only twin, named with a trailing 1, sits 0.1 behind it
			// and is listed by Show as a picture when in view.
			Button(buttons[i], new Vector3(0, 1.5f - 1.5f * i, 0), group, new Vector3(3, 1, 0.1f));
			Make(buttons[i] + "1", new Vector3(0, 1.5f - 1.5f * i, 0.1f), group, typeof(Renderer));
		}
		Transform target = Make("AniTarget", new Vector3(0, 50, 0), null).transform;
		Camera ani = Make("Ani Camera", Vector3.zero, null, typeof(Camera), typeof(MenuAniProc)).GetComponent<Camera>();
		// The animation camera covers the lowest 30% of the screen, at full width.
		ani.rect = new Rect(0, 0, 1, 0.3f);
		ani.GetComponent<MenuAniProc>().target = target;
	}

	static void LevelChallenge()
	{
		Make("Master", Vector3.zero, null);
		LevelChallengeScript script = Make("LevelChallenge", Vector3.zero, null, typeof(LevelChallengeScript)).GetComponent<LevelChallengeScript>();
		// The camera stands 12 units back and 0.1 below the origin, looking straight along +z.
		script._camPlayer = MakeCamera("Main Camera", new Vector3(0, -0.1f, -12), new Vector3(0, -0.1f, 0));
	}

	static void MainGame()
	{
		Transform target = Make("MastTargetObj", Vector3.zero, null).transform;
		// The rig's first child must be the pivot and the pivot's first child the camera, as
		// FreeLookCam tilts the first child and ProtectCameraFromWallClip places the grandchild.
		GameObject rig = Make("FreeLookCameraRig", Vector3.zero, null, typeof(FreeLookCam), typeof(ProtectCameraFromWallClip));
		rig.GetComponent<FreeLookCam>().target = target;
		Transform pivot = Make("Pivot", Vector3.zero, rig.transform).transform;
		// The local z of -17 lasts only until ProtectCameraFromWallClip's first LateUpdate, which
		// sets it to -closestDistance1.
		Camera camera = Make("Main Camera", new Vector3(0, 0, -17), pivot, typeof(Camera)).GetComponent<Camera>();

		MakeCube cubes = Make("Scripts", Vector3.zero, null, typeof(MakeCube)).GetComponent<MakeCube>();
		cubes._camPlayer = camera;
		GameObject canvas = Make("Canvas", Vector3.zero, null, typeof(RectTransform), typeof(PlayScript));
		PlayScript play = canvas.GetComponent<PlayScript>();
		play.skin = new GUISkin();
		play.myGUI_BottomBar1080 = new Texture2D(1080, 160);
		play.myGUI_BottomBar768 = new Texture2D(768, 160);
		play._camPlayer = camera;
		Transform panel = Make("UiPanel", Vector3.zero, canvas.transform, typeof(RectTransform)).transform;
		string[] texts = { "TextMessage", "TextLevel", "TextTiles", "TextTime", "TextBest" };
		// The five texts stack 30 apart downward: y 1250, 1220, 1190, 1160 and 1130.
		for (int i = 0; i < texts.Length; i++) MakeText(texts[i], panel, 1250 - 30 * i);
		string[] buttons = { "ButtonLock0", "ButtonLock1", "ButtonHint1", "ButtonHint2", "ButtonHint3", "ButtonHint4",
			"ButtonHint5", "ButtonReshuffle1", "ButtonReshuffle2", "ButtonReshuffle3" };
		// These buttons carry only a RectTransform, with no collider or Text, so Show lists none
		// of them.
		foreach (string b in buttons) Make(b, new Vector3(360, 60, 0), panel, typeof(RectTransform));
		// Taps below this height, in screen pixels, reach the tiles.
		Make("PanelLimit", new Vector3(360, 1100, 0), canvas.transform, typeof(RectTransform));
		GameObject final = Make("FinalPanal", new Vector3(360, 640, 0), canvas.transform, typeof(RectTransform));
		MakeText("TextFinal", final.transform, 640);

		Camera view = MakeCamera("View Camera", new Vector3(0, 10, -20), Vector3.zero);
		// The view camera fills the top-right corner, from 75% to 100% of the width and of the
		// height.
		view.rect = new Rect(0.75f, 0.75f, 0.25f, 0.25f);
		view.gameObject.AddComponent<CameraProc>().target = target;
		Make("DecoraGroup", Vector3.zero, null);
		// Show reads text components without checking whether they are in view, so this far-off
		// TextMesh is listed as a 3D text while active.
		Make("LevelMess", new Vector3(-100, -92, 210), null, typeof(TextMesh), typeof(PlayHintLevelMess));
	}

	static void LevelSingle()
	{
		Camera main = MakeCamera("Main Camera", new Vector3(0, 0, -10), Vector3.zero);
		// Orthographic, so ScreenPointToRay gives parallel rays along the camera's forward axis.
		main.orthographic = true;
		Transform target = Make("L1 Target", new Vector3(100, 0, 0), null).transform;
		// L1 Camera sits 7.5 above and 10 behind L1 Target, at (100, 7.5, -10).
		Camera view = Make("L1 Camera", target.position + new Vector3(0, 7.5f, -10), null, typeof(Camera), typeof(QuickShowProc)).GetComponent<Camera>();
		view.transform.LookAt(target);
		// Its viewport spans 5% to 95% of the width and 20% to 65% of the height.
		view.rect = new Rect(0.05f, 0.2f, 0.9f, 0.45f);
		view.GetComponent<QuickShowProc>().target = target;
		Make("MjMastObj1", Vector3.zero, null);
		LevelSingleScript script = Make("LevelSingle", Vector3.zero, null, typeof(LevelSingleScript)).GetComponent<LevelSingleScript>();
		script.skin = new GUISkin();
		script._camPlayer = main;
		script._CamObjPlayer = view;
	}

	static void LevelView4Fix()
	{
		MakeCamera("Main Camera", new Vector3(0, -495, -12), new Vector3(0, -495, 0));
		Make("LevelView4Fix", Vector3.zero, null, typeof(LevelView4FixScript));
	}

	// Three lists side by side, each a view with its content and a row template holding Item and a Text.
	static void ScrollLists()
	{
		Type[] controllers = { typeof(ItemControllerInfinite), typeof(ItemControllerLimited), typeof(ItemControllerLoop) };
		for (int i = 0; i < controllers.Length; i++)
		{
			// ItemControllerLoop gives kind Loop and the view name ListLoop; the views sit 240
			// apart, at x 120, 360 and 600.
			string kind = controllers[i].Name.Substring("ItemController".Length);
			GameObject view = Make("List" + kind, new Vector3(120 + 240 * i, 640, 0), null, typeof(RectTransform), typeof(UnityEngine.UI.ScrollRect));
			((RectTransform)view.transform).sizeDelta = new Vector2(220, 500);
			// The content hangs from the view's top edge: the list's rows go down from there as it scrolls.
			Transform viewport = Make("Viewport", new Vector3(0, 250, 0), view.transform, typeof(RectTransform)).transform;
			GameObject content = Make("Content", Vector3.zero, viewport, typeof(RectTransform), typeof(InfiniteScroll), controllers[i]);
			((RectTransform)content.transform).sizeDelta = new Vector2(220, 0);
			view.GetComponent<UnityEngine.UI.ScrollRect>().content = (RectTransform)content.transform;
			// The template is a child of the view, not of the content; InfiniteScroll hides it on
			// Start and clones it under the content, taking its height of 100 as the row spacing.
			GameObject row = Make("Item", Vector3.zero, view.transform, typeof(RectTransform), typeof(Item));
			((RectTransform)row.transform).sizeDelta = new Vector2(220, 100);
			// Item.UpdateItem writes the row number into this child Text.
			Make("Text", Vector3.zero, row.transform, typeof(RectTransform), typeof(Text));
			content.GetComponent<InfiniteScroll>().itemPrototype = (RectTransform)row.transform;
		}
	}
}
