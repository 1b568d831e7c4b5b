// The host's part of a game, and no more: it sets up the stand-in engine, creates the OGEngine object as the first scene would,
// runs frames, delivers a pause and a resume, and clicks the backdoor buttons named on the command line (pairs of section and label).
using System;
using System.IO;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "og-example");
		OGAssets.Register();

		// The first scene: a camera, an event system, the sprite the Facebook backdoor shows pictures on, and OGEngine.
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
		new GameObject("FacebookPictureSprite").AddComponent<SpriteRenderer>();
		new GameObject("OGEngine").AddComponent<OGEngine>();

		EngineHost.Run(2f);
		Console.WriteLine("> pause");
		EngineHost.Pause(true);
		Console.WriteLine("> resume");
		EngineHost.Pause(false);
		EngineHost.Run(1f);

		for (int i = 0; i + 1 < args.Length; i += 2) {
			Console.WriteLine("> click [ " + args[i] + " ] " + args[i + 1]);
			if (!EngineHost.Click(args[i], args[i + 1])) {
				Console.Error.WriteLine("No backdoor button [ " + args[i + 1] + " ] in section [ " + args[i] + " ]");
				return 1;
			}
			EngineHost.Run(1f);
			Console.WriteLine("> backdoor status: " + OG.Backdoor.Status);
		}
		return 0;
	}
}
