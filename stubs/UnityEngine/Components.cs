// Stand-in of Unity's built-in components and assets: Camera, renderers, TextMesh, BoxCollider2D,
// AudioSource, and the Sprite, Texture2D, AudioClip and TextAsset assets. Nothing is drawn or heard:
// the player's `show` prints what the screen holds, and a sound that starts is printed.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get { return (Camera)FindObjectOfType(typeof(Camera)); }
		}

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		// For an orthographic camera at its transform's position.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
			                   c.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
			                   c.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(((position.x - c.x) / (orthographicSize * aspect) + 1f) / 2f * Screen.width,
			                   ((position.y - c.y) / orthographicSize + 1f) / 2f * Screen.height,
			                   position.z - c.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		// Each renderer gets a material of its own the first time it is asked, as in Unity.
		[NonSerialized] private Material m_Material;

		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
			set { m_Material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = Vector2.one;

		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 p = transform.position;
				return new Bounds(new Vector3(p.x, p.y, 0), new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0));
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		[NonSerialized] private bool m_Playing;

		public bool isPlaying
		{
			get { return m_Playing; }
		}

		public void Play()
		{
			m_Playing = true;
			Engine.Print("SOUND: " + name + " plays " + (clip == null ? "nothing" : clip.name));
		}

		public void Stop()
		{
			m_Playing = false;
		}
	}

	public class AudioClip : Object
	{
		public static AudioClip Create(string name, int length_samples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name };
		}
	}

	public class Texture2D : Object
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}
	}

	public class TextAsset : Object
	{
		private readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}
}
