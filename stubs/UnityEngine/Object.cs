// Stand-in of Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform. Only what the game's scripts, the scene class and the player use. The frame loop that
// drives these objects is in Engine.cs. Unlike Unity, GetComponentInChildren also looks in inactive
// children, and a parent's rotation does not move its children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name = "";
		[NonSerialized] internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool a_null = (object)a == null || a.m_Destroyed;
			bool b_null = (object)b == null || b.m_Destroyed;
			if (a_null || b_null)
				return a_null && b_null;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && this == null;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// Gives the name alone, while Unity's ToString adds the type's name in brackets after it.
		/// </summary>
		public override string ToString()
		{
			return name;
		}

		// A deep copy of a game object, its components' serialised fields and its children.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here: any other Object, such as a component, fails
			// this cast with an InvalidCastException. Unity instead copies a component's whole
			// object and returns the copied component.
			GameObject copy = Engine.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			Engine.AwakeAll(copy);
			return copy;
		}

		// Done at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Engine.s_ToDestroy.Add(obj);
		}

		/// <summary>
		/// Does nothing here, while Unity keeps the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.s_Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c) && c != null)
						return c;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		private bool m_ActiveSelf = true;
		private Transform m_Transform;

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.s_Objects.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			m_ActiveSelf = value;
			Engine.AwakeAll(this);
		}

		internal void SetActiveRaw(bool value)
		{
			m_ActiveSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_GameObject = this;
			m_Components.Add(component);
			Engine.AwakeAll(this);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T found && !c.m_Destroyed)
					return found;
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			if (found != null)
				return found;
			foreach (Transform child in m_Transform.m_Children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public sealed class Coroutine
	{
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;

		// Runs the routine to its first yield at once, then one step a frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.s_Coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
			return new Coroutine();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.s_Coroutines.RemoveAll(c => c.Value == routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	// Positions are composed with the parents' positions and scales; rotations are kept per object.
	public class Transform : Component
	{
		[NonSerialized] private Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 world = position;
				SetParentRaw(value);
				position = world;
				Engine.AwakeAll(gameObject);
			}
		}

		internal void SetParentRaw(Transform new_parent)
		{
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = new_parent;
			if (m_Parent != null)
				m_Parent.m_Children.Add(this);
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>
		/// Finds only a direct child whose name equals the whole string. Unity's FindChild, like
		/// Find, also follows a path of names split by slashes.
		/// </summary>
		public Transform FindChild(string child_name)
		{
			return m_Children.FirstOrDefault(child => child.name == child_name);
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
			set
			{
				if (m_Parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 offset = value - m_Parent.position;
				Vector3 scale = m_Parent.lossyScale;
				localPosition = new Vector3(scale.x == 0 ? 0 : offset.x / scale.x, scale.y == 0 ? 0 : offset.y / scale.y, scale.z == 0 ? 0 : offset.z / scale.z);
			}
		}

		public Quaternion rotation
		{
			get { return localRotation; }
			set { localRotation = value; }
		}
	}
}
