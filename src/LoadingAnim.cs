/*
 * Plays a loading animation in which this object's children are laid out on a circle, then hands
 * control to the title state. Start puts each child at radius 5.5 with equal angle steps. Each
 * Update moves every child except the last 3 degrees per frame until it passes the last child's
 * angle, and then hides it. m_Done records, by child index, which children have finished. Once all
 * but the last are done, the last child eases to 450 degrees, grows toward scale 12, and then the
 * state machine is set to the title state.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingAnim : MonoBehaviour 
{
    /// <summary>
    /// One entry per child in child order, filled in Start. The last child's entry is never set
    /// true, so the sweep counts as finished when childCount - 1 entries are true.
    /// </summary>
    private List<bool> m_Done = new List<bool>();


	// Use this for initialization
	void Start () 
    {
        // Centres the loader at the world origin, since each child is placed relative to it.
        transform.position = Vector2.zero;
	    for(int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.GetComponent<GamePiece>().InitGamePiece();
            // Base is added here, before its m_R and m_Phi are written below; the
            // GetComponent<Base> calls that follow rely on it being present.
            transform.GetChild(i).gameObject.AddComponent<Base>();
            transform.GetChild(i).gameObject.GetComponent<GamePiece>().UpdatePieceColor();
            // The angle step 360 / childCount uses integer division. With 4 children the angles
            // are 0, 90, 180 and 270; with 7 children the step truncates to 51.
            transform.GetChild(i).localPosition = Vector2.zero;
            transform.GetChild(i).localScale = new Vector3(3, 3, 3);

            //sets how "fat/skinny" the helix is
            transform.GetChild(i).gameObject.GetComponent<Base>().m_R = 5.5f;

            //sets the angle of the helix
            transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi = 360/ transform.childCount * i;

            //apply calculated r and phi to local position and rotation
            transform.GetChild(i).localPosition = GetPosition(transform.GetChild(i).gameObject.GetComponent<Base>().m_R, transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi);
            // The z rotation uses phi - 90, so a child at 90 degrees gets 0 and one at 0 gets -90.
            transform.GetChild(i).localRotation = Quaternion.Euler(GetAngles(transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi - 90));
            m_Done.Add(false);
        
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        print("STARTED_UPDATE_LOADING");

        for (int i = 0; i < transform.childCount; ++i)
        {
            if (i != transform.childCount - 1)
            {
                // Stops all sweeping once every child but the last is marked done.
                if (m_Done.FindAll(obj => obj == true).Count < transform.childCount - 1)
                {
                    // A child keeps moving while its angle has not passed the last child's. With 4
                    // children the last sits at 270, so the child starting at 0 reaches 273 after
                    // 91 frames and is hidden on the next frame.
                    if (transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi <= transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi)
                    {
                        transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi += 3.0f;
                        transform.GetChild(i).localPosition = GetPosition(transform.GetChild(i).gameObject.GetComponent<Base>().m_R, transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi);
                        transform.GetChild(i).localRotation = Quaternion.Euler(GetAngles(transform.GetChild(i).gameObject.GetComponent<Base>().m_Phi - 90));
                    }
                    else
                    {
                        if (i != transform.childCount - 1)
                        {
                            transform.GetChild(i).gameObject.SetActive(false);
                        }
                        m_Done[i] = true;
                    }
                }
            }
        }

        if (m_Done.FindAll(obj => obj == true).Count >= transform.childCount - 1)
        {
            // While the last child's angle is more than 0.01 from 450 it keeps easing. 450 is a
            // full turn plus 90, so the child ends at the top of the circle, near (0, 5.5).
            if (450 - transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi > 0.01f || 450 - transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi < -0.01f)
            {

                // Lerp with t = 10 * smoothDeltaTime closes a fixed share of the remaining gap
                // each frame, about a sixth at 60 frames per second, so the motion slows as it
                // nears 450.
                transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi = Mathf.Lerp(transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi, 450.0f, 10 * Time.smoothDeltaTime);
                transform.GetChild(transform.childCount - 1).localPosition = GetPosition(transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_R, transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi);
                transform.GetChild(transform.childCount - 1).localRotation = Quaternion.Euler(GetAngles(transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi - 90));
            }
            else if (transform.GetChild(transform.childCount - 1).localScale.x < 11.5f)
            {
                // Scale only approaches 12 under this lerp, so the 11.5 threshold is what ends
                // this step.
                transform.GetChild(transform.childCount - 1).localScale = Vector3.Lerp(transform.GetChild(transform.childCount - 1).localScale, new Vector3(12, 12, 12), 5 * Time.smoothDeltaTime);
            }
            else
            {
                transform.GetChild(transform.childCount - 1).localPosition = GetPosition(transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_R, transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi);
                transform.GetChild(transform.childCount - 1).localRotation = Quaternion.Euler(GetAngles(transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Base>().m_Phi - 90));
                print("DONE_LOADING");
                g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_TITLE);
            }
        }
	}

    /// <summary>
    /// Converts a radius and an angle in degrees to a point in the xy plane; r = 5.5 and phi = 90
    /// give about (0, 5.5, 0).
    /// </summary>
    public Vector3 GetPosition(float r, float phi)
    {
        Vector3 result = Vector3.zero;

        result.x = r * Mathf.Cos(phi * Mathf.PI / 180);
        result.y = r * Mathf.Sin(phi * Mathf.PI / 180);

        return result;
    }

    /// <summary>
    /// Only z is set. The C# remainder keeps the sign, so 450 becomes 90 and -90 stays -90.
    /// </summary>
    public Vector3 GetAngles(float phi)
    {
        Vector3 result = Vector3.zero;

        result.z = phi % 360;

        return result;
    }

}
