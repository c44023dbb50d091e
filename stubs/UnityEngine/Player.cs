// Stand-in for the engine's player (not the engine itself): the frame loop that sends the scripts their
// messages, scene loading, destruction, coroutines, and the hooks through which the host feeds input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EngineHost
{
	public static class Player
	{
		public const float FrameTime = 1f / 60f;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		internal static bool loading;
		static string pendingScene;
		public static string Scene { get; private set; }
		public static bool Quit { get; internal set; }
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Drawn = new List<string>();

		public static GameObject[] Objects { get { return objects.ToArray(); } }

		public static void Register(string scene, Action build) { scenes[scene] = build; }

		// Ends everything, kept objects too, and starts over at time 0 on a screen of the given size.
		public static void Reset(int width = 720, int height = 1280)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			doomed = new List<KeyValuePair<Object, float>>();
			pendingScene = Scene = null;
			Quit = false;
			Log.Clear();
			Drawn.Clear();
			Time.time = 0;
			Screen.width = width;
			Screen.height = height;
			Input.Clear();
			Input.touches = new Touch[0];
			Input.mouse = new Vector3(width / 2f, height / 2f, 0);
		}

		public static void Load(string scene) { pendingScene = scene; LoadPending(); }

		public static void Write(string line)
		{
			lock (Log) Log.Add(line);
			Console.WriteLine(line);
		}

		// Runs one frame of 1/60 s.
		public static void Step()
		{
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.started || !Runs(mb)) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			foreach (MonoBehaviour mb in scripts) if (mb.started && Runs(mb)) Send(mb, "Update");
			bool waiting = false;
			// Any yielded value other than an unfinished WWW resumes on the next frame, so yield
			// instructions that wait in Unity, such as a timed wait, delay by only one frame here.
			foreach (Coroutine co in coroutines.ToArray())
			{
				WWW www = co.waitingOn as WWW;
				// A coroutine is dropped only when its owner is destroyed, so it keeps running on
				// a deactivated object; Unity stops it when the game object is deactivated.
				if (co.owner.destroyed) coroutines.Remove(co);
				else if (www != null && !www.isDone) waiting = true;
				else if (!Resume(co)) coroutines.Remove(co);
			}
			foreach (MonoBehaviour mb in scripts) if (mb.started && Runs(mb)) Send(mb, "LateUpdate");
			Drawn.Clear();
			// OnGUI runs once per frame here; Unity calls it several times a frame, once for each
			// GUI event such as layout and repaint.
			foreach (MonoBehaviour mb in scripts) if (mb.started && Runs(mb)) Send(mb, "OnGUI");
			Time.time += FrameTime;
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
			{
				if (d.Value > Time.time + 1e-4f) continue;
				doomed.Remove(d);
				Remove(d.Key);
			}
			LoadPending();
			Input.Clear();
			// While a request is out, frames keep to real time so that the request can finish.
			if (waiting) Thread.Sleep((int)(FrameTime * 1000));
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !Quit; i++) Step();
		}

		// Host input, taken by the next frame.
		public static void MouseAt(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
		public static void MouseDown() { Input.down = true; }
		public static void MouseUp() { Input.up = true; }
		public static void MouseMove(float dx, float dy)
		{
			Input.mouse += new Vector3(dx, dy, 0);
			Input.axes["Mouse X"] = dx * 0.1f;
			Input.axes["Mouse Y"] = dy * 0.1f;
		}
		public static void Scroll(float delta) { Input.axes["Mouse ScrollWheel"] = delta; }
		public static void Key(KeyCode key) { Input.keys.Add(key); }
		public static void Touches(params Vector2[] positions)
		{
			Input.touches = Array.ConvertAll(positions, p => new Touch { position = p });
		}

		internal static void RequestLoad(string scene) { pendingScene = scene; }

		static void LoadPending()
		{
			if (pendingScene == null) return;
			string scene = pendingScene;
			pendingScene = null;
			Action build;
			if (!scenes.TryGetValue(scene, out build))
			{
				Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.transform.root.gameObject.kept) Remove(go);
			Scene = scene;
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) Awaken(go);
		}

		static List<MonoBehaviour> Scripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components) if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		// Awake for every script of the object and its children that is active and not yet awake.
		internal static void Awaken(GameObject go)
		{
			if (loading || go.asset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.awoken) continue;
				mb.awoken = true;
				Send(mb, "Awake");
			}
			foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		static void Send(MonoBehaviour mb, string message) { Call(mb, message, null, false); }

		// Calls the named method, whatever its access, on the script; an exception is logged and the frame goes on.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			string key = mb.GetType().FullName + "." + name + withArg;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = mb.GetType(); t != null && method == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						int n = m.GetParameters().Length;
						if (m.Name == name && (n == 0 || (withArg && n == 1))) { method = m; break; }
					}
				}
				methods[key] = method;
			}
			if (method == null) return false;
			ParameterInfo[] ps = method.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { Convert(arg, ps[0].ParameterType) };
			try
			{
				object result = method.Invoke(mb, args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException, mb, name); }
			catch (Exception e) { LogException(e, mb, name); }
			return true;
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static void LogException(Exception e, MonoBehaviour mb, string where)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + mb.GetType().Name + "." + where + ")");
		}

		// Runs the coroutine to its next yield; false when it has ended.
		internal static bool Resume(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) return false;
				co.waitingOn = co.routine.Current;
				return true;
			}
			catch (Exception e)
			{
				LogException(e, co.owner, "coroutine");
				return false;
			}
		}

		internal static void Destroy(Object obj, float t)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void Remove(Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go == null)
			{
				Component c = (Component)obj;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			if (go.destroyed) return;
			go.transform.SetParentLocal(null);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}
	}
}
