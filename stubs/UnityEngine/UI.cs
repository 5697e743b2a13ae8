// Stand-in of Unity's UI (Text, Image, Button) and events (UnityEvent, UnityAction).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		public Color color = Color.white;
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
