/*
 * Turns a mouse click or the first touch into piece selection on the game grid, depending on the
 * GameStateMachine state. Start and Update are empty, so input is read only when UpdateInput is
 * called, and Init must have cached the grid manager before that. While waiting for a selection, a
 * hit on a piece can make it the first selected piece and move to GAME_STATE_PIECE_SELECTED. While
 * waiting to collapse or reset, a hit either picks the collapse point or resets the selection.
 * Escape sets the state machine's back flag, and while that flag is set, Escape ends the frame's
 * handling early.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class InputProcessing : MonoBehaviour
{ 
    /// <summary>
    /// Cached by Init. It stays null until then, and UpdateInput dereferences it.
    /// </summary>
    GameGridManager m_GameGridManager = null;
	List<Button> m_ReferencedButtons = new List<Button>();

    protected InputProcessing()
    { }

    public void Init()
    { 
        // Must run before the first UpdateInput.
        m_GameGridManager = g_SingletonMonoBehaviour<GameGridManager>.g_Instance;

    }


    void Start()
    {


    }

    void Update()
    { 

    }

    public void UpdateInput()
    {
		
		// The first Escape sets the flag and piece handling goes on this frame. While the flag is
		// still set, a further Escape skips the switch entirely.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if( g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetBackFlag () == true )
				return;
			g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetBackFlag (true);
		}
	
	
	
		// States without a case here ignore clicks and touches.
		switch(g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetState () )
		{
			case g_Constants.GAME_STATE_WAIT_FOR_SEL:
			{
				// Mouse and touch are checked one after the other in the same frame. Each path
				// stops at the first hit piece that passes the flag check.
				if(Input.GetMouseButtonDown(0))
				{
				
					print("click " + Camera.main.ScreenToWorldPoint(Input.mousePosition));
				
					foreach(KeyValuePair<int, GamePiece> el in m_GameGridManager.GetGamePieces())
					{
				
						Bounds bounds = m_GameGridManager.GetGamePieces() [el.Key].gameObject.GetComponent<BoxCollider2D>().bounds;
				
						if(bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true))
						{
							print("clicked a piece "+ el.Key);
					   
							// A hit piece is skipped only when it is both selected and the
							// first-selected one, so clicking the current first piece again does
							// nothing.
							if(m_GameGridManager.GetGamePieces() [el.Key].m_SelectedFlag.Equals(false) || !m_GameGridManager.GetGamePieces()[el.Key].m_FirstSelectedFlag ) 
							{
							   
							    // The piece is selected only when this call returns more than 0. A
							    // result of 0 leaves the state unchanged but still ends the
							    // frame's handling at the return below.
							    if(m_GameGridManager.GetGamePieces() [el.Key].UpdateNeibghouringPieces(true) > 0)
							    {
								    m_GameGridManager.GetGamePieces() [el.Key].m_SelectedFlag = true;
								    m_GameGridManager.GetGamePieces()[el.Key].m_FirstSelectedFlag = true; 
								    m_GameGridManager.GetGamePieces()[el.Key].UpdatePieceColor();
								    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_PIECE_SELECTED);
								
								    // The select sound plays only when the stored g_SoundKey
								    // setting equals g_Constants.ON.
								    if(PlayerPrefs.GetInt("g_SoundKey") == g_Constants.ON)
								    {
									    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_SoundPlayerSelect.Play ();
								    }
							    }
								return;
							}
						}
				   
					}
				}
				
				
				
				 // Touch handling repeats the mouse logic for the first touch, and only in the
				 // frame in which that touch begins.
				 if(Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began)
				{
					 foreach(KeyValuePair<int, GamePiece> el in m_GameGridManager.GetGamePieces())
					{
				
						Bounds bounds = m_GameGridManager.GetGamePieces() [el.Key].gameObject.GetComponent<BoxCollider2D>().bounds;
				
						// Flattened to x,y like the mouse point, since the collider's bounds
						// are flat at z 0.
						if(bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true))
						{
							if(m_GameGridManager.GetGamePieces() [el.Key].m_SelectedFlag.Equals(false) || !m_GameGridManager.GetGamePieces()[el.Key].m_FirstSelectedFlag ) 
							{
							   
							    if(m_GameGridManager.GetGamePieces() [el.Key].UpdateNeibghouringPieces(true) > 0)
							    {
								    m_GameGridManager.GetGamePieces() [el.Key].m_SelectedFlag = true;
								    m_GameGridManager.GetGamePieces()[el.Key].m_FirstSelectedFlag = true; 
								    m_GameGridManager.GetGamePieces()[el.Key].UpdatePieceColor();
								    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_PIECE_SELECTED);
									
								    if(PlayerPrefs.GetInt("g_SoundKey") == g_Constants.ON)
								    {
									    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_SoundPlayerSelect.Play ();
								    }
							    }
								return;
							}
						}
				   
					}
				}  
				
				// A click or touch that misses every piece leaves the state unchanged.
				break;
			
			}
			
			// Collapsing: a tap on a selected piece in m_PiecesToCollapse becomes the collapse
			// point; a tap on any other piece cancels via GAME_STATE_RESET_SELECTION.
			case g_Constants.GAME_STATE_WAIT_FOR_RES_OR_COL:
			{
			 
				// The first hit piece decides the outcome, since both branches below return.
				if(Input.GetMouseButtonDown(0))
				{
				
					print("click " + Camera.main.ScreenToWorldPoint(Input.mousePosition));
				
					foreach(KeyValuePair<int, GamePiece> el in m_GameGridManager.GetGamePieces())
					{
				
						Bounds bounds = m_GameGridManager.GetGamePieces() [el.Key].gameObject.GetComponent<BoxCollider2D>().bounds;
				
						if(bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true))
						{
							print("clicked a piece "+ el.Key);
					   
							if(m_GameGridManager.GetGamePieces()[el.Key].m_SelectedFlag.Equals(true))
							{
							    if(m_GameGridManager.m_PiecesToCollapse.ContainsKey(el.Key).Equals(true) )
							    {
									m_GameGridManager.SetCollapsePoint(el.Key);
								   
								    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_COLLAPSE_SELECTION);
								    return;
							   }
								   
							}
						   
							   
							g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_RESET_SELECTION);
						   
							return;
						}
				   
					}
				}
				
				
				// Same decision for the first touch, in the frame in which it begins.
				if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
				{
								
					foreach(KeyValuePair<int, GamePiece> el in m_GameGridManager.GetGamePieces())
					{
				
						Bounds bounds = m_GameGridManager.GetGamePieces() [el.Key].gameObject.GetComponent<BoxCollider2D>().bounds;
				
						if(bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true))
						{

							if(m_GameGridManager.GetGamePieces()[el.Key].m_SelectedFlag.Equals(true))
							{
							    if(m_GameGridManager.m_PiecesToCollapse.ContainsKey(el.Key).Equals(true) )
							    {
									m_GameGridManager.SetCollapsePoint(el.Key);
								   
								    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_COLLAPSE_SELECTION);
									return;
							   }
								   
						   }
						   
							   
							g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_RESET_SELECTION);
							return;
						}
				   
					}
				} 
				
				// A click or tap on empty space neither collapses nor resets; the state stays
				// GAME_STATE_WAIT_FOR_RES_OR_COL.
				break;
			}
		}

    }
}
