// The engine's part, done by the stand-in: it loads the game (Assembly-CSharp, as Unity names it),
// runs its [RuntimeInitializeOnLoadMethod] methods, runs frames and feeds typed input. Each frame:
// the services' answers held from the last frame, Start for behaviours that have not started, Update, one step of each coroutine, LateUpdate, then
// the objects destroyed during the frame go. Awake runs when a behaviour is added to an active
// object or its object is first activated. An exception in a script is printed and the frame goes
// on, as in Unity. The player (stubs/Player) and the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Object> s_ToDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> s_Coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		private static readonly List<string> s_Output = new List<string>();
		// What a service answers on the next frame, before Start and Update.
		internal static readonly List<Action> s_NextFrame = new List<Action>();

		// Whether printed lines also go to standard output; the tests read Output instead.
		public static bool Echo = true;

		public static IReadOnlyList<string> Output
		{
			get { return s_Output; }
		}

		// Set when the app closes itself.
		public static bool Finished { get; private set; }

		public static void Print(string line)
		{
			s_Output.Add(line);
			if (Echo)
				Console.WriteLine(line);
		}

		internal static void Finish()
		{
			Print("The app is closed.");
			Finished = true;
		}

		// A new launch: an empty scene, the preferences read from prefs_file, the network reachable
		// unless a test takes it away.
		public static void Launch(string data_path, string prefs_file, int seed, NetworkReachability network = NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			foreach (GameObject go in s_Objects.ToList())
				Destroyed(go);
			s_Objects.Clear();
			s_ToDestroy.Clear();
			s_Coroutines.Clear();
			s_NextFrame.Clear();
			s_Output.Clear();
			Input.Clear();
			Finished = false;
			Random.InitState(seed);
			PlayerPrefs.Load(prefs_file);
			Application.dataPath = data_path;
			Application.internetReachability = network;
			Social.Active = null;
			AndroidJavaObject.s_Activity = null;
			Soomla.Store.SoomlaStore.Reset();

			foreach (Type type in Assembly.Load("Assembly-CSharp").GetTypes())
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
						Call(() => method.Invoke(null, null));
				}
			}
		}

		public static void RunFrame()
		{
			foreach (Action answer in s_NextFrame.ToList())
			{
				s_NextFrame.Remove(answer);
				Call(answer);
			}
			List<MonoBehaviour> behaviours = s_Objects.SelectMany(go => go.m_Components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours)
			{
				if (Runs(b) && !b.m_Started)
				{
					b.m_Started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (Runs(b) && b.m_Started)
					Send(b, "Update");
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in s_Coroutines.ToList())
			{
				if (!Runs(routine.Key) || !Call(() => routine.Value.MoveNext()))
					s_Coroutines.Remove(routine);
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (Runs(b) && b.m_Started)
					Send(b, "LateUpdate");
			}
			foreach (Object obj in s_ToDestroy.ToList())
			{
				if (obj is GameObject go)
					Destroyed(go);
				else if (obj is Component component)
				{
					component.m_Destroyed = true;
					component.m_GameObject.m_Components.Remove(component);
				}
			}
			s_ToDestroy.Clear();
			Input.Clear();
		}

		// The player's commands.
		public static void Wait(int frames)
		{
			for (int i = 0; i < frames && !Finished; i++)
				RunFrame();
		}

		public static void Tap(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.s_MouseDown = true;
			RunFrame();
		}

		// A finger goes down at screen point (x, y) for one frame.
		public static void Touch(float x, float y)
		{
			Input.s_Touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });
			RunFrame();
		}

		public static void Back()
		{
			Input.s_KeysDown.Add(KeyCode.Escape);
			RunFrame();
		}

		// The part of Unity's event system: a click on the shown button of that name.
		public static bool Press(string button_name)
		{
			Button button = Shown<Button>().FirstOrDefault(b => b.name == button_name);
			if (button == null)
			{
				Print("No button " + button_name + " is shown.");
				return false;
			}
			Call(() => { button.onClick.Invoke(); return true; });
			RunFrame();
			return true;
		}

		// The plain stand-in of the screen.
		public static List<string> Show()
		{
			List<string> lines = new List<string>();
			lines.AddRange(Shown<Button>().Select(b => "button " + b.name));
			lines.AddRange(Shown<Text>().Select(t => "text " + t.name + ": " + t.text));
			foreach (TextMesh label in Shown<TextMesh>())
			{
				Renderer renderer = label.GetComponent<Renderer>();
				if (renderer != null && !renderer.enabled)
					continue;
				Vector3 p = Camera.main.WorldToScreenPoint(label.transform.position);
				lines.Add(string.Format("piece {0} at {1} {2}", label.text, Math.Round(p.x), Math.Round(p.y)));
			}
			return lines;
		}

		private static IEnumerable<T> Shown<T>() where T : Component
		{
			return s_Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components).OfType<T>().Where(c => c != null).ToList();
		}

		private static bool Runs(MonoBehaviour b)
		{
			return b != null && b.isActiveAndEnabled;
		}

		private static bool Call(Func<bool> action)
		{
			try
			{
				return action();
			}
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				Print(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
				return false;
			}
		}

		private static void Call(Action action)
		{
			Call(() => { action(); return true; });
		}

		// Message methods are found by name, whatever their access.
		private static void Send(MonoBehaviour b, string message)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(b.GetType(), message);
			if (!s_Messages.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				s_Messages[key] = method;
			}
			if (method != null)
				Call(() => method.Invoke(b, null));
		}

		internal static void AwakeAll(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in go.m_Components.OfType<MonoBehaviour>().ToList())
			{
				if (!b.m_Awoken && b != null)
				{
					b.m_Awoken = true;
					Send(b, "Awake");
				}
			}
			foreach (Transform child in go.transform.m_Children.ToList())
				AwakeAll(child.gameObject);
		}

		private static void Destroyed(GameObject go)
		{
			if (go.m_Destroyed)
				return;
			go.m_Destroyed = true;
			foreach (Component component in go.m_Components)
				component.m_Destroyed = true;
			foreach (Transform child in go.transform.m_Children.ToList())
				Destroyed(child.gameObject);
			go.transform.SetParentRaw(null);
			s_Objects.Remove(go);
		}

		// A copy of the object, its children and its components' serialised fields: public fields
		// of the game's scripts, every field of the stand-in's own components. References into the
		// copied hierarchy point at the copies; lists are copied.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneObject(original, null, map, pairs);
			copy.name = original.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, map);
			return copy;
		}

		private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.SetActiveRaw(source.activeSelf);
			copy.transform.SetParentRaw(parent);
			map[source] = copy;
			foreach (Component component in source.m_Components)
			{
				Component new_component = copy.transform;
				if (!(component is Transform))
				{
					new_component = (Component)Activator.CreateInstance(component.GetType(), true);
					new_component.m_GameObject = copy;
					copy.m_Components.Add(new_component);
				}
				map[component] = new_component;
				pairs.Add(new KeyValuePair<Component, Component>(component, new_component));
			}
			foreach (Transform child in source.transform.m_Children)
				CloneObject(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (field.IsNotSerialized || (!field.IsPublic && t.Assembly != typeof(Engine).Assembly))
						continue;
					object value = field.GetValue(from);
					if (value is IList list && field.FieldType.IsGenericType)
					{
						IList copy = (IList)Activator.CreateInstance(field.FieldType);
						foreach (object item in list)
							copy.Add(Mapped(item, map));
						value = copy;
					}
					else if (value != null && !(value is Object) && !(value is string) && !field.FieldType.IsValueType)
						continue;
					field.SetValue(to, Mapped(value, map));
				}
			}
		}

		private static object Mapped(object value, Dictionary<Object, Object> map)
		{
			return value is Object obj && map.TryGetValue(obj, out Object copy) ? copy : value;
		}
	}
}
