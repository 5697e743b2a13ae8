// Stand-in of Unity's static services: Screen, Time, Input, PlayerPrefs, Debug, Resources,
// Application, Handheld and Social, and a plain stand-in of Android's bridge (AndroidJavaObject and
// AndroidJavaClass) that records the calls made on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	// Every frame lasts a fixed 1/60 s.
	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
		public static float smoothDeltaTime { get { return 1f / 60f; } }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Holds what the player (or a test) set for the current frame only.
	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static bool s_MouseDown;
		internal static readonly List<Touch> s_Touches = new List<Touch>();

		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseDown;
		}

		public static int touchCount
		{
			get { return s_Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		internal static void Clear()
		{
			s_KeysDown.Clear();
			s_MouseDown = false;
			s_Touches.Clear();
		}
	}

	// Kept in a file, one "key value" a line, so that a new launch sees them.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		private static string s_File;

		internal static void Load(string file)
		{
			s_File = file;
			s_Ints.Clear();
			if (file == null || !File.Exists(file))
				return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split(' ');
				if (parts.Length == 2 && int.TryParse(parts[1], out int value))
					s_Ints[parts[0]] = value;
			}
		}

		public static bool HasKey(string key)
		{
			return s_Ints.ContainsKey(key);
		}

		public static int GetInt(string key, int default_value = 0)
		{
			return s_Ints.TryGetValue(key, out int value) ? value : default_value;
		}

		public static void SetInt(string key, int value)
		{
			s_Ints[key] = value;
			if (s_File != null)
				File.WriteAllLines(s_File, s_Ints.Select(pair => pair.Key + " " + pair.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Log(message);
		}
	}

	public static class Resources
	{
		// The object at that path under an inactive root object named after its first folder.
		public static T Load<T>(string path) where T : Object
		{
			string[] parts = path.Split('/');
			Transform found = Engine.s_Objects.FirstOrDefault(go => go.transform.parent == null && !go.activeSelf && go.name == parts[0])?.transform;
			for (int i = 1; i < parts.Length && found != null; i++)
				found = found.FindChild(parts[i]);
			return found == null ? null : found.gameObject as T;
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		// Reachable: the local stand-ins of the services answer. A test may take the network away.
		public static NetworkReachability internetReachability { get; set; }
		public static string dataPath { get; set; }

		public static void OpenURL(string url)
		{
			Engine.Print("OpenURL: " + url);
		}

		public static void CancelQuit()
		{
		}
	}

	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0,
		InversedLarge = 1,
		Small = 2,
		InversedSmall = 3
	}

	// The device's activity indicator: does nothing.
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}

	// Hands each call on to the active platform, which the Play Games stand-in sets.
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievement, progress, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}

	// A plain stand-in of the device: each object records the calls made on it. The activity's
	// startActivity prints the intent it gets, and finish closes the app, which ends the player.
	public class AndroidJavaObject
	{
		internal static AndroidJavaObject s_Activity;
		private readonly string m_ClassName;
		private readonly List<string> m_Calls = new List<string>();

		public AndroidJavaObject(string class_name, params object[] args)
		{
			m_ClassName = class_name;
		}

		public T GetStatic<T>(string field_name)
		{
			if (field_name == "currentActivity")
				return (T)(object)(s_Activity ?? (s_Activity = new AndroidJavaObject("android.app.Activity")));
			return (T)(object)(m_ClassName + "." + field_name);
		}

		public void Call(string method_name, params object[] args)
		{
			m_Calls.Add(method_name + "(" + string.Join(", ", args) + ")");
			if (method_name == "startActivity")
				Engine.Print("startActivity: " + args[0]);
			if (method_name == "finish")
				Engine.Finish();
		}

		public T Call<T>(string method_name, params object[] args)
		{
			Call(method_name, args);
			return (T)(object)this;
		}

		public override string ToString()
		{
			return m_ClassName + " " + string.Join(" ", m_Calls);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string class_name) : base(class_name)
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser user, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievement, double progress, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}
}
