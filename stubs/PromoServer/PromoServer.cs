// Stand-in for the promotion server that MenuScript asks; serves promotions.json beside it
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class PromoServer
{
	const string Base = "/apps/games/promotion/";

	// Serves promotions.json (and the pictures it names) from folder on prefix; stop it with Stop().
	public static HttpListener Start(string prefix, string folder)
	{
		var listener = new HttpListener();
		listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
		listener.Start();
		Task.Run(() => Loop(listener, folder));
		return listener;
	}

	static void Loop(HttpListener listener, string folder)
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; } // stopped
			var response = context.Response;
			string type = null;
			byte[] body = null;
			try { body = Find(context.Request, folder, out type); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			response.StatusCode = body == null ? 404 : 200;
			response.ContentType = type ?? "text/plain";
			body = body ?? Encoding.UTF8.GetBytes("not found");
			response.ContentLength64 = body.Length;
			try { response.OutputStream.Write(body, 0, body.Length); response.Close(); }
			catch (Exception) { response.Abort(); }
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + response.StatusCode);
		}
	}

	// The answer for a request, or null for 404.
	static byte[] Find(HttpListenerRequest request, string folder, out string type)
	{
		type = null;
		string path = request.Url.AbsolutePath;
		if (request.HttpMethod != "GET" || !path.StartsWith(Base)) return null;
		using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(folder, "promotions.json")));
		JsonElement found;
		if (path == Base + "pandroid_app30.php")
		{
			string wanted = request.QueryString["type"];
			if (wanted == null || !doc.RootElement.TryGetProperty(wanted, out found)) return null;
			type = "application/json";
			return Encoding.UTF8.GetBytes(found.GetRawText());
		}
		string file = path.Substring(Base.Length);
		foreach (var entry in doc.RootElement.EnumerateObject())
			if (entry.Value.TryGetProperty("picture", out found) && found.ValueKind == JsonValueKind.String
				&& found.GetString() == file && Path.GetFileName(file) == file && File.Exists(Path.Combine(folder, file)))
			{
				type = "image/png";
				return File.ReadAllBytes(Path.Combine(folder, file));
			}
		return null;
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		string folder = args.Length > 1 ? args[1] : AppContext.BaseDirectory;
		Start("http://127.0.0.1:" + port + "/", folder);
		Console.WriteLine("Promotion stand-in on http://127.0.0.1:" + port + "/ serving " + folder);
		new ManualResetEvent(false).WaitOne(); // until killed; works in the background with &
	}
}
