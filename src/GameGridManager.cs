/*
 * Builds and runs a grid of game pieces keyed by row and column digits: it creates pieces with
 * random levels, maps each key to a world position taken from fixed screen points, and animates
 * pieces into place. A player's selection is grown outward one neighbour ring per call into a set
 * to collapse, which then animates toward a chosen collapse point. Cells left empty are recorded
 * as free, pieces at higher row keys move into the key 10 below, and empty keys are refilled. Most
 * stepping methods are meant to be called repeatedly and report completion through public bool
 * flags or a state-machine state. Init must run first, because most methods use the state machine
 * it caches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Singleton that owns the piece dictionary and the selection and collapse collections, which
/// GamePiece objects and the state machine read and change through the public members.
/// </summary>
public class GameGridManager : g_SingletonMonoBehaviour<GameGridManager>
{
	/// <summary>
	/// Key is row digits followed by column digits; a value may be null for an empty cell, which
	/// TranslateRemainingPieces and RERegeneratePices rely on.
	/// </summary>
	Dictionary<int, GamePiece> m_Grid = new Dictionary<int, GamePiece>();
	/// <summary>
	/// World position for each grid key, filled by GeneratePiecePositions; TranslateRemainingPieces
	/// uses it as the target for moving pieces.
	/// </summary>
	Dictionary<int, Vector2> m_GridPositions = new Dictionary<int, Vector2>();

	public GameStateMachine m_GameStateMachine;
	public List<Vector2> m_WorldPiecePositions = new List<Vector2>();
	/// <summary>
	/// Keys visited by the selection flood; the value turns true once that piece's neighbours have
	/// been gathered.
	/// </summary>
	public Dictionary<int, bool> m_PiecesToCheckAround = new Dictionary<int, bool>();
	/// <summary>
	/// Frontier of keys still to expand in the next ConfirmSelection or SetSelectionAnimation call;
	/// keys already expanded are removed at the end of each call.
	/// </summary>
	public List<int> m_NewStartingPoints = new List<int>();
	/// <summary>
	/// Set filled when the selection flood finishes; CollapseSelection animates these pieces toward
	/// m_CollapsePointID.
	/// </summary>
	public Dictionary<int, GamePiece> m_PiecesToCollapse = new Dictionary<int, GamePiece>();
	private GameObject m_Cursor;

	///TUTORIAL PLAYTHROUGH
	private Dictionary<int, GamePiece> m_TutorialPieces = new Dictionary<int, GamePiece>();
	private Hashtable m_TutorialPositions = new Hashtable();
	private Hashtable m_TutorialPieceLevels = new Hashtable();
	private int m_TutorialCollapsePoint = -1;

	/// <summary>
	/// Returns the live table, so changes made by callers show up here.
	/// </summary>
	public Hashtable GetTutorialPositions()
	{
		return m_TutorialPositions;
	}

	/// <summary>
	/// The first value stored for a key wins; later calls with the same key are ignored rather than
	/// overwriting it.
	/// </summary>
	public void SetTutorialPositions(int key,Vector2 value)
	{
		if (!m_TutorialPositions.ContainsKey(key))
		{
			m_TutorialPositions.Add(key, value);
		}
	}

	public Dictionary<int, GamePiece> GetTutorialPieces()
	{
		return m_TutorialPieces;
	}
	
	/// <summary>
	/// The same first-wins rule applies as for positions; a repeated key never replaces the stored
	/// piece.
	/// </summary>
	public void SetTutorialPieces(int key,GamePiece value)
	{
		if (!m_TutorialPieces.ContainsKey(key))
		{
			m_TutorialPieces.Add(key, value);
		}
	}

	public Hashtable GetTutorialPieceLevels()
	{
		return m_TutorialPieceLevels;
	}

	/// <summary>
	/// A repeated key is ignored, so the first stored level stays.
	/// </summary>
	public void SetTutorialPieceLevels(int key, int value)
	{
		if (!m_TutorialPieceLevels.ContainsKey(key))
		{
			m_TutorialPieceLevels.Add(key, value);
		}
	}

	//Flags


	public bool m_TranslatePiecesFlag = false;
	public bool m_ResetGridFlag = false;
	public bool m_RegeneratedPiecesFlag = false;
	public bool m_GeneratePiecesFlag = false;
	public bool m_CleaderCollapsedPieces = false;

	public bool m_HomeFlag = false;

	/// <summary>
	/// Must run before any method that calls m_GameStateMachine, or those calls throw on null; the
	/// cursor is found by its object name among the reference manager's screen objects.
	/// </summary>
	public void Init()
	{
		m_GameStateMachine = g_SingletonMonoBehaviour<GameStateMachine>.g_Instance;
		m_Cursor = (GameObject)g_SingletonMonoBehaviour<ReferenceManager>.g_Instance.m_GameScreenObjects.Find(obj => obj.name == "Cursor");
	}

	//generates the pieces
	public IEnumerator  GeneratePices()
	{
		// Existing pieces are destroyed before the dictionary is cleared so that no orphaned
		// objects stay in the scene.
		foreach(GamePiece piece in m_Grid.Values)
		{
			Destroy(piece.gameObject);
		}
		m_Grid.Clear();

		GameObject new_game_piece = null;
		int new_piece_key = -1;

		Debug.Log("Awake");

		for (int i = 0; i < g_Constants.g_NoRows; i++)
		{
			for (int j = 0; j < g_Constants.g_NoColumns; j++)
			{
				new_game_piece = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/GamePiece"), Vector2.zero, Quaternion.identity);
				// The key is the text of i followed by j, so row 2, column 4 gives "24", which is
				// 24; row 0, column 3 gives "03", which is 3. If there are more than ten columns,
				// two cells can get the same key (1,11 and 11,1 both give 111), and Add would
				// throw.
				int.TryParse(i.ToString() + j.ToString(), out new_piece_key);
				// The level is picked uniformly from the spawning-chance list, so a level's odds
				// are its share of entries: with [1,1,2,3], level 1 comes up 2 times in 4.
				new_game_piece.GetComponent<GamePiece>().m_PieceLevel = m_GameStateMachine.GetSpawningChance()[Random.Range(0, m_GameStateMachine.GetSpawningChance().Count)];
				new_game_piece.GetComponent<GamePiece>().m_PieceKey = new_piece_key;
				m_Grid.Add(new_piece_key, new_game_piece.GetComponent<GamePiece>());
			}	
		}

		m_GeneratePiecesFlag = true;

		// The flag is set before yielding; when run as a coroutine, the closing log happens only
		// after the next resume.
		yield return 0;

		Debug.Log("Finish");
	}

	//generates the pice positions
	public void GeneratePiecePositions()
	{
		m_GridPositions.Clear();
		m_WorldPiecePositions.Clear();

		for (int i = 0; i < g_Constants.g_PiecePositions.Length; i++)
		{
			// ScreenToWorldPoint returns a Vector3; the z part is dropped when the result is
			// stored as a Vector2.
			m_WorldPiecePositions.Add(Camera.main.ScreenToWorldPoint(g_Constants.g_PiecePositions[i]));
		}

		int index = 0;
		// Pairs the n-th key in the dictionary's enumeration order with the n-th screen point, so
		// g_PiecePositions needs at least as many entries as m_Grid has keys.
		foreach (int id in m_Grid.Keys)
		{
			m_GridPositions.Add(id, Camera.main.ScreenToWorldPoint(g_Constants.g_PiecePositions[index]));
			index ++;
		}
	}

	//places the pieces in position
	public void PlacePieces()
	{
		// Uses the same n-th-key pairing as GeneratePiecePositions; ElementAt throws if there are
		// more world positions than grid keys.
		for (int i = 0; i < m_WorldPiecePositions.Count; i++)
		{
			if (m_Grid.ContainsKey(m_Grid.Keys.ElementAt(i)))
			{
				if (!m_Grid[m_Grid.Keys.ElementAt(i)].m_Home)
				{
					// A piece not yet home is placed 10 world units above its slot in y, so
					// MoveHome can animate it down into place.
					m_Grid[m_Grid.Keys.ElementAt(i)].gameObject.transform.position = m_WorldPiecePositions[i] + new Vector2(0, 10);
				}
				else
				{
					m_Grid[m_Grid.Keys.ElementAt(i)].gameObject.transform.position = m_WorldPiecePositions[i];
				}
			}
		}
	}

	public void MoveHome()
	{
		// Each call moves every piece a step of speed × smoothDeltaTime × 10 toward its slot, so
		// it has to be called each frame until m_HomeFlag is set.
		for (int i = 0; i < m_WorldPiecePositions.Count; i++)
		{
			if (m_Grid.ContainsKey(m_Grid.Keys.ElementAt(i)))
			{
				m_Grid[m_Grid.Keys.ElementAt(i)].gameObject.transform.position = Vector2.MoveTowards(m_Grid[m_Grid.Keys.ElementAt(i)].gameObject.transform.position, m_WorldPiecePositions[i], g_Constants.g_AnimationSpeed * Time.smoothDeltaTime * 10);
				m_Grid[m_Grid.Keys.ElementAt(i)].CheckPosition();
			}
		}

		// The flag is raised only when no piece still reports m_Home as false.
		if (m_Grid.Values.ToList().FindAll(obj =>obj.m_Home ==   false).Count == 0)
		{
			m_HomeFlag = true;
		}
	}


	//checks if the grid has enough of each type of piece
	public bool CheckPieces()
	{
		return CheckGrid(); 
	}

	//initialises the position of the pieces in relation to all other pices
	public void InitGamePieces()
	{
		foreach (KeyValuePair<int, GamePiece> entry in m_Grid)
		{
			entry.Value.InitGamePiece();
		}
	}

	//redistributes the pieces if the ration is not right
	public void RandomisePieces()
	{
		// Rerolls every piece's level once when the balance check fails; it does not recheck, so
		// the new layout can still be unbalanced and CheckPieces has to be called again.
		if (CheckGrid().Equals(false))
		{
			int key = -1;
			for (int i = 0; i < g_Constants.g_NoRows; i++)
			{
				for (int j = 0; j < g_Constants.g_NoColumns; j++)
				{
					int.TryParse(i.ToString() + j.ToString(), out key);
					if (m_Grid.ContainsKey(key))
					{
						m_Grid[key].m_PieceLevel = m_GameStateMachine.GetSpawningChance()[Random.Range(0, m_GameStateMachine.GetSpawningChance().Count)];
					}
				}
			}
		}
	}

	//trims the list of free spaces
	public List<int> TrimList(List<int> list)
	{
		// Keeps one copy of each value, in order of first appearance: [3,1,3,2,1] becomes [3,1,2].
		List<int> templist = list.GroupBy(x => x)
		.Where(g => g.Count() > 0)
		.Select(y => y.Key)
		.ToList();

		return templist;
	}

	public List<GamePiece> debug_crap = new List<GamePiece>();

	/// <summary>
	/// Keys of empty cells, collected by CollapseSelection and consumed by
	/// TranslateRemainingPieces; it grows across calls and is de-duplicated with TrimList.
	/// </summary>
	public List<int> m_FreeCells = new List<int>();

	//sets the collapse position
	public void SetCollapsePoint(int new_collapse_point_id)
	{
		m_CollapsePointID = new_collapse_point_id;
	}

	//resets the grid so new changes can be made
	public void ResetGrid()
	{
		// Every piece must be non-null here, or reading its flags throws; the shared collections
		// are cleared inside the loop, so an empty grid leaves them untouched.
		foreach (GamePiece piece in m_Grid.Values)
		{
			piece.m_FirstSelectedFlag = false;
			piece.m_SelectedFlag = false;
			piece.m_HorizontalAlignment = false;
			piece.m_VerticalAlignment = false;

			m_PiecesToCheckAround.Clear();
			m_NewStartingPoints.Clear();
			m_PiecesToCollapse.Clear();

			m_CollapsePointID = -1;

			piece.UpdatePieceColor();
		}

		m_ResetGridFlag = true;
	}

	//gets the pieces in the grid
	public Dictionary<int, GamePiece> GetGamePieces()
	{
		return m_Grid;
	}

	//gets the positions of the pieces in the grid
	public Dictionary<int, Vector2> GetGamePiecePositions()
	{
		return m_GridPositions;
	}

	//checks the grid to see if it has enough of each type of pieces
	private bool CheckGrid()
	{
		List<GamePiece> temp_list = new List<GamePiece>();
		foreach (KeyValuePair<int, GamePiece> entry in m_Grid)
		{
			temp_list.Add(entry.Value);
		}

		// The limit for each level is its number of entries in the spawning-chance list times 25:
		// with [1,2,3,4], each limit is 25, so the check fails only if one level fills 25 or more
		// cells.
		int cell_count = 25;

		int count_type_1 = temp_list.FindAll(obj => obj.m_PieceLevel.Equals(1)).Count; 
		int count_type_2 = temp_list.FindAll(obj => obj.m_PieceLevel.Equals(2)).Count; 
		int count_type_3 = temp_list.FindAll(obj => obj.m_PieceLevel.Equals(3)).Count; 
		int count_type_4 = temp_list.FindAll(obj => obj.m_PieceLevel.Equals(4)).Count; 
				
		if (count_type_1 >= m_GameStateMachine.GetSpawningChance().FindAll(x => x == 1).Count * cell_count)
		{
			return false;
		}

		if (count_type_2 >= m_GameStateMachine.GetSpawningChance().FindAll(x => x == 2).Count * cell_count)
		{
			return false;
		}

		if (count_type_3 >= m_GameStateMachine.GetSpawningChance().FindAll(x => x == 3).Count * cell_count)
		{
			return false;
		}
		
		if (count_type_4 >= m_GameStateMachine.GetSpawningChance().FindAll(x => x == 4).Count * cell_count)
		{
			return false;
		}
		return true;
	}

	//regenerates the pieces missing from the grid
	public void RERegeneratePices()
	{
		GameObject new_game_piece = null;
		Dictionary<int, GamePiece> new_piece = new Dictionary<int, GamePiece>();

		// New pieces are first gathered in a separate dictionary, because assigning into m_Grid
		// while enumerating it would throw InvalidOperationException.
		foreach (KeyValuePair<int, GamePiece> entry in m_Grid)
		{
			if (entry.Value == null)
			{
				new_game_piece = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/GamePiece"), Vector2.zero, Quaternion.identity);
				new_game_piece.GetComponent<GamePiece>().m_PieceKey = entry.Key;
				new_game_piece.GetComponent<GamePiece>().m_PieceLevel = m_GameStateMachine.GetSpawningChance()[Random.Range(0, m_GameStateMachine.GetSpawningChance().Count)];
				new_piece.Add(entry.Key, new_game_piece.GetComponent<GamePiece>());	
			}	
		}

		foreach(int key in new_piece.Keys)
		{
			m_Grid[key] = new_piece[key];
		}
		// Placement runs after the swap-in, so the new pieces (not yet home) start above their
		// slots, and their positions are set up afterwards.
		PlacePieces();
		InitGamePieces();
		Debug.Log("Finish");
		m_RegeneratedPiecesFlag = true;
	}

	//translates all the pieces to the left
	public void TranslateRemainingPieces()
	{
		int current_key = 0;

		// Meant to be called repeatedly; each call moves pieces one step, and entries change hands
		// only once a piece has fully arrived.
		for (int j = 0; j < m_FreeCells.Count; j++)
		{
			current_key = m_FreeCells[j];
			// Walks the keys current_key, +10, +20 up to 44, each of which must exist in m_Grid or
			// the lookup throws.
			for (int i = current_key; i <= 44; i += 10)
			{
				if (m_Grid[i] != null)
				{
					// The piece at key i moves toward the slot of key i - 10 and is relabelled
					// with that key at once, before it arrives.
					m_Grid[i].transform.position = Vector2.MoveTowards(m_Grid[i].transform.position ,m_GridPositions[i - 10],  g_Constants.g_AnimationSpeed * Time.smoothDeltaTime * 10);
					m_Grid[i].m_PieceKey = i - 10;

					// The dictionary entry moves only for the piece directly above the free key (i
					// = current_key + 10) and only once it has reached the slot; its old key then
					// becomes the new free cell.
					if (m_Grid[i].m_PieceKey == current_key && (Vector2)m_Grid[i].transform.position == m_GridPositions[current_key])
					{
						m_Grid[current_key] = m_Grid[i];
						m_Grid[i] = null;
						m_FreeCells.Add(i);
						m_FreeCells.Remove(current_key);	
					}
				}
			}
		}

		// Repeated keys added by CollapseSelection or by the loop above are removed before the
		// completion check.
		m_FreeCells = TrimList(m_FreeCells);
		List<bool> new_list = new List<bool>();
		for (int i = 0; i < m_FreeCells.Count; i++)
		{
			current_key = m_FreeCells[i];
			// For free key 12, this looks at 12, 22, 32 and 42.
			for (int j = current_key; j <= 44; j+=10)
			{
				if (m_Grid[j] == null)
				{
					new_list.Add(true);
				}
				else
				{
					new_list.Add(false);
				}
			}
		}

		// Done when every key checked in the free columns is empty, meaning no piece is left
		// waiting to move down.
		if(new_list.FindAll(obj => obj.Equals(false)).Count == 0)
		{
			m_TranslatePiecesFlag = true;
		}
	}

	//checks the pieces around starting from the selected piece
	public void ConfirmSelection()
	{
		List<int> new_list = new List<int>();
		// Every grid value must be non-null here; each call grows the selection by one ring of
		// neighbours.
		foreach (GamePiece piece in m_Grid.Values)
		{
			if (piece.m_FirstSelectedFlag.Equals(true) || piece.m_SelectedFlag.Equals(true))
			{
				if (m_PiecesToCheckAround.ContainsKey(piece.m_PieceKey).Equals(false))
				{
					m_PiecesToCheckAround.Add(piece.m_PieceKey, false);

					if (m_NewStartingPoints.Contains(piece.m_PieceKey).Equals(false))
					{
						m_NewStartingPoints.Add(piece.m_PieceKey);
					}
				}

				// UpdateNeibghouringPieces fills m_NeibghouringPieces and returns how many it
				// found; a selected piece with none ends the game immediately.
				if (piece.UpdateNeibghouringPieces(true) > 0)
				{
					m_PiecesToCheckAround[piece.m_PieceKey] = true;
					foreach (int neigh_piece_key in piece.m_NeibghouringPieces)
					{
						if (m_NewStartingPoints.Contains(neigh_piece_key).Equals(false))
						{
							m_NewStartingPoints.Add(neigh_piece_key);
						}
					}
				}
				else
				{
					m_GameStateMachine.SetState(g_Constants.GAME_STATE_GAME_OVER);
					return;
				}
			}
		}

		// The frontier holding more keys than have been visited means new keys were found last
		// pass, so the flood goes on; otherwise the visited, expanded keys become the collapse
		// set.
		if (m_NewStartingPoints.Count > m_PiecesToCheckAround.Count)
		{
			foreach (int point in m_NewStartingPoints)
			{
				if (m_PiecesToCheckAround.ContainsKey(point).Equals(false))
				{
					m_PiecesToCheckAround.Add(point, false);
					if (new_list.Contains(point).Equals(false))
					{
						new_list.Add(point);
					}
				}

				if (m_PiecesToCheckAround[point].Equals(false))
				{
					if (m_Grid[point].UpdateNeibghouringPieces(true) > 0)
					{
						m_PiecesToCheckAround[point] = true;
						foreach (int neigh_piece_key in m_Grid[point].m_NeibghouringPieces)
						{
							if (new_list.Contains(neigh_piece_key).Equals(false))
							{
								new_list.Add(neigh_piece_key);
							}
						}
					}
				}
			}
		}
		else
		{
			// Only keys whose neighbours were actually gathered (value true) go into the collapse
			// set.
			foreach (int is_checked in m_PiecesToCheckAround.Keys)
			{
				if (m_PiecesToCollapse.ContainsKey(is_checked).Equals(false))
				{
					if (m_PiecesToCheckAround[is_checked].Equals(true))
					{
						m_PiecesToCollapse.Add(is_checked, m_Grid[is_checked]);
					}
				}
			}

			m_PiecesToCheckAround.Clear();
			m_NewStartingPoints.Clear();
			m_GameStateMachine.SetState(g_Constants.GAME_STATE_WAIT_FOR_RES_OR_COL);

			foreach(GamePiece piece in m_PiecesToCollapse.Values)
			{
				piece.m_SelectedFlag = true;
				piece.UpdatePieceColor();
			}
		}
		
		// Newly found keys join the frontier only after the pass, so the frontier is not changed
		// while it is being iterated.
		foreach (int new_point in new_list)
		{
			if (m_NewStartingPoints.Contains(new_point).Equals(false))
			{
				m_NewStartingPoints.Add(new_point);
			}
		}

		new_list.Clear();

		// Keys already expanded leave the frontier so they are not queried again.
		foreach (KeyValuePair<int, bool> is_checked in m_PiecesToCheckAround)
		{
			if (is_checked.Value.Equals(true))
			{
				if (m_NewStartingPoints.Contains(is_checked.Key).Equals(true))
				{
					m_NewStartingPoints.Remove(is_checked.Key);
				}
			}
		}
	} 

	//collapse the selected pieces to a selected point
	//determines which pieces need to be collapsed
	//vertically or horizonatlly
	public int m_CollapsePointID = -1;
	/// <summary>
	/// These persist across calls: a condition met in one frame stays met until all three hold and
	/// they are reset together.
	/// </summary>
	private bool m_Horizontal = false, m_Vertical = false, m_Position = false;
	public void CollapseSelection()
	{	
		foreach (KeyValuePair<int, GamePiece> entry in m_PiecesToCollapse)
		{
			// Compares floats exactly with the collapse point's position; m_CollapsePointID must
			// name an existing key, so the default of -1 throws.
			if (entry.Value.gameObject.transform.position.x != m_Grid[m_CollapsePointID].gameObject.transform.position.x)
			{
				entry.Value.m_HorizontalAlignment = false;
			}
			else
			{
				entry.Value.m_HorizontalAlignment = true;
			}
		}

		foreach (KeyValuePair<int, GamePiece> entry in m_PiecesToCollapse)
		{
			if (entry.Value.gameObject.transform.position.y != m_Grid[m_CollapsePointID].gameObject.transform.position.y)
			{
				entry.Value.m_VerticalAlignment = false;
			}
			else
			{
				entry.Value.m_VerticalAlignment = true;
			}
		}

		// Only pieces not sitting exactly on the collapse point in both x and y keep animating.
		foreach (KeyValuePair<int, GamePiece> entry in m_PiecesToCollapse)
		{
			if (entry.Value.m_HorizontalAlignment.Equals(false) || entry.Value.m_VerticalAlignment.Equals(false))
			{
				entry.Value.AnimateCollapse();
			}
		}


		if (m_PiecesToCollapse.Values.FirstOrDefault(obj => obj.m_HorizontalAlignment.Equals(false)) != null)
		{
			if (m_PiecesToCollapse.Values.FirstOrDefault(obj => obj.m_HorizontalAlignment.Equals(false)).Equals(0))
			{
				m_Horizontal = true;	
			}
		}

		// Horizontal is done once no piece in the set is off the collapse point's x.
		if (m_PiecesToCollapse.Values.FirstOrDefault(obj => obj.m_HorizontalAlignment.Equals(false)) == null)
		{
			m_Horizontal = true;
		}

		if (m_PiecesToCollapse.Values.FirstOrDefault(obj => obj.m_VerticalAlignment.Equals(false)) != null )
		{
			if (m_PiecesToCollapse.Values.FirstOrDefault(obj => obj.m_VerticalAlignment.Equals(false)).Equals(0))
			{
				m_Vertical = true;
			}
		}

		// Vertical is done once no piece in the set is off the collapse point's y.
		if (m_PiecesToCollapse.Values.FirstOrDefault(obj => obj.m_VerticalAlignment.Equals(false)) == null )
		{
			m_Vertical = true;
		}
				
		// Position is done once no piece in the set differs from the collapse point's full
		// position.
		if (m_PiecesToCollapse.Values.FirstOrDefault(obj => !obj.gameObject.transform.position.Equals(m_Grid[m_CollapsePointID].gameObject.transform.position)) != null
			&& m_PiecesToCollapse.Values.FirstOrDefault(obj => !obj.gameObject.transform.position.Equals(m_Grid[m_CollapsePointID].gameObject.transform.position)).Equals(0))
		{
			m_Position = true;
		}
		else if (m_PiecesToCollapse.Values.FirstOrDefault(obj => !obj.gameObject.transform.position.Equals(m_Grid[m_CollapsePointID].gameObject.transform.position)) == null
			)
		{
			m_Position = true;
		}

		// When all three hold, the state moves on and the flags are cleared for the next collapse.
		if (m_Horizontal.Equals(true) && m_Vertical.Equals(true) && m_Position.Equals(true))
		{
			m_GameStateMachine.SetState(g_Constants.GAME_STATE_CLEAR_COLLAPSED_SET);
			m_Horizontal = false;
			m_Vertical = false;
			m_Position = false;

			// Sound plays only when the stored preference equals g_Constants.ON.
			if (PlayerPrefs.GetInt("g_SoundKey") == g_Constants.ON)
			{
				g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_SoundPlayerCollapse.Play();
			}
			return;
		}

		///finds the free spaces
		foreach (KeyValuePair<int, GamePiece> entry in m_Grid) 
		{
			// Unity's null check is also true for destroyed pieces, so cells whose piece was
			// destroyed count as free.
			if (entry.Value == null)
			{
				m_FreeCells.Add(entry.Key);
			}

			// The same condition is tested again, so each empty key is added twice; TrimList later
			// drops the repeats.
			if (m_Grid[entry.Key] == null)
			{
				m_FreeCells.Add(entry.Key);
			}
		}
	}

	/// <summary>
	/// Runs the same one-ring flood, collapse hand-off and game-over rule as ConfirmSelection, on
	/// the same shared collections.
	/// </summary>
	public void SetSelectionAnimation()
	{
		List<int> new_list = new List<int>();
		foreach (GamePiece piece in m_Grid.Values)
		{
			if (piece.m_FirstSelectedFlag.Equals(true) || piece.m_SelectedFlag.Equals(true))
			{
				if (m_PiecesToCheckAround.ContainsKey(piece.m_PieceKey).Equals(false))
				{
					m_PiecesToCheckAround.Add(piece.m_PieceKey, false);

					if (m_NewStartingPoints.Contains(piece.m_PieceKey).Equals(false))
					{
						m_NewStartingPoints.Add(piece.m_PieceKey);
					}
				}

				if (piece.UpdateNeibghouringPieces(true) > 0)
				{
					m_PiecesToCheckAround[piece.m_PieceKey] = true;
					foreach (int neigh_piece_key in piece.m_NeibghouringPieces)
					{
						if (m_NewStartingPoints.Contains(neigh_piece_key).Equals(false))
						{
							m_NewStartingPoints.Add(neigh_piece_key);
						}
					}
				}
				else
				{
					m_GameStateMachine.SetState(g_Constants.GAME_STATE_GAME_OVER);
					return;
				}
			}
		}

		if (m_NewStartingPoints.Count > m_PiecesToCheckAround.Count)
		{
			foreach (int point in m_NewStartingPoints)
			{
				if (m_PiecesToCheckAround.ContainsKey(point).Equals(false))
				{
					m_PiecesToCheckAround.Add(point, false);
					if (new_list.Contains(point).Equals(false))
					{
						new_list.Add(point);
					}
				}

				if (m_PiecesToCheckAround[point].Equals(false))
				{
					if (m_Grid[point].UpdateNeibghouringPieces(true) > 0)
					{
						m_PiecesToCheckAround[point] = true;
						foreach (int neigh_piece_key in m_Grid[point].m_NeibghouringPieces)
						{
							if (new_list.Contains(neigh_piece_key).Equals(false))
							{
								new_list.Add(neigh_piece_key);
							}
						}
					}
				}
			}
		}
		else
		{
			foreach (int is_checked in m_PiecesToCheckAround.Keys)
			{
				if (m_PiecesToCollapse.ContainsKey(is_checked).Equals(false))
				{
					if (m_PiecesToCheckAround[is_checked].Equals(true))
					{
						m_PiecesToCollapse.Add(is_checked, m_Grid[is_checked]);
					}
				}
			}

			m_PiecesToCheckAround.Clear();
			m_NewStartingPoints.Clear();
			m_GameStateMachine.SetState(g_Constants.GAME_STATE_WAIT_FOR_RES_OR_COL);

			foreach(GamePiece piece in m_PiecesToCollapse.Values)
			{
				piece.m_SelectedFlag = true;
				piece.UpdatePieceColor();
			}
		}
		
		foreach (int new_point in new_list)
		{
			if (m_NewStartingPoints.Contains(new_point).Equals(false))
			{
				m_NewStartingPoints.Add(new_point);
			}
		}

		new_list.Clear();

		foreach (KeyValuePair<int, bool> is_checked in m_PiecesToCheckAround)
		{
			if (is_checked.Value.Equals(true))
			{
				if (m_NewStartingPoints.Contains(is_checked.Key).Equals(true))
				{
					m_NewStartingPoints.Remove(is_checked.Key);
				}
			}
		}
	} 
	public Dictionary<Object,Object> Test = new Dictionary<Object, Object>();

	/// <summary>
	/// Protected, so code outside the class and its subclasses cannot call new on it.
	/// </summary>
	protected GameGridManager()
	{
	}
	
	void Start()
	{
	}

	void Update()
	{
	}
}
