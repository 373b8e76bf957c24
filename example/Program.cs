// The host: plays the Unity player's part. It builds what the editor's scene held, runs frames at
// 1/30 s and takes the player's commands from standard input, one a line (see README).
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	/// <summary>
	/// Fixed step of each simulated frame: every Run passes it to Engine.Frame, so game time
	/// advances by exactly 1/30 s per frame, however long the frame really takes.
	/// </summary>
	const float FrameTime = 1f / 30f;

	static int Main(string[] args)
	{
		// Options come in flag and value pairs. The i + 1 bound drops a trailing flag that has no
		// value, and an unknown flag is skipped together with the word after it. They are applied
		// before any object is created, so the settings are already in place when the game's
		// components first read them.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--remote") GameConfigs.RemoteDataURL = args[i + 1];
			else if (args[i] == "--prefs") PlayerPrefs.FilePath = args[i + 1];
			else if (args[i] == "--promo-apps") I_Android.otherApps = args[i + 1];
			else if (args[i] == "--promo-icons") I_Android.otherAppIcons = args[i + 1];
			else if (args[i] == "--sign-in-result") I_Android.signInSucceeds = args[i + 1] == "1";
		}

		// The editor's scene: the game manager with its scene manager, and the platform's message target.
		GameObject manager = new GameObject("GameManager");
		// The object stays inactive while its components are added and their fields set, and it is
		// switched on only afterwards. As in Unity, components of an inactive object get no Awake
		// until the object is activated, so they start with _sceneManager and _splashTexture
		// already assigned.
		manager.active = false;
		GameManager game = (GameManager)manager.AddComponent(typeof(GameManager));
		game._sceneManager = (SceneManager)manager.AddComponent(typeof(SceneManager));
		game._splashTexture = new Texture2D(Screen.width, Screen.height);
		// Created active and without a parent, so the notify command can reach it through
		// GameObject.Find("MobileNotifier").
		new GameObject("MobileNotifier", typeof(MobileNotifier));
		manager.active = true;

		string line;
		// Runs until Application.quitRequested is set or standard input ends. Blank lines are
		// skipped without an echo.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			// Each command is echoed, trimmed, with a "> " prefix, so the output that follows can
			// be matched to it.
			Console.WriteLine("> " + line.Trim());
			try
			{
				switch (words[0])
				{
					// Seconds become whole frames: wait 2 runs Round(2 / (1/30)) = 60 frames,
					// while wait 0.01 rounds 0.3 down to 0 and runs none.
					case "wait": Run((int)Math.Round(Number(words[1]) / FrameTime)); break;
					case "swipe": Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
					case "click": Click(words[1]); break;
					// An unknown key name makes Enum.Parse throw ArgumentException, which is
					// reported as a bad command. A known key is pressed and then one frame runs so
					// the game sees it.
					case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); Run(1); break;
					case "notify":
						// The first word after notify names the message sent to MobileNotifier.
						// The optional second word is its argument, and the empty string is used
						// when it is absent.
						GameObject.Find("MobileNotifier").SendMessage(words[1], words.Length > 2 ? words[2] : "");
						Run(1);
						break;
					case "screen": PrintScreen(); break;
					case "quit": Application.Quit(); break;
					default: Console.WriteLine("unknown command: " + words[0]); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				// Missing arguments (IndexOutOfRangeException), numbers that don't parse
				// (FormatException) and unknown key names (ArgumentException) end here, and the
				// loop goes on. Other exceptions are not caught and propagate out of Main.
				Console.WriteLine("bad command: " + line.Trim());
			}
		}
		// End of input without a quit command still quits, so shutdown runs either way. When a
		// quit came first, Quit is not called a second time.
		if (!Application.quitRequested) Application.Quit();
		return 0;
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same under any system locale.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	static void Run(int frames)
	{
		// Stops early once a quit is requested, so no frames run after the game has asked to exit.
		for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Frame(FrameTime);
	}

	// Press, drag over 0.2 s, release, in screen pixels with y up.
	static void Swipe(float x1, float y1, float x2, float y2)
	{
		Input.SetMousePosition(new Vector3(x1, y1, 0));
		Input.SetMouseButton(0, true);
		Run(1);
		// After one press frame at the start point, six frames move the pointer in equal steps, 6
		// × 1/30 s = 0.2 s. For example, a swipe from (0, 0) to (60, 0) sets x to 10, 20, 30, 40,
		// 50 and 60, and the release adds a last frame, 8 frames in all.
		const int steps = 6;
		for (int i = 1; i <= steps; i++)
		{
			float t = (float)i / steps;
			Input.SetMousePosition(new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0));
			Run(1);
		}
		Input.SetMouseButton(0, false);
		Run(1);
	}

	// NGUI's click: the object under the finger gets OnClick; only a visible object can be touched.
	static void Click(string path)
	{
		// Only the first slash splits the path: "Menu/Panel/Play" finds "Menu" with
		// GameObject.Find, then "Panel/Play" under its transform. A path with no slash clicks the
		// found object itself.
		int slash = path.IndexOf('/');
		GameObject window = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
		Transform target = window == null ? null : slash < 0 ? window.transform : window.transform.Find(path.Substring(slash + 1));
		// A missing or inactive target is reported, and no frame runs.
		if (target == null || !target.gameObject.active)
		{
			Console.WriteLine("click: nothing visible at " + path);
			return;
		}
		// DontRequireReceiver lets an object with no OnClick handler be clicked without an error.
		// One frame then runs so the click takes effect.
		target.gameObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Run(1);
	}

	// The renderer's stand-in: what each active window and the scene show (the higher camera depth
	// draws on top), and what OnGUI drew.
	static void PrintScreen()
	{
		Console.WriteLine("--- screen");
		// The root list is read once and walked twice: first the active children of each ui_root
		// object as windows, then every other root as the scene. The GUI.drawn entries come last.
		GameObject[] roots = Engine.RootObjects();
		foreach (GameObject root in roots)
		{
			if (root.name != "ui_root") continue;
			foreach (Transform window in root.transform)
			{
				if (!window.gameObject.active) continue;
				Console.WriteLine("window " + window.name);
				PrintTree(window, window.name, true);
			}
		}
		Console.WriteLine("scene");
		foreach (GameObject root in roots)
			if (root.name != "ui_root") PrintTree(root.transform, root.name, false);
		foreach (string drawn in GUI.drawn) Console.WriteLine("gui " + drawn);
		Console.WriteLine("---");
	}

	static void PrintTree(Transform node, string path, bool ui)
	{
		GameObject obj = node.gameObject;
		if (obj.active)
		{
			if (ui)
			{
				UILabel label = obj.GetComponent<UILabel>();
				UISprite sprite = obj.GetComponent<UISprite>();
				// A button line is printed whenever the object has a UIButtonMessage; label and
				// sprite lines appear only when that component is enabled.
				if (obj.GetComponent<UIButtonMessage>() != null) Console.WriteLine("  button " + path);
				if (label != null && label.enabled) Console.WriteLine("  label " + path + " \"" + label.text + "\"");
				if (sprite != null && sprite.enabled) Console.WriteLine("  sprite " + path + " " + sprite.spriteName);
			}
			else
			{
				Camera camera = obj.GetComponent<Camera>();
				// World position and lossyScale, printed through Vector3.ToString with two
				// decimals.
				if (obj.renderer != null && obj.renderer.enabled) Console.WriteLine("  renderer " + path + " " + node.position + " scale " + node.lossyScale);
				if (camera != null && camera.enabled) Console.WriteLine("  camera " + path + " depth " + camera.depth);
			}
		}
		// Each child's path extends its parent's with a slash, e.g. "Menu/Panel/Play", the same
		// form Click accepts.
		foreach (Transform child in node) PrintTree(child, path + "/" + child.name, ui);
	}
}
