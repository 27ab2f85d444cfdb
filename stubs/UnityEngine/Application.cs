// Stand-ins for Unity's static services: Application (scene loading, on Android), Time, Screen, Debug,
// Resources (text files beside the program, and the assets the host registered) and PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		Android = 11,
	}

	public sealed class Application
	{
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel;

		/// <summary>
		/// Fixed to Android on whatever machine runs it; Unity reports the platform that is
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int loadedLevel { get { return s_loadedLevel; } }

		// The scene is loaded at the end of the frame.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			Engine.s_pendingLoad = levelName;
			return new AsyncOperation();
		}
		public static AsyncOperation LoadLevelAsync(int index)
		{
			return LoadLevelAsync(index >= 0 && index < Engine.s_sceneNames.Count ? Engine.s_sceneNames[index] : index.ToString());
		}
	}

	public sealed class Time
	{
		internal static float s_deltaTime;
		internal static float s_time;
		internal static float s_timeSinceLevelLoad;
		static float s_timeScale = 1f;

		public static float deltaTime { get { return s_deltaTime; } }
		public static float time { get { return s_time; } }
		public static float timeSinceLevelLoad { get { return s_timeSinceLevelLoad; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
	}

	public sealed class Screen
	{
		/// <summary>
		/// A fixed 1024 by 768, unlike Unity, which reports the current screen or window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public sealed class Debug
	{
		/// <summary>
		/// Always true here; in Unity it is true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		internal static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
	}

	public sealed class Resources
	{
		static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// A registered asset, else a text file under the program's Resources folder, else null.
		public static Object Load(string path)
		{
			Object asset;
			if (Engine.s_assets.TryGetValue(path, out asset) || s_loaded.TryGetValue(path, out asset)) return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)) continue;
				asset = new TextAsset(File.ReadAllText(f));
				asset.name = file;
				s_loaded[path] = asset;
				return asset;
			}
			return null;
		}
		/// <summary>
		/// Frees nothing, unlike Unity, which unloads the assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

		// One line a key: type, key and value, tab-separated.
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return s_values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					if (p[0] == "i") s_values[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
					else if (p[0] == "f") s_values[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
					else s_values[p[1]] = Uri.UnescapeDataString(p[2]);
				}
				return s_values;
			}
		}

		/// <summary>
		/// Rewrites the whole file on every set, whereas Unity keeps changes in memory until
		/// PlayerPrefs.Save or quit.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in s_values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string text = type == "s" ? Uri.EscapeDataString((string)kv.Value) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				lines.Add(type + "\t" + kv.Key + "\t" + text);
			}
			File.WriteAllLines(FilePath, lines);
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteAll()
		{
			s_values = new Dictionary<string, object>();
			File.Delete(FilePath);
		}
	}
}
