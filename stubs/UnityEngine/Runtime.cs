// Stand-in for the engine's runtime services (UnityEngine): time, screen, application, input, logging,
// assets, saved preferences and web requests, as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using EngineHost;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Always exactly one frame of 1/60 s, however long the step really took, unlike Unity's
		/// measured frame time.
		/// </summary>
		public static float deltaTime { get { return Player.FrameTime; } }
		public static float time { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 720;
		public static int height { get; internal set; } = 1280;
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static void LoadLevel(string name) { Player.RequestLoad(name); }
		/// <summary>
		/// Only a flag that ends Player.Run; unlike Unity, no OnApplicationQuit message is sent.
		/// </summary>
		public static void Quit() { Player.Quit = true; }
		/// <summary>
		/// The address is only written to the log, where Unity would open it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Player.Write("OpenURL " + url); }

		// From the machine's language (the culture that LANG sets).
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				if (c.TwoLetterISOLanguageName == "zh")
					return c.Name == "zh-TW" || c.Name == "zh-HK" || c.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				string english = c.IsNeutralCulture || c.Parent == null ? c.EnglishName : c.Parent.EnglishName;
				SystemLanguage lang;
				return Enum.TryParse(english, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		public static NetworkReachability internetReachability
		{
			get
			{
				bool up = NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
					&& n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
				return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}
	}

	public enum KeyCode { None, Escape, PageUp, PageDown }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool down, up;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touches = new Touch[0];

		internal static void Clear()
		{
			down = up = false;
			keys.Clear();
			axes.Clear();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only the left button (0) is tracked, so buttons 1 and 2, which Unity reports, always
		/// read false.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// An axis with no value this frame reads 0, including a name that Unity would reject with
		/// an ArgumentException as not set up.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Debug
	{
		public static void Log(object message) { Player.Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Player.Write("ERROR " + message); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		// The size from a PNG's header; anything else gives the engine's 8 x 8 "missing" picture.
		internal static Texture2D FromPng(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return new Texture2D(8, 8);
			return new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
		}
		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Looks in the Resources folder beside the build; a missing asset gives null.
		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset)) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".txt"))
				asset = new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
			else if (File.Exists(file + ".png"))
				asset = Texture2D.FromPng(File.ReadAllBytes(file + ".png"));
			else if (File.Exists(file + ".prefab"))
				asset = Prefab(name, File.ReadAllLines(file + ".prefab"));
			else
				return null;
			asset.name = name;
			loaded[path] = asset;
			return asset;
		}

		// A placeholder prefab: an inactive template that lists, one a line, the components the code reaches on it.
		static GameObject Prefab(string name, string[] lines)
		{
			GameObject go = new GameObject(name, true, false);
			foreach (string line in lines)
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				Component c = go.AddComponent(Type.GetType("UnityEngine." + words[0], true));
				if (c is Renderer) ((Renderer)c).materials = new Material[] { new Material(name + " 0"), new Material(name + " 1") };
				if (c is BoxCollider && words.Length == 4)
					((BoxCollider)c).size = new Vector3(Parse(words[1]), Parse(words[2]), Parse(words[3]));
			}
			return go;
		}
		static float Parse(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	}

	// Values are kept in a file (PREFS_FILE, else prefs.txt in the working directory) so that they survive a restart.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Environment.GetEnvironmentVariable("PREFS_FILE") ?? "prefs.txt"; } }

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.GetFullPath(FilePath);
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, string>();
				loadedFrom = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return values;
			}
		}

		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }
		static void Set(string key, string value)
		{
			// Line breaks become spaces to keep one entry per line of the file, so a stored string
			// can come back changed; Unity stores strings unchanged.
			Values[key] = value.Replace("\n", " ");
			// The whole file is rewritten on every set, while Unity writes preferences on
			// PlayerPrefs.Save or at quit.
			File.WriteAllLines(loadedFrom, values.Select(kv => kv.Key + "\t" + kv.Value));
		}

		public static int GetInt(string key) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }
		public static float GetFloat(string key) { float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
		public static string GetString(string key) { return Get(key) ?? string.Empty; }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	// A real HTTP GET in the background. WWW_HOST (host:port) sends every request to that server instead.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<byte[]> request;
		string failure;

		public WWW(string url)
		{
			string host = Environment.GetEnvironmentVariable("WWW_HOST");
			if (!string.IsNullOrEmpty(host))
			{
				UriBuilder b = new UriBuilder(url);
				string[] hp = host.Split(':');
				b.Host = hp[0];
				if (hp.Length > 1) b.Port = int.Parse(hp[1]);
				url = b.Uri.ToString();
			}
			request = Fetch(url);
		}

		async Task<byte[]> Fetch(string url)
		{
			try
			{
				HttpResponseMessage response = await client.GetAsync(url);
				if (response.IsSuccessStatusCode) return await response.Content.ReadAsByteArrayAsync();
				failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			Player.Write("WWW " + url + " failed: " + failure);
			return null;
		}

		public bool isDone { get { return request.IsCompleted; } }
		// The failure's message, or null while running or after a success.
		public string error { get { return isDone ? failure : null; } }
		// A failed request gives empty text.
		public string text { get { return isDone && request.Result != null ? System.Text.Encoding.UTF8.GetString(request.Result) : string.Empty; } }
		public Texture2D texture { get { return Texture2D.FromPng(isDone ? request.Result : null); } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
