/*
 * Provides the behaviour of one numbered tile on a grid whose cells are keyed so that keys one and
 * ten apart are neighbours, with the grid state held in GameGridManager's piece dictionary and
 * position table. InitGamePiece must run first, since it fills the manager, picker and text
 * references that every other method reads. UpdateNeibghouringPieces collects same-level
 * neighbours into m_NeibghouringPieces. AnimateCollapse then reads that list on each call to step
 * the piece toward the shared collapse point. UpdatePieceColor rebuilds the sprite, pattern
 * overlay, label and tint from m_PieceLevel and m_SelectedFlag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class GamePiece : MonoBehaviour
{
	private GameGridManager m_GridManager;
	/// <summary>
	/// Set on entry to AnimateCollapse and cleared before it returns, so a nested call made during
	/// one step returns at once.
	/// </summary>
	private bool m_IsAnimatingFlag;
	private SimpleColorPicker m_SimpleColorPicker;
	private TextMesh m_Text;
	private Sprite m_Sprite;
	private Sprite m_PatternSprite;
	private GameObject m_PatternHolder;
	private ReferenceManager m_ReferenceManager;
	
	/// <summary>
	/// Grid keys of adjacent pieces with the same level, rebuilt by each UpdateNeibghouringPieces
	/// call and read by AnimateCollapse, including through other pieces' lists.
	/// </summary>
	public List<int> m_NeibghouringPieces = new List<int>();
	/// <summary>
	/// Unlike the neighbour list, this list is never cleared here, so keys accumulate across calls.
	/// </summary>
	public List<int> m_NeibghouringTranslations = new List<int>();
	
	public int m_PieceLevel;
	public bool m_SelectedFlag, m_FirstSelectedFlag;
	public int m_PieceKey;
	public bool m_Translate, m_Home;
	
	public bool m_HorizontalAlignment = true;
	public bool m_VerticalAlignment = true;
	
	public int m_CollapsePointID = -1;
	public int m_VerticalDistance = -1;
	public int m_HorizontalDistance = -1;
	
	void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// m_Home is only ever set to true here, never back to false. The comparison is exact, so it
	/// succeeds only once the piece sits precisely on its key's grid position.
	/// </summary>
	public void CheckPosition()
	{
		if((Vector2)transform.position == m_GridManager.GetGamePiecePositions()[m_PieceKey])
		{
			m_Home = true;
		}
	}
	
	/// <summary>
	/// Text sorting is taken from the sprite's order before the body is set to 95, so it follows
	/// the prefab's original value.
	/// </summary>
	public void InitGamePiece()
	{
		m_ReferenceManager = ReferenceManager.g_Instance;
		m_GridManager = GameGridManager.g_Instance;
		gameObject.transform.localScale = new Vector2(g_Constants.g_GamePieceScale, g_Constants.g_GamePieceScale);
		m_SimpleColorPicker = Camera.main.GetComponent<SimpleColorPicker>();
		m_Text = GetComponentInChildren<TextMesh>();
		m_Text.GetComponent<Renderer>().sortingOrder = GetComponent<SpriteRenderer>().sortingOrder + 1;
		GetComponent<Renderer>().sortingOrder = 95;
	}
	
	/// <summary>
	/// Keys one and ten apart count as adjacent, so key 23 checks 24, 33, 22 and 13. A neighbour
	/// counts only if its dictionary entry exists and its level matches this piece's own entry,
	/// which must be present under m_PieceKey. The result is the number of matches, from 0 to 4.
	/// </summary>
	public int UpdateNeibghouringPieces(bool for_selection = true)
	{
		m_NeibghouringPieces.Clear();
		
		if(m_GridManager.GetGamePieces().ContainsKey(m_PieceKey + 1).Equals(true) &&
		   m_GridManager.GetGamePieces()[m_PieceKey + 1].m_PieceLevel == m_GridManager.GetGamePieces()[m_PieceKey].m_PieceLevel)
		{
			if(m_NeibghouringPieces.Contains(m_PieceKey + 1).Equals(false))
			{
				m_NeibghouringPieces.Add(m_PieceKey + 1);
			}
		}
		
		if(m_GridManager.GetGamePieces().ContainsKey(m_PieceKey + 10).Equals(true) &&
		   m_GridManager.GetGamePieces()[m_PieceKey + 10].m_PieceLevel == m_GridManager.GetGamePieces()[m_PieceKey].m_PieceLevel)
		{
			if(m_NeibghouringPieces.Contains(m_PieceKey + 10).Equals(false))
			{
				m_NeibghouringPieces.Add(m_PieceKey + 10);
			}
		}
		
		if(m_GridManager.GetGamePieces().ContainsKey(m_PieceKey - 1).Equals(true) &&
		   m_GridManager.GetGamePieces()[m_PieceKey - 1].m_PieceLevel == m_GridManager.GetGamePieces()[m_PieceKey].m_PieceLevel)
		{
			if(m_NeibghouringPieces.Contains(m_PieceKey - 1).Equals(false))
			{
				m_NeibghouringPieces.Add(m_PieceKey - 1);
			}
		}
		
		if(m_GridManager.GetGamePieces().ContainsKey(m_PieceKey - 10).Equals(true) &&
		   m_GridManager.GetGamePieces()[m_PieceKey - 10].m_PieceLevel == m_GridManager.GetGamePieces()[m_PieceKey].m_PieceLevel)
		{
			if(m_NeibghouringPieces.Contains(m_PieceKey - 10).Equals(false))
			{
				m_NeibghouringPieces.Add(m_PieceKey - 10);
			}
		}
		
		// Each matching neighbour is marked selected and redrawn, but it is not expanded further
		// here. Reaching farther pieces needs a call on each neighbour.
		if (for_selection)
		{
			foreach(int t_key in m_NeibghouringPieces)
			{
				m_GridManager.GetGamePieces()[t_key].m_SelectedFlag = true;
				m_GridManager.GetGamePieces()[t_key].UpdatePieceColor();
			}
		}
		
		return m_NeibghouringPieces.Count;
	}
	
	/// <summary>
	/// Only the keys ten apart are checked. A key qualifies when the dictionary holds it but maps
	/// it to null, and adding one sets m_Translate. The returned list is the live field, not a
	/// copy.
	/// </summary>
	public List<int> UpdateNeibghouringTranslations()
	{
		if(m_GridManager.GetGamePieces().ContainsKey(m_PieceKey + 10).Equals(true) &&
		   m_GridManager.GetGamePieces()[m_PieceKey + 10] == null)
		{
			if(m_NeibghouringTranslations.Contains(m_PieceKey + 10).Equals(false))
			{
				m_NeibghouringTranslations.Add(m_PieceKey + 10);
				m_Translate = true;
			}
		}
		
		if(m_GridManager.GetGamePieces().ContainsKey(m_PieceKey - 10).Equals(true) &&
		   m_GridManager.GetGamePieces()[m_PieceKey - 10] == null)
		{
			if(m_NeibghouringTranslations.Contains(m_PieceKey - 10).Equals(false))
			{
				m_NeibghouringTranslations.Add(m_PieceKey - 10);
				m_Translate = true;
			}
		}
		
		return m_NeibghouringTranslations;
	}
	
	public void AnimateCollapse()
	{
		if (m_IsAnimatingFlag.Equals(true))
		{
			return;
		}
		
		m_IsAnimatingFlag = true;
		
		// The collapse point is copied from the manager on every call, so a change there redirects
		// pieces that are in motion.
		m_CollapsePointID = m_GridManager.m_CollapsePointID;
		
		var t_distances_and_ids = new Dictionary<int, float>();
		
		// The stepping stones are neighbours that are strictly closer to the collapse point and
		// that still list neighbours of their own. No key repeats because the neighbour list has
		// no duplicates, so the dictionary Add cannot throw.
		foreach(int t_key in m_NeibghouringPieces)
		{
			if(Vector2.Distance(m_GridManager.GetGamePiecePositions()[t_key], m_GridManager.GetGamePiecePositions()[m_CollapsePointID]) <
			   Vector2.Distance(m_GridManager.GetGamePiecePositions()[m_PieceKey], m_GridManager.GetGamePiecePositions()[m_CollapsePointID]) &&
			   m_GridManager.GetGamePieces()[t_key].m_NeibghouringPieces.Count > 0)
			{
				t_distances_and_ids.Add(t_key, Vector2.Distance(m_GridManager.GetGamePiecePositions()[t_key], m_GridManager.GetGamePiecePositions()[m_CollapsePointID]));
			}
		}
		
		var t_closer_distances = t_distances_and_ids.Values.ToList();
		
		t_closer_distances.Sort();
		
		int t_target_key = m_CollapsePointID;
		
		if(t_closer_distances.Count > 0)
		{
			// The smallest distance picks its key. On a tie, FirstOrDefault returns whichever
			// matching entry the dictionary enumerates first.
			t_target_key = t_distances_and_ids.FirstOrDefault(x => x.Value == t_closer_distances[0]).Key;
			
		}
		else
		{
			// With no closer stepping stone the piece heads straight for the collapse point
			// hidden. The piece on the collapse point itself also lands here.
			GetComponent<Renderer>().enabled = false;
			GetComponentInChildren<TextMesh>().GetComponent<Renderer>().enabled = false;
		}
		
		if(m_PieceKey != m_CollapsePointID)
		{
			// Non-target pieces are drawn two layers below the collapse piece, with their label
			// one above their body, so they slide underneath it.
			GetComponent<Renderer>().sortingOrder = m_GridManager.GetGamePieces()[m_CollapsePointID].GetComponent<Renderer>().sortingOrder - 2;
			GetComponentInChildren<TextMesh>().GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder + 1;
			
		}
		
		if((Vector2)transform.position != m_GridManager.GetGamePiecePositions()[t_target_key])
		{
			// The step length scales with this key's distance to the collapse point, so farther
			// pieces move faster. With speed 2, a distance of 3 and a frame of 0.02 s, the step is
			// 0.12 units.
			transform.position = Vector2.MoveTowards(transform.position,
													 m_GridManager.GetGamePiecePositions()[t_target_key],
													 g_Constants.g_AnimationSpeed * Time.smoothDeltaTime * Vector2.Distance(m_GridManager.GetGamePiecePositions()[m_PieceKey],
													 											  m_GridManager.GetGamePiecePositions()[m_CollapsePointID]));
		}
		else
		{
			// On arrival the piece takes over the stepping stone's key and sits exactly on it, since
			// the collapse check compares positions exactly. Later calls then measure from there and
			// move on toward the collapse point.
			m_PieceKey = t_target_key;
			transform.position = m_GridManager.GetGamePiecePositions()[t_target_key];
			
			GetComponent<Renderer>().enabled = false;
			GetComponentInChildren<TextMesh>().GetComponent<Renderer>().enabled = false;
		}
		
		m_IsAnimatingFlag = false;
	}
	
	public void UpdatePieceColor()
	{
		// A new pattern object is instantiated on every call for levels 10 and above. It is kept
		// further down only if the piece has no pattern child yet.
		if(m_PieceLevel >= 10)
		{
			m_PatternHolder = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/GamePiecePattern"),
			                                                 transform.position,
			                                                 Quaternion.identity) as GameObject;
		}
		
		switch(m_PieceLevel)
		{
			case 10: m_PatternSprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "10"); break;
			case 11: m_PatternSprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "11"); break;
			case 12: m_PatternSprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "14"); break;
			case 13: m_PatternSprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "13"); break;
			case 14: m_PatternSprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "12"); break;
		}
		
		// Unselected pieces use layers 99 to 101 and selected ones 102 to 104, so a selected body,
		// pattern and label always draw above any unselected piece.
		if(m_SelectedFlag.Equals(false))
		{
			m_Sprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "PieceUnselected");
			GetComponent<Renderer>().sortingOrder = 99;
			
			if(m_PatternHolder != null)
			{
				m_PatternHolder.GetComponent<Renderer>().sortingOrder = 100;
			}
			
			GetComponentInChildren<TextMesh>().GetComponent<Renderer>().sortingOrder = 101;
		}
		
		if(m_SelectedFlag.Equals(true))
		{
			m_Sprite = m_ReferenceManager.m_PieceTextures.Find((Sprite tex) => tex.name == "PieceSelected");
			GetComponent<Renderer>().sortingOrder = 102;
			
			if(m_PatternHolder != null)
			{
				m_PatternHolder.GetComponent<Renderer>().sortingOrder = 103;
			}
			
			GetComponentInChildren<TextMesh>().GetComponent<Renderer>().sortingOrder = 104;
		}
		
		var t_piece_color = Color.black;
		var t_label_color = Color.black;
		
		m_Text.text = m_PieceLevel.ToString();
		
		GetComponent<SpriteRenderer>().sprite = m_Sprite;
		
		// A child count of one means only the label child is present, so the fresh pattern is
		// parented, centred, scaled and layered just above the body. Otherwise the holder is
		// destroyed so patterns do not stack.
		if(m_PatternHolder != null && transform.childCount == 1)
		{
			m_PatternHolder.GetComponent<SpriteRenderer>().sprite = m_PatternSprite;
			m_PatternHolder.transform.parent = transform;
			m_PatternHolder.transform.localPosition = Vector2.zero;
			m_PatternHolder.GetComponent<Renderer>().sortingOrder = GetComponent<Renderer>().sortingOrder + 1;
			m_PatternHolder.transform.localScale = new Vector3(0.12f, 0.12f, 1);
		}
		else
		{
			Destroy(m_PatternHolder);
		}
		
		// Levels outside 1 to 14 match no case and keep black for both the body tint and the
		// label.
		switch(m_PieceLevel)
		{
			case 1:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel1;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel1; break;
			
			case 2:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel2;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel2; break;
			
			case 3:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel3;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel3; break;
			
			case 4:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel4;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel4; break;
			
			case 5:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel5;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel5; break;
			
			case 6:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel6;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel6; break;
			
			case 7:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel7;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel7; break;
			
			case 8:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel8;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel8; break;
			
			case 9:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel9;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel9; break;
			
			case 10:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel10;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel10; break;
			
			case 11:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel11;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel11; break;
			
			case 12:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel14;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel14; break;
			
			case 13:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel13;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel13; break;
			
			case 14:
				t_piece_color = m_SimpleColorPicker.m_ColorUnselectedLevel12;
				t_label_color = m_SimpleColorPicker.m_ColorSelectedLevel12; break;
		}
		
		GetComponent<SpriteRenderer>().color = t_piece_color;
		GetComponentInChildren<TextMesh>().color = t_label_color;
	}
}
