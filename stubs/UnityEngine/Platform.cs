// Stand-in for the Unity engine's services: Time, Input (fed by the host), Application, Screen,
// PlayerPrefs (kept in a file in the data folder), Resources, TextAsset, Debug, LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return (float)Engine.s_fTime; } }
		public static float deltaTime { get { return Engine.s_fDelta; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.s_fTime - Engine.s_fLevelLoad); } }
		public static float realtimeSinceStartup { get { return (float)Engine.s_fRealTime; } }
		public static float timeScale { get { return Engine.s_fTimeScale; } set { Engine.s_fTimeScale = value; } }
		/// <summary>
		/// Always 0.02 here with no setter; in Unity 0.02 is only the default step and the property
		/// can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { None, Escape, W, S, Keypad0, Keypad2, Keypad5, Keypad8, Space }

	/// <summary>The host sets what is held, pressed and touched before each frame; the one-frame states end with the frame.</summary>
	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		// The host feeds touches (the game reads touches on the phone); no mouse button is pressed.
		public static List<Touch> listTouch = new List<Touch>();
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode k) { return s_held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return s_down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_up.Contains(k); }
		/// <summary>
		/// Both always give false in this stub, whereas Unity reports the real mouse buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int n) { return false; }
		public static bool GetMouseButtonUp(int n) { return false; }
		public static int touchCount { get { return listTouch.Count; } }
		public static Touch[] touches { get { return listTouch.ToArray(); } }

		public static void KeyDown(KeyCode k) { s_held.Add(k); s_down.Add(k); }
		public static void KeyUp(KeyCode k) { s_held.Remove(k); s_up.Add(k); }
		internal static void EndFrame()
		{
			s_down.Clear(); s_up.Clear();
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor }
	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		/// <summary>
		/// Fixed values here: never the editor and always Android, where Unity reports the platform
		/// the game is running on.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>The data folder: the environment variable GAME_DATA_PATH, else a folder in the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KnightGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English; }
		}
		/// <summary>Loads the host's scene n at the end of the frame.</summary>
		public static void LoadLevel(int n) { Engine.RequestLoad(n); }
		/// <summary>
		/// Only prints the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
		public static void Quit() { Console.WriteLine("quit"); Engine.Quit(); }
	}

	public static class Screen
	{
		public static int width = 1280, height = 800;
		public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight;
		/// <summary>
		/// Width and height change at once and the fullscreen and refresh arguments are ignored; in
		/// Unity the new resolution applies only after the current frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool bFullscreen, int nRefresh) { width = w; height = h; }
	}

	/// <summary>Kept in prefs.txt in the data folder (key, type, value a line), so options survive a restart.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_dic;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }
		static Dictionary<string, string> Dic
		{
			get
			{
				string path = FilePath;
				if (s_dic == null || s_strLoadedFrom != path)
				{
					s_dic = new Dictionary<string, string>();
					s_strLoadedFrom = path;
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							int i = line.IndexOf('\t');
							if (i > 0) s_dic[line.Substring(0, i)] = line.Substring(i + 1);
						}
				}
				return s_dic;
			}
		}
		static string s_strLoadedFrom;
		static void Set(string key, string value)
		{
			Dic[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in s_dic) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(FilePath, lines);
		}
		static string Get(string key) { string v; return Dic.TryGetValue(key, out v) ? v : null; }
		public static bool HasKey(string key) { return Dic.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		/// <summary>
		/// Newlines become spaces here, while Unity stores the string unchanged.
		/// </summary>
		public static void SetString(string key, string value) { Set(key, value.Replace('\n', ' ')); }
		public static int GetInt(string key) { int n; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0; }
		public static float GetFloat(string key) { float f; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f; }
		public static string GetString(string key) { return Get(key) ?? ""; }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>TextAssets from the Resources folder beside the game library, and the prefabs the host registers.</summary>
	public static class Resources
	{
		static Dictionary<string, Object> s_dicPrefab = new Dictionary<string, Object>();
		public static void Register(string path, Object prefab) { s_dicPrefab[path] = prefab; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (s_dicPrefab.TryGetValue(path, out o) && o && type.IsInstanceOfType(o)) return o;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
				return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(f) };
			return null;
		}
		/// <summary>
		/// Empty here and returns nothing; Unity's version frees unused assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>A fixed table of the layer names the game uses.</summary>
	public struct LayerMask
	{
		static readonly string[] s_arrName = { "Default", "UI", "Player", "Shield", "Target", "Broken", "Weapon", "PBullet",
			"EBullet", "Enemy", "Bonus", "Ground", "Mountable" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int n) { return new LayerMask { value = n }; }
		public static int NameToLayer(string name) { return name == "" ? -1 : Array.IndexOf(s_arrName, name); }
		public static int GetMask(params string[] names)
		{
			int mask = 0;
			foreach (string n in names) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}
}
