using UnityEngine;

/// <summary>
/// Gives the one live T in the scene. The instance is looked up again once the old one is destroyed.
/// </summary>
public class g_SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	public static T g_Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = (T)FindObjectOfType(typeof(T));
			}
			return m_Instance;
		}
	}
}
