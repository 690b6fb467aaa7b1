/*
 * Stand-in for Unity's Time, Input, Screen, Application, Debug, PlayerPrefs and GL, with only the
 * members that the game and the host call. The host sets the input for each frame; Time counts
 * frames of 1/60 s; PlayerPrefs keeps its keys in a text file whose path the host sets.
 */
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None, A, C, Escape, LeftArrow, RightArrow }
	public enum TextAlignment { Left, Center, Right }

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Time
	{
		public const float frameTime = 1f / 60f;
		public static float timeScale = 1;
		public static float deltaTime;
		public static float time;
		public static float realtimeSinceStartup;

		internal static void Advance()
		{
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			realtimeSinceStartup += frameTime;
		}

		internal static void Reset()
		{
			timeScale = 1;
			deltaTime = time = realtimeSinceStartup = 0;
		}
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	/// <summary>What the host sets for the frame: the mouse, the keys held, the touches, the tilt.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];
		public static bool mouseHeld;
		public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
		static bool mouseWasHeld;
		static HashSet<KeyCode> keysWereHeld = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }
		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysHeld.Contains(key) && !keysWereHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keysHeld.Contains(key) && keysWereHeld.Contains(key); }

		internal static void EndFrame()
		{
			mouseWasHeld = mouseHeld;
			keysWereHeld = new HashSet<KeyCode>(keysHeld);
		}

		internal static void Reset()
		{
			mousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
			acceleration = new Vector3();
			touches = new Touch[0];
			mouseHeld = mouseWasHeld = false;
			keysHeld.Clear();
			keysWereHeld.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static int sleepTimeout;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

		/// <summary>Reloads at the end of the frame through the host's scene builder.</summary>
		public static void LoadLevel(int index) { Engine.levelToLoad = index; }
		public static void OpenURL(string url) { Engine.Report("url: " + url); }

		public static void Quit()
		{
			Engine.quitRequested = true;
			Engine.Report("quit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Report("log: " + message); }
	}

	/// <summary>Keys in a text file, one a line: KEY, a tab, then the value; written at each change.</summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, string> keys = new Dictionary<string, string>();

		/// <summary>The file's path; setting it reads the keys that the file holds.</summary>
		public static string path
		{
			get { return file; }
			set {
				file = value;
				keys.Clear();
				if (File.Exists(file)) {
					foreach (string line in File.ReadAllLines(file)) {
						int tab = line.IndexOf('\t');
						if (tab > 0) keys[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				}
			}
		}

		public static bool HasKey(string key) { return keys.ContainsKey(key); }
		public static string GetString(string key, string defaultValue) { return keys.ContainsKey(key) ? keys[key] : defaultValue; }
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }

		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value)
		{
			keys[key] = value.Replace("\n", " ");
			Save();
		}

		public static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> k in keys) lines.Add(k.Key + "\t" + k.Value);
			File.WriteAllLines(file, lines);
		}
	}

	/// <summary>Draws nothing: there is no renderer here.</summary>
	public static class GL
	{
		public const int LINES = 1;
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}
}
