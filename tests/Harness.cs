using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's part for the tests: one persistent data folder, the OG server stand-in on a free loopback port, and a scene per test.</summary>
public static class Harness {
	public static readonly OGServer Server;
	public static readonly string ServerData = Path.Combine(Path.GetTempPath(), "og-tests-server-" + Environment.ProcessId);

	/// <summary>
	/// Each test process gets its own data and server folders by process id. Port 0 lets the system
	/// pick a free port, and the host string Start returns is what OGKeyTech is given.
	/// </summary>
	static Harness() {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "og-tests-" + Environment.ProcessId);
		UnityEngine.Debug.Echo = false;
		OGAssets.Register();
		Directory.CreateDirectory(ServerData);
		Server = new OGServer(ServerData);
		OGKeyTech.OGServerHost = Server.Start(0);
	}

	/// <summary>A new install: empty disk and stand-ins, nothing running.</summary>
	public static void Fresh() {
		EngineHost.Reset();
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
		// Only the files go, because the server was handed this folder and keeps using it.
		foreach (string f in Directory.GetFiles(ServerData)) File.Delete(f);
		OGKeyTech.IsDebug = false;
		Screen.orientation = ScreenOrientation.Portrait;
		FB.Graph = new SocialGraph();
		AdNetworks.Reset();
		Device.Reset();
		Analytics.Reset();
	}

	/// <summary>The first scene as a game holds it, started: OGEngine inits the managers on its first frame.</summary>
	public static void StartGame() {
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		new GameObject("OGEngine").AddComponent<OGEngine>();
		EngineHost.Frame();
	}

	/// <summary>The app quits and starts again: the disk and the stand-ins keep what they hold.</summary>
	public static void Restart() {
		EngineHost.Reset();
		StartGame();
	}

	public static void ServeConfig(string environment, int version, bool inReview = false) {
		RemoteConfig config = new RemoteConfig { ConfigSource = environment, ConfigVersion = version, InReview = inReview };
		// There is one file per sku and environment, so serving an environment again replaces its
		// earlier config.
		File.WriteAllText(Path.Combine(ServerData, "cc_" + OGKeyTech.Sku + "." + environment + ".xml"), OGUtil.ConvertObjectToXmlString(config, null, false));
	}

	public static bool Logged(LogType type, string part) {
		return UnityEngine.Debug.Entries.Any(e => e.Key == type && e.Value.Contains(part));
	}
}
