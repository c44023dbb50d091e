using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EngineHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example's player afresh at Start, with its own prefs file, and with WWW pointed at a
// promotion stand-in whose promotion is disabled, so that the menu's fetch succeeds.
public abstract class PlayerTest
{
	static readonly int promoPort = StartPromotions(0);

	protected PlayerTest()
	{
		Environment.SetEnvironmentVariable("PREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
		UsePromotions(promoPort);
		// The scripts' statics start as on a fresh start of the game.
		MenuScript.SelContinue = false;
		MenuScript.SelLevelB = MenuScript.SelPageB = MenuScript.SelPage = MenuScript.SelThemes = 0;
		Host.Start();
	}

	// Starts the promotion stand-in on a free loopback port with its promotions enabled or not; returns the port.
	protected static int StartPromotions(int enable)
	{
		string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "promo-" + Guid.NewGuid())).FullName;
		File.Copy(Path.Combine(AppContext.BaseDirectory, "promo.png"), Path.Combine(folder, "promo.png"));
		string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "promotions.json"));
		File.WriteAllText(Path.Combine(folder, "promotions.json"), json.Replace("\"enable\": 1", "\"enable\": " + enable));
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		PromoServer.Start("http://127.0.0.1:" + port + "/", folder);
		return port;
	}

	protected static void UsePromotions(int port) { Environment.SetEnvironmentVariable("WWW_HOST", "127.0.0.1:" + port); }

	protected static void Run(params string[] commands) { foreach (string c in commands) Host.Execute(c); }

	protected static List<string> Errors { get { return Player.Log.Where(l => l.StartsWith("ERROR")).ToList(); } }

	protected static List<string> Show() { return Host.Show(); }

	protected static GameObject Find(string name) { return GameObject.Find(name); }
}
