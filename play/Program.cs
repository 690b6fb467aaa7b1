/*
 * The host: does the engine host's part for the game. It builds the scene through Scene, steps
 * frames of 1/60 s through the engine stand-in and reads typed commands, one a line, until the
 * input ends or the game quits. What the game does outside the screen is printed as it happens.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float CentreX = 240, CentreY = 400;

	/// <summary>Sets up the stand-ins from the options and builds the first scene.</summary>
	public static void Start(string[] args, Action<string> report)
	{
		string prefs = "prefs.txt", facebook = null, scene = "game";
		int seed = 1;
		bool android = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--seed") seed = int.Parse(args[++i]);
			else if (args[i] == "--android") android = true;
			else if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--facebook") facebook = args[++i];
			else if (args[i] == "--scene") scene = args[++i];
			else throw new ArgumentException("unknown option " + args[i]);
		}
		Engine.Reset();
		FB.Reset();
		UnityEngine.Random.seed = seed;
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		PlayerPrefs.path = prefs;
		FB.dataFile = facebook;
		Engine.Report = report;
		if (scene == "sound") Engine.SceneBuilder = n => Scene.BuildSound();
		else Engine.SceneBuilder = n => Scene.BuildGame();
		Engine.LoadScene(0);
	}

	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60) && !Engine.quitRequested; i++) Engine.Step();
	}

	/// <summary>Runs one command; false when the game should end.</summary>
	public static bool Run(string line, Action<string> print)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		bool numeric = words[0] != "click" && words[0] != "key";
		float[] numbers = numeric ? words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray() : null;
		switch (words[0]) {
		case "wait":
			Wait(numbers[0]);
			break;
		case "tap":
			Hold(0, numbers.Length > 1 ? numbers[0] : CentreX, numbers.Length > 1 ? numbers[1] : CentreY);
			break;
		case "hold":
			Hold(numbers[0], numbers.Length > 2 ? numbers[1] : CentreX, numbers.Length > 2 ? numbers[2] : CentreY);
			break;
		case "tilt":
			Input.acceleration = new Vector3(0, numbers[0], 0);
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
			Input.keysHeld.Add(key);
			Engine.Step();
			Wait(words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0);
			Input.keysHeld.Remove(key);
			Engine.Step();
			break;
		case "click":
			int n = 1;
			bool counted = words.Length > 2 && int.TryParse(words[words.Length - 1], out n);
			if (!counted) n = 1;
			string name = string.Join(" ", words.Skip(1).Take(words.Length - (counted ? 2 : 1)));
			if (!GUI.Click(name, n)) print("no control: " + name);
			Engine.Step();
			break;
		case "swipe":
			Swipe(numbers[0]);
			break;
		case "show":
			print(State());
			// An outlined text is drawn as five labels: a run of the same control is printed once.
			for (int i = 0, run = 1; i < GUI.lastControls.Count; i += run) {
				string control = GUI.lastControls[i].ToString();
				for (run = 1; i + run < GUI.lastControls.Count && GUI.lastControls[i + run].ToString() == control; run++) { }
				print("  " + control + (run > 1 ? " x" + run : string.Empty));
			}
			break;
		case "quit":
			return false;
		default:
			print("unknown command: " + words[0]);
			break;
		}
		return !Engine.quitRequested;
	}

	static void Hold(float seconds, float x, float y)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouseHeld = true;
		Touching(TouchPhase.Began, x, y);
		Engine.Step();
		Touching(TouchPhase.Stationary, x, y);
		Wait(seconds);
		Input.mouseHeld = false;
		Touching(TouchPhase.Ended, x, y);
		Engine.Step();
		Input.touches = new Touch[0];
	}

	/// <summary>On a device a press is a one-finger touch too, beside the mouse the engine emulates from it.</summary>
	static void Touching(TouchPhase phase, float x, float y)
	{
		if (Application.platform == RuntimePlatform.Android) Finger(phase, new Vector2(x, y), 0);
	}

	/// <summary>One finger touching for the next frame, moved dy pixels since the last.</summary>
	static void Finger(TouchPhase phase, Vector2 at, float dy)
	{
		Input.touches = new[] { new Touch { position = at, deltaPosition = new Vector2(0, dy), phase = phase, deltaTime = Time.frameTime } };
	}

	static void Swipe(float dy)
	{
		Vector2 at = new Vector2(CentreX, CentreY);
		Finger(TouchPhase.Began, at, 0);
		Engine.Step();
		for (int i = 0; i < 4; i++) {
			at.y += dy / 4;
			Finger(TouchPhase.Moved, at, dy / 4);
			Engine.Step();
		}
		Finger(TouchPhase.Ended, at, 0);
		Engine.Step();
		Input.touches = new Touch[0];
		Engine.Step();
	}

	/// <summary>The state line; coins are the run's during play, the player's otherwise, as the screen shows them.</summary>
	public static string State()
	{
		Master m = Master.instance;
		if (m.jumper == null) return "state=" + m.gameState;
		uint coins = m.gameState == Master.GameState.Play ? m.jumper.Coins : m.coins;
		return string.Format(CultureInfo.InvariantCulture, "state={0} score={1} coins={2} crystals={3} hiscore={4} y={5:F2} paused={6} quality={7}",
			m.gameState, m.jumper.Score, coins, m.saviorCrystals, m.maxScore, m.jumper.transform.position.y, m.gamePaused, m.quality);
	}

	public static void Main(string[] args)
	{
		Start(args, Console.WriteLine);
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Run(line, Console.WriteLine)) break;
		}
	}
}
