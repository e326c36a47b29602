// Stand-in for the Unity engine's services: time, input, screen, log, saved preferences and the
// application. The host feeds them through Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape,
		Q
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static int touchCount { get { return Engine.touches.Length; } }

		public static Touch GetTouch (int index)
		{
			return Engine.touches [index];
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return GetKeyUp (key.ToString ().ToLower ());
		}

		public static bool GetKeyUp (string name)
		{
			return Engine.keysUp.Contains (name);
		}

		public static float GetAxis (string axisName)
		{
			float value;
			Engine.axes.TryGetValue (axisName, out value);
			return value;
		}
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine ("Warning: " + message);
		}
	}

	// Save writes them to PlayerPrefs.txt under persistentDataPath, a "key=value" line each; they
	// are read back from there at the next start.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> prefs;

		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, int> ();
					if (File.Exists (FilePath))
						foreach (string line in File.ReadAllLines (FilePath))
							prefs [line.Split ('=') [0]] = int.Parse (line.Split ('=') [1]);
				}
				return prefs;
			}
		}

		internal static void Forget ()
		{
			prefs = null;
		}

		public static int GetInt (string key)
		{
			int value;
			Prefs.TryGetValue (key, out value);
			return value;
		}

		public static void SetInt (string key, int value)
		{
			Prefs [key] = value;
		}

		public static void Save ()
		{
			File.WriteAllLines (FilePath, Prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public enum RuntimePlatform
	{
		Android,
		WindowsEditor
	}

	public static class Application
	{
		static string dataPath;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		// A folder under the user's local application data, created when missing; a host or a test
		// may point it elsewhere, and the preferences are then read from there.
		public static string persistentDataPath {
			get { return dataPath ?? (persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "CarParking")); }
			set {
				Directory.CreateDirectory (value);
				dataPath = value;
				PlayerPrefs.Forget ();
			}
		}

		public static void LoadLevel (int index)
		{
			Engine.Load (index);
		}

		public static void LoadLevel (string name)
		{
			Engine.Load (Engine.scenes.FindIndex (scene => scene.Key == name));
		}

		public static void OpenURL (string url)
		{
			Console.WriteLine ("OpenURL " + url);
		}

		public static void Quit ()
		{
			Console.WriteLine ("Quit");
			Engine.quit = true;
		}
	}
}
