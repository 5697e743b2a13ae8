using UnityEngine;

/// <summary>
/// The polar place of a loading piece on the helix: radius m_R and angle m_Phi in degrees.
/// </summary>
public class Base : MonoBehaviour
{
	public float m_R;
	public float m_Phi;
}
