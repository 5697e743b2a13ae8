/*
 * Drives the whole game as one finite state machine: each frame Update keeps the music player in
 * step with the stored music preference, runs UpdateStateMachine for the current m_State and then
 * lets the input processor run. EnterState and ExitState hold the one-off work for each state id,
 * mostly showing and hiding menu, game and tutorial objects. UpdateStateMachine polls flags on the
 * grid manager to move a round through generation, moving home, play, collapse, alignment and
 * repopulation. InitStateMachine must run first, because it caches the managers, audio sources and
 * timer images the states use. Several states share m_Timer, m_GameplayFlag, m_MaxLevel and
 * m_SpawningChance, so a round's clock, spawn table and level cap carry across state changes until
 * game over or a timer expiry resets them.
 */
using UnityEngine; 
using UnityEngine.UI; 
using System;
using System.Collections.Generic;
using System.Xml;


/// <summary>
/// The state ids below are the values of the inherited m_State, changed through the inherited
/// SetState; this class supplies the per-state work in its three overrides.
/// </summary>
public class GameStateMachine : BasicStateMachine
{
// class fields
	private int m_GameMode = g_Constants.MODE_NORMAL;		
	/// <summary>
	/// UI text that holds the running score; GetScore and the collapse step parse it back to an
	/// int, so this text is the only place this class keeps the score.
	/// </summary>
	private Text m_Score;
	/// <summary>
	/// Text that shows the arcade countdown as mm:ss; if it is still null when a round or the
	/// tutorial starts, it is looked up as the Text under TimerImage.
	/// </summary>
	private Text m_TimerDisplay;
	/// <summary>
	/// Scratch string rebuilt on each arcade frame before it is written to m_TimerDisplay.
	/// </summary>
	private string m_TimerDisplayText = string.Empty;
	/// <summary>
	/// Radial image for the arcade countdown; its fill and colour follow m_Timer in
	/// UpdateArcadeTimerAnimation.
	/// </summary>
	private Image m_ArcadeTimer;
	/// <summary>
	/// Scratch value used only to split m_Timer into minutes and seconds for the readout.
	/// </summary>
	private TimeSpan m_TimeSpan;
	/// <summary>
	/// Radial image for the flash countdown, driven like m_ArcadeTimer but with no text readout.
	/// </summary>
	private Image m_FlashTimer;
	/// <summary>
	/// True once a round's timer has been started; while it is false, entering STATE_RANDOMISE,
	/// STATE_GAMEPLAY or STATE_GAMEPLAY_MENU refills m_Timer for the current mode. Timer expiry
	/// clears it, and in flash mode so does each repopulation, which restarts the flash countdown
	/// after every collapse.
	/// </summary>
	private bool m_GameplayFlag = false;
	/// <summary>
	/// Blink phase for the tutorial highlights: true fades the pieces toward red, false fades them
	/// back to their unselected colour.
	/// </summary>
	private bool m_Color = false;
	/// <summary>
	/// Back request read by the menu, gameplay and quit states; each one clears it before changing
	/// state, so one request moves back exactly one step.
	/// </summary>
	private bool m_BackFlag = false;
	/// <summary>
	/// The public audio fields are reassigned in InitStateMachine from objects found by name, so
	/// values set before that call are replaced.
	/// </summary>
	public AudioSource m_SoundPlayerSelect;
	public AudioClip m_SelectSound;
	public AudioSource m_SoundPlayerCollapse;
	public AudioClip m_CollapseSound;
	public AudioClip m_Music;
	public AudioSource m_MusicPlayer;
	/// <summary>
	/// Shared clock: the remaining arcade or flash seconds during play, the tutorial blink clock,
	/// and 3 on entering the splash screen. The states that use it set it on entry before reading
	/// it.
	/// </summary>
	private float m_Timer = 0.0f;
	// The running piece generation, kept so that STATE_RANDOMISE can stop it.
	private System.Collections.IEnumerator m_GeneratePieces;
	/// <summary>
	/// Piece levels read from the spawning XML for the current m_MaxLevel; LoadSpawningChance only
	/// appends, so the list is emptied through ClearSpawningchance when a round ends.
	/// </summary>
	private List<int> m_SpawningChance = new List<int>();
	/// <summary>
	/// Highest piece level reached so far; it decides which XML entries fill m_SpawningChance and
	/// grows by one when a collapse makes a piece above it.
	/// </summary>
	private int m_MaxLevel = g_Constants.g_MaximumStartingPieceLevel;
	
	/// <summary>
	/// These manager references may be set in the inspector, but InitStateMachine overwrites them
	/// with the singleton instances.
	/// </summary>
	public GameGridManager m_GameGridManager;
	public ReferenceManager m_ReferenceManager;
	public AdManager m_AdManager;
	public GooglePlayBehaviour m_GooglePlay;
	public Soomla.Store.Example.ExampleWindow m_Store;

// state ids
	private const int STATE_SPLASH_SCREEN = 0;
	/// <summary>
	/// Ids are plain ints compared against m_State in UpdateStateMachine, EnterState and ExitState;
	/// each must stay distinct, and a state missing from one of those switches simply does nothing
	/// there.
	/// </summary>
	private const int STATE_TITLE_SCREEN = 1;
	private const int STATE_GAME_MODES = 2;
	private const int STATE_OPTIONS = 3;
	private const int STATE_TUT_BKG = 4;
	private const int STATE_TUT_SELECT = 5;
	private const int STATE_TUT_MOVE = 6;
	private const int STATE_TUT_DROP = 7;
	private const int STATE_TUT_SELECT2 = 8;
	private const int STATE_TUT_MOVE2 = 9;
	private const int STATE_TUT_END = 10;
	private const int STATE_TUT_FINISH = 11;
	private const int STATE_MAIN_MENU = 12;
	private const int STATE_SELECT_INIT = 13;
	private const int STATE_SELECT_VALID = 14;
	private const int STATE_RESET_GRID = 15;
	private const int STATE_GAMEPLAY_TIMER = 16;
	private const int STATE_GAMEPLAY = 17;
	private const int STATE_ALIGN = 18;
	private const int STATE_POPULATE = 19;
	private const int STATE_RANDOMISE = 20;
	private const int STATE_COLLAPSE = 21;
	private const int STATE_GAMEPLAY_MENU = 22;
	private const int STATE_GAMEOVER = 24;
	private const int STATE_QUIT = 25;
	private const int STATE_INIT_MOVEHOME = 26;

//Constructors
	protected GameStateMachine()
	{
	}
	
	
//class methods
        public override void Awake()
        {
        } //override Awake

	/// <summary>
	/// Empty; all setup happens in InitStateMachine.
	/// </summary>
	public override void Start()
        {
	//where this class can be subscribed to
	//other classes events, if any...
        }//override Start

        /// <summary>
        /// Runs once per frame: first syncs the music player with the stored preference, then steps
        /// the current state, then processes input.
        /// </summary>
        public override void Update()
        {
		///Enable sound after init awake
		if(PlayerPrefs.GetInt ("g_MusicKey") == g_Constants.ON //music should be ON
			&& m_MusicPlayer != null
			&& !m_MusicPlayer.isPlaying)
		{
			m_MusicPlayer.Play();
		}
		
		if(PlayerPrefs.GetInt ("g_MusicKey") == g_Constants.OFF //music should be OFF
			&& m_MusicPlayer != null
			&& m_MusicPlayer.isPlaying)
		{
			m_MusicPlayer.Stop();
		}

		//call UpdateStateMachine insted of the normal Update() call
		UpdateStateMachine();
		// Input is processed after the state step, so whatever it changes in this class is seen by
		// UpdateStateMachine on the following frame.
		g_SingletonMonoBehaviour<InputProcessing>.g_Instance.UpdateInput();


        }//override Update
	
	public override void FixedUpdate()
        {
        }//override FixedUpdate
	
	public override void LateUpdate()
        {
        }//override LateUpdate

	
	/// <summary>
	/// Puts the level cap back to the starting maximum; game over calls this together with
	/// ClearSpawningchance so the next round loads the starting spawn table.
	/// </summary>
	public void ResetMaxLevel()
	{
		m_MaxLevel = g_Constants.g_MaximumStartingPieceLevel;
	}
	
	
	/// <summary>
	/// Empties the spawn table; a reload needs this first because LoadSpawningChance only adds
	/// entries.
	/// </summary>
	public void ClearSpawningchance()
	{
		m_SpawningChance.Clear();
	}
	
	
	/// <summary>
	/// Fills m_SpawningChance from the spawning XML for the current m_MaxLevel. The document needs
	/// a root named spawningChance whose children carry a numeric value attribute, each child
	/// holding one integer per element, and every integer taken is appended. At m_MaxLevel 4 every
	/// child whose value is 4 or less is taken; at 5 to 14 only the child whose value equals
	/// m_MaxLevel is taken; any other cap adds nothing.
	/// </summary>
	public void LoadSpawningChance()
	{
		XmlDocument document = new XmlDocument();
		string filePath = "file://" + Application.dataPath + "/SpawningChance/SpawningChance.xml";		
		
		Debug.Log("---> LOADING XML ---> the while loop");
		Debug.Log("---> LOADING XML ---> AFTER the while loop");
        //Load xml file
		
		TextAsset xmlFile = m_ReferenceManager.m_SpawningChance;
		// load the XML
		document.LoadXml(xmlFile.text);
		
        // SelectSingleNode returns null when the root is missing and the loop below then throws; a
        // child without a value attribute also throws, since GetNamedItem returns null for it.
        XmlNode spawningChanceRoot = document.SelectSingleNode("spawningChance");
		// Unparsable attribute or item text leaves TryParse output at 0. A bad "value" then
		// matches level 4's "target <= 4" test, and a bad item adds a 0 to the list.
		int target = -1;
		int level = -1;
		// Example: at m_MaxLevel 4 with children valued 3, 4 and 5, the items of 3 and 4 are both
		// appended in document order and 5 is skipped; at m_MaxLevel 6 only the child valued 6
		// contributes.
		foreach (XmlNode spawningChanceRootValues in spawningChanceRoot.ChildNodes)
		{
			//Find right target
			switch(m_MaxLevel)
			{
				case 4:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target <= m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				// Cases 5 to 14 are identical apart from the case value: each appends only the
				// items of the child whose value equals m_MaxLevel.
				case 5:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{	
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 6:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 7:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{	
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 8:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 9:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 10:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 11:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 12:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 13:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
				case 14:
					//Find out is the current node our target
					int.TryParse(spawningChanceRootValues.Attributes.GetNamedItem("value").Value, out target);
					
					if( target == m_MaxLevel )
					{
						//Get values that belong to this target
						foreach (XmlNode item in spawningChanceRootValues.ChildNodes)
						{
							int.TryParse(item.InnerText, out level);
							m_SpawningChance.Add(level);
						}
					}
					break;
			}
		}

	}
	
	
	/// <summary>
	/// Reads the score back from the score text; text that does not parse as an int gives 0.
	/// </summary>
	public int GetScore()
	{
		int score = 0;
		int.TryParse(m_Score.text, out score);
		return score;
	}
	
	
	/// <summary>
	/// Read by other classes; while false, the next round or gameplay entry refills the timer.
	/// </summary>
	public bool GetGameplayFlag()
	{
		return m_GameplayFlag;		
	}
		
	
	/// <summary>
	/// The equality check makes a repeated set a no-op; SetGameMode and SetBackFlag follow the same
	/// pattern.
	/// </summary>
	public void SetGameplayFlag(bool value)
	{
		if (m_GameplayFlag == value) return;
		m_GameplayFlag = value;
	}
	
	
	public int GetMaxLevel()
	{
		return m_MaxLevel;		
	}
	
	
	/// <summary>
	/// Sets the cap without reloading; the spawn table changes only on the next LoadSpawningChance
	/// call.
	/// </summary>
	public void SetMaxLevel(int new_level)
	{
		 m_MaxLevel = new_level;
	}
	
	
	public int GetGameMode()
	{
		return m_GameMode;			
	}
	
	
	/// <summary>
	/// The mode is read when a round starts and on every gameplay frame, so changing it mid-round
	/// changes which countdown runs.
	/// </summary>
	public void SetGameMode(int game_mode)
	{
		if (m_GameMode == game_mode) return;
		m_GameMode = game_mode;
	}
	
	
	/// <summary>
	/// Returns the list held by this class, so a caller that changes it changes this class's spawn
	/// table.
	/// </summary>
	public List<int> GetSpawningChance()
	{
		return m_SpawningChance;
	}
	
	
	/// <summary>
	/// Counts given_timer down by the frame time and, once it reaches zero or below, returns
	/// reset_value instead. With reset 0 a countdown stops at 0: 0.01 minus a 0.016 frame gives
	/// -0.006, returned as 0. With reset 1.2 it loops, which the tutorial uses as a blink clock.
	/// </summary>
	private float UpdateTimers(float given_timer, float reset_value)
	{
		given_timer -= Time.deltaTime;

		if( given_timer <= 0.0f )
		{
			given_timer = reset_value;
		}			

		return given_timer;
	}
	
	
	/// <summary>
	/// Ends the round when no piece has a neighbour it can join. A result above 0 from a piece's
	/// UpdateNeibghouringPieces(false) counts as a possible move, and game over is set only when
	/// every result is false.
	/// </summary>
	public void CheckGameOver()
	{
		//Here I check if there are possible unions of pieces, if not -> Game Over!
		
		List<bool> results = new List<bool>();
		
		foreach (GamePiece item in m_GameGridManager.GetGamePieces().Values) 
		{
			if( item.UpdateNeibghouringPieces(false) > 0 )
			{
				results.Add(true);	
			}	
			else
			{
				results.Add(false);	
			}
		}
		
		// An empty grid also ends the round: zero false results out of zero pieces satisfies the
		// equality.
		if( results.FindAll(bul => bul.Equals(false)).Count == results.Count )
		{
			SetState(STATE_GAMEOVER);
		}
		else 
		{
			return;	
		}
	}
	
	
	/// <summary>
	/// Shows the sound on or off button to match the stored preference, writing ON when none is
	/// stored yet. A stored value that is neither ON nor OFF leaves both buttons as they are.
	/// </summary>
	private void InitSoundSettings()
	{
		GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
		if(!PlayerPrefs.HasKey("g_SoundKey"))
		{
			PlayerPrefs.SetInt("g_SoundKey", g_Constants.ON);
			options.transform.FindChild("SoundOn").gameObject.SetActive(true);
			options.transform.FindChild("SoundOff").gameObject.SetActive(false);
		}
		else 
		{
			switch(PlayerPrefs.GetInt("g_SoundKey"))
			{
				case g_Constants.ON:
				{
					PlayerPrefs.SetInt("g_SoundKey", g_Constants.ON);
					options.transform.FindChild("SoundOn").gameObject.SetActive(true);
					options.transform.FindChild("SoundOff").gameObject.SetActive(false);
					break;
				}
				case g_Constants.OFF:
				{
					PlayerPrefs.SetInt("g_SoundKey", g_Constants.OFF);
					options.transform.FindChild("SoundOff").gameObject.SetActive(true);
					options.transform.FindChild("SoundOn").gameObject.SetActive(false);
					break;
				}
			}	
		}	
	}
	
	
	/// <summary>
	/// Flips the stored sound preference between ON and OFF and swaps the visible button to match;
	/// with no stored preference it only writes ON.
	/// </summary>
	public void ToggleSoundSettings()
	{
		GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
		if(!PlayerPrefs.HasKey("g_SoundKey"))
		{
			PlayerPrefs.SetInt("g_SoundKey", g_Constants.ON);
			options.transform.FindChild("SoundOn").gameObject.SetActive(true);
			options.transform.FindChild("SoundOff").gameObject.SetActive(false);
		}
		else 
		{
			switch(PlayerPrefs.GetInt("g_SoundKey"))
			{
				case g_Constants.ON:
				{
					PlayerPrefs.SetInt("g_SoundKey", g_Constants.OFF);
					options.transform.FindChild("SoundOn").gameObject.SetActive(false);
					options.transform.FindChild("SoundOff").gameObject.SetActive(true);
					break;
				}
				case g_Constants.OFF:
				{
					PlayerPrefs.SetInt("g_SoundKey", g_Constants.ON);
					options.transform.FindChild("SoundOff").gameObject.SetActive(false);
					options.transform.FindChild("SoundOn").gameObject.SetActive(true);
					break;
				}
			}	
		}	
	}
	
	
	/// <summary>
	/// Same pattern as InitSoundSettings for the music preference and the MusicOn and MusicOff
	/// buttons; Update then starts or stops the music from this value.
	/// </summary>
	private void InitMusicSettings()
	{
		GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
		if(!PlayerPrefs.HasKey("g_MusicKey"))
		{
			PlayerPrefs.SetInt("g_MusicKey", g_Constants.ON);
			options.transform.FindChild("MusicOn").gameObject.SetActive(true);
			options.transform.FindChild("MusicOff").gameObject.SetActive(false);
		}
		else 
		{
			switch(PlayerPrefs.GetInt("g_MusicKey"))
			{
				case g_Constants.ON:
				{
					PlayerPrefs.SetInt("g_MusicKey", g_Constants.ON);
					options.transform.FindChild("MusicOn").gameObject.SetActive(true);
					options.transform.FindChild("MusicOff").gameObject.SetActive(false);
					break;
				}
				case g_Constants.OFF:
				{
					PlayerPrefs.SetInt("g_MusicKey", g_Constants.OFF);
					options.transform.FindChild("MusicOff").gameObject.SetActive(true);
					options.transform.FindChild("MusicOn").gameObject.SetActive(false);
					break;
				}
			}	
		}	
	}
	
	
	/// <summary>
	/// Flips the music preference and the visible button; playback follows on the next Update.
	/// </summary>
	public void ToggleMusicSettings()
	{
		GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
		if(!PlayerPrefs.HasKey("g_MusicKey"))
		{
			PlayerPrefs.SetInt("g_MusicKey", g_Constants.ON);
			options.transform.FindChild("MusicOn").gameObject.SetActive(true);
			options.transform.FindChild("MusicOff").gameObject.SetActive(false);
		}
		else 
		{
			switch(PlayerPrefs.GetInt("g_MusicKey"))
			{
				case g_Constants.ON:
				{
					PlayerPrefs.SetInt("g_MusicKey", g_Constants.OFF);
					options.transform.FindChild("MusicOn").gameObject.SetActive(false);
					options.transform.FindChild("MusicOff").gameObject.SetActive(true);
					break;
				}
				case g_Constants.OFF:
				{
					PlayerPrefs.SetInt("g_MusicKey", g_Constants.ON);
					options.transform.FindChild("MusicOff").gameObject.SetActive(false);
					options.transform.FindChild("MusicOn").gameObject.SetActive(true);
					break;
				}
			}	
		}	
	}
	
	
	/// <summary>
	/// Requests the banner and the interstitial unless the no-ads preference is exactly 1. The
	/// options, in-game menu and game-over states instead test only whether the g_NoAds key exists.
	/// </summary>
	private void InitAds()
	{
		if(PlayerPrefs.GetInt("g_NoAds") == 1)
		{
			Debug.Log(PlayerPrefs.HasKey("g_NoAds") + "  SO NO MORE FUCKING ADS!!!!!!!!!!!!!!!!!!!_________________!!!!!!!!!!!!!!!!!!!!!____________________!!!!!!!!!!!!!!!!!!!!!!!!");
			return;	
		}
		//the method bellow loads and initiates the currently active ad
		m_AdManager.RequestBanner();
		m_AdManager.RequestInterstitial();
	}
	
	
	private void InitGooglePlay()
	{
		//If the user is loged on g_Play, it displays achievements and leaderboards buttons, otherwise it hides them 
		m_GooglePlay.Init(); 
		m_GooglePlay.AuthentificateUser();
	}
	
	
	private void InitStore()
	{
	}
	
	
	private void InitSharing()
	{
	}
	
	
	/// <summary>
	/// Maps remaining arcade time to the radial fill and a colour ramp, then writes the time as
	/// mm:ss. Fill is m_Timer over g_ArcadeTimer, clamped to 0..1 by Mathf.Lerp. From fill 0.5 up
	/// the colour runs yellow to green, so 0.75 gives t 0.5, halfway; below 0.5 it runs red to
	/// yellow at four times the fill, so 0.1 gives t 0.4 and anything from 0.25 up is fully yellow.
	/// </summary>
	private void UpdateArcadeTimerAnimation()
	{
		//Timer represented by a green turning red circled image
		m_ArcadeTimer.fillAmount = Mathf.Lerp(0, 1, m_Timer/g_Constants.g_ArcadeTimer);	
		if( m_ArcadeTimer.fillAmount >= 0.5f )
		{
			m_ArcadeTimer.color = Color.Lerp(Color.yellow, Color.green, (m_ArcadeTimer.fillAmount - 0.5f) * 2.0f);
		}
		else 
		{
			m_ArcadeTimer.color = Color.Lerp(Color.red, Color.yellow, m_ArcadeTimer.fillAmount*4.0f);
		}
		
		//Timer displays time in minutes and seconds
		m_TimeSpan = TimeSpan.FromSeconds(m_Timer);
        // Only the Minutes and Seconds parts are shown, so 75.4 seconds becomes 01:15.
        m_TimerDisplayText = string.Format("{0:00}:{1:00}", m_TimeSpan.Minutes, m_TimeSpan.Seconds);
        m_TimerDisplay.text = m_TimerDisplayText;
	}
	
	
	/// <summary>
	/// Same fill and colour ramp as the arcade timer, scaled by g_FlashTimer, with no text readout.
	/// </summary>
	private void UpdateFlashTimerAnimation()
	{
		m_FlashTimer.fillAmount = Mathf.Lerp(0, 1, m_Timer/g_Constants.g_FlashTimer);
		if( m_FlashTimer.fillAmount >= 0.5f )
		{
			m_FlashTimer.color = Color.Lerp(Color.yellow, Color.green, (m_FlashTimer.fillAmount - 0.5f) * 2.0f);
		}
		else 
		{
			m_FlashTimer.color = Color.Lerp(Color.red, Color.yellow, m_FlashTimer.fillAmount*4.0f);
		}
	}
	
	
	/// <summary>
	/// Set from outside through SetBackFlag; each state that reacts to it clears it before moving.
	/// </summary>
	public bool GetBackFlag()
	{
		return m_BackFlag;	
	}
	
	
	public void SetBackFlag(bool value)
	{
		if (m_BackFlag == value)
			return;
		m_BackFlag = value;
	}
		
	
	
//side state specific methods.........................................
//...................................................................
	
	
	public override void InitStateMachine()
	{
		//Init serialised class references...
		m_ReferenceManager = g_SingletonMonoBehaviour<ReferenceManager>.g_Instance;
		// Splash entry uses only m_ReferenceManager, which is the one reference cached before this
		// call; the remaining references are filled in afterwards.
		g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(STATE_SPLASH_SCREEN);
		Debug.Log("NO_ADS_PREFS: " + PlayerPrefs.GetInt("g_NoAds"));
		//Init other class references
		m_GameGridManager = g_SingletonMonoBehaviour<GameGridManager>.g_Instance;
		// Both managers are handed this instance before any state that uses them runs.
		m_GameGridManager.m_GameStateMachine = this;
		m_ReferenceManager.m_TheStateMachine = this;
		m_AdManager = g_SingletonMonoBehaviour<AdManager>.g_Instance;
		m_GooglePlay = g_SingletonMonoBehaviour<GooglePlayBehaviour>.g_Instance;
		m_Store = g_SingletonMonoBehaviour<Soomla.Store.Example.ExampleWindow>.g_Instance;
		
		//init in game
		m_Score = m_ReferenceManager.m_ScoreText;
		
		
		//sound components
		GameObject sound = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "SoundSelect");
		// m_MenuScreenObjects mixes scene objects and audio clips, looked up by name and cast to
		// the expected type; a name that is missing makes Find return null and the next member
		// access throw.
		m_SoundPlayerSelect = sound.GetComponent<AudioSource>();
		sound = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "SoundCollapse");
		m_SoundPlayerCollapse = sound.GetComponent<AudioSource>();
		sound = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "Music");
		m_MusicPlayer = sound.GetComponent<AudioSource>();
		
		//sound  file componets
		m_SelectSound = (AudioClip)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "Select01");
		m_SoundPlayerSelect.clip = m_SelectSound;
		m_CollapseSound = (AudioClip)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "Select02");
		m_SoundPlayerCollapse.clip = m_CollapseSound;
		m_Music = (AudioClip)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "get12");
		
		//Init settings buttons based on the player prefs... now that the references are cached, I can modify them
		m_MusicPlayer.clip = m_Music;
		// Button states are set from PlayerPrefs only now, after the options screen and audio
		// objects have been found.
		InitSoundSettings();
		InitMusicSettings();
		InitAds();
		InitGooglePlay();
		InitStore();
		InitSharing();
		
		// Timer images are children of GameBkg; STATE_RANDOMISE and STATE_TUT_BKG look them up
		// again if these stay null.
		GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
		m_Score = m_ReferenceManager.m_ScoreText;
		m_TimerDisplay = m_ReferenceManager.m_TimerDisplay;
		m_ArcadeTimer = bkg.transform.FindChild("TimerImage").gameObject.GetComponent<Image>(); 
		m_FlashTimer = bkg.transform.FindChild("TimerImageFlash").gameObject.GetComponent<Image>(); 
		
		// Input processing is initialised last, once every reference here is cached; Update calls
		// UpdateInput on every frame from then on.
		g_SingletonMonoBehaviour<InputProcessing>.g_Instance.Init();
	}//override InitStateMachine
	
	
	//the update state machine method, wihout back calls from
	//any exterior class (possible fsm id swap motive)
	public override void UpdateStateMachine()
	{
		// the following switch statement needs to be distilled and
		// altered into the subclass instance of the FSM
		switch (m_State)
		{
			//Generating Phase
			case STATE_RANDOMISE:
			{	

				// Generation is done when the grid manager's generate flag and CheckPieces are
				// both true. The coroutine is then stopped and every piece recoloured, and only
				// when the piece count equals the number of world positions are they placed and
				// sent home; otherwise the state stays here and repeats the check next frame.
				if(m_GameGridManager.m_GeneratePiecesFlag.Equals(true) && m_GameGridManager.CheckPieces().Equals(true))
				{
					StopCoroutine(m_GeneratePieces);
					
					foreach (KeyValuePair<int,GamePiece> item in m_GameGridManager.GetGamePieces()) 
					{
						m_GameGridManager.GetGamePieces()[item.Key].UpdatePieceColor();
					}
					
					if(m_GameGridManager.GetGamePieces().Count.Equals(m_GameGridManager.m_WorldPiecePositions.Count))
					{
						m_GameGridManager.PlacePieces();
						m_GameGridManager.m_HomeFlag = false;
						SetState(STATE_INIT_MOVEHOME);
					}
				}
				else
				{
					// Until then the grid is re-randomised on every frame while the coroutine
					// keeps generating.
					m_GameGridManager.RandomisePieces();
				}
				
				break;	
			}
			
			
			//Starting Phase
			case STATE_INIT_MOVEHOME:
			{	
				// MoveHome advances the pieces on each frame; play starts on the first frame
				// m_HomeFlag is true, and entry code clears that flag before coming here.
				if(m_GameGridManager.m_HomeFlag == true)
				{
					SetState(STATE_GAMEPLAY);
				}
				else
				{
					m_GameGridManager.MoveHome();	
				}
				break;
			}

//Gameplay states ============================================================================
			
			case STATE_SPLASH_SCREEN:
			{
				break;
			}
			
//STATE BASED BEHAVIOUR ==========================================================================
			
			case STATE_RESET_GRID:
			{
				// Waits for the ResetGrid call made on entry to report done; the flag is cleared
				// before leaving so the next reset starts from false.
				if(m_GameGridManager.m_ResetGridFlag == true)
				{
					m_GameGridManager.m_ResetGridFlag = false;
					SetState(STATE_GAMEPLAY);
				}
				break;
			}
			
			
			case STATE_COLLAPSE:
			{
				// EnterState for this state sets m_CleaderCollapsedPieces at its end, so the move
				// to STATE_ALIGN normally comes on the first update; clearing it keeps the next
				// collapse from skipping ahead.
				if(m_GameGridManager.m_CleaderCollapsedPieces.Equals(true))
				{
					m_GameGridManager.m_CleaderCollapsedPieces = false;
					SetState(STATE_ALIGN);
				}	
				break;
			}
      		
			
			case STATE_ALIGN:
			{
				//free cells to align amount of free column of free rows of free column after collapse
				m_GameGridManager.TranslateRemainingPieces();
				
				//State switch flag: this flag is set when the pieces are aligned, given the player the opportunity 
				//to play again, recalculating the possible combinations checking for gome over
				if(m_GameGridManager.m_TranslatePiecesFlag.Equals(true))
				{
					// Clearing the flag before the switch keeps the next alignment from finishing
					// at once.
					m_GameGridManager.m_TranslatePiecesFlag = false;
					SetState(STATE_POPULATE);	
				}	

				break;
			}
			
			case STATE_GAMEPLAY:
			{
				///SInce I'll be using the state to set the game mode, I'll need to compare my current gameplay state to my mode state
				///one at a time, but that'll be a lot of switch statements, so here, in the gameplay state, I switch over game modes
				///between game opaque states...
				//Time sensitive timers
				if(m_BackFlag)
				{
					// Back during play hands off to the reference manager's title-screen routine
					// instead of a direct SetState, and the timer logic below still runs on this
					// frame.
					SetBackFlag (false);
					m_ReferenceManager.SetStateTitleScreen();
				}
				switch(m_GameMode)
				{
					case g_Constants.MODE_NORMAL:
					{
						break;
					}
					case g_Constants.MODE_ARCADE:
					{
						// The clock counts down through UpdateTimers with reset 0, so it stops at
						// 0 and the 0.01 test below fires on that frame.
						m_Timer = UpdateTimers (m_Timer, 0.0f);
					
						UpdateArcadeTimerAnimation();
					
						if(m_Timer <= 0.01f)
						{
							// Time-out teardown: every piece object is destroyed and the grid's
							// piece, collapse and check-around collections emptied, then the round
							// state is reset so the next round reloads the starting spawn table
							// and refills the timer.
							foreach (GamePiece p in g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Values)
							{
								UnityEngine.Object.Destroy(p.gameObject);
							}
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCollapse.Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCheckAround.Clear();
							SetGameplayFlag(false);
							//Game reset here
							ClearSpawningchance();
							SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
							//...................
							SetState(STATE_GAMEOVER);
						}
						break;	
					}
					case g_Constants.MODE_FLASH:
					{	
						// Flash mode runs the same countdown and teardown with its own image; its
						// clock is refilled after each repopulation because STATE_POPULATE clears
						// m_GameplayFlag in this mode.
						m_Timer = UpdateTimers (m_Timer, 0.0f);
					
						UpdateFlashTimerAnimation();
					
						if(m_Timer <= 0.01f)
						{
							foreach (GamePiece p in g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Values)
							{
								UnityEngine.Object.Destroy(p.gameObject);
							}
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCollapse.Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCheckAround.Clear();
							SetGameplayFlag(false);
							//Game reset here
							ClearSpawningchance();
							SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
							//...................
							SetState(STATE_GAMEOVER);
						}
						break;
					}
				}

				break;
			}
			
			
			case STATE_GAMEPLAY_TIMER:
			{
				//Time sensitive timers
				switch(m_GameMode)
				{
					// Repeats the STATE_GAMEPLAY timer logic without the back check; a change to
					// one copy needs the same change in the other.
					case g_Constants.MODE_NORMAL:
					{
						break;
					}
					case g_Constants.MODE_ARCADE:
					{
						m_Timer = UpdateTimers (m_Timer, 0.0f);
					
						UpdateArcadeTimerAnimation();
					
						if(m_Timer <= 0.01f)
						{
							foreach (GamePiece p in g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Values)
							{
								UnityEngine.Object.Destroy(p.gameObject);
							}
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCollapse.Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCheckAround.Clear();
							SetGameplayFlag(false);
							//Game reset here
							ClearSpawningchance();
							SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
							//...................
							SetState(STATE_GAMEOVER);
						}
						break;	
					}
					case g_Constants.MODE_FLASH:
					{	
						m_Timer = UpdateTimers (m_Timer, 0.0f);
					
						UpdateFlashTimerAnimation();
					
						if(m_Timer <= 0.01f)
						{
							foreach (GamePiece p in g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Values)
							{
								UnityEngine.Object.Destroy(p.gameObject);
							}
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCollapse.Clear();
							g_SingletonMonoBehaviour<GameGridManager>.g_Instance.m_PiecesToCheckAround.Clear();
							SetGameplayFlag(false);
							//Game reset here
							ClearSpawningchance();
							SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
							//...................
							SetState(STATE_GAMEOVER);
						}
						break;
					}
				}
				break;
			}
			
			
			case STATE_POPULATE:
			{
				// Waits for the RERegeneratePices call made on entry to report new pieces, then
				// resets the grid. ResetGrid has to set m_ResetGridFlag before it returns for this
				// frame to move on; if it has not, m_RegeneratedPiecesFlag is still set, so the
				// next frame clears the flag and resets again.
				if(m_GameGridManager.m_RegeneratedPiecesFlag.Equals(true))
				{
					//new set of align
					m_GameGridManager.m_ResetGridFlag = false;
					m_GameGridManager.ResetGrid();
					if(m_GameGridManager.m_ResetGridFlag == true)
					{
						//reset gameplay flag to false; gameplay started -> ...
						if(GetGameMode() == g_Constants.MODE_FLASH) 
						{
							// In flash mode this makes entering STATE_GAMEPLAY refill m_Timer with
							// g_FlashTimer, so each settled board gets a full flash countdown;
							// arcade time keeps running across rounds.
							SetGameplayFlag(false);
						}
						// The home flag is cleared before entering STATE_INIT_MOVEHOME so that
						// state waits for MoveHome instead of going straight to play.
						m_GameGridManager.m_HomeFlag = false;
						SetState(STATE_INIT_MOVEHOME);
					}
				}
				break;
			}
			
			case STATE_TITLE_SCREEN:
			{
				// Back from the title opens the quit prompt, and back from the prompt returns to
				// the title.
				if(m_BackFlag)
				{
					SetBackFlag (false);
					SetState(STATE_QUIT);
				}
				break;
			}
			
			case STATE_QUIT:
			{
				if(m_BackFlag)
				{
					SetBackFlag (false);
					SetState(STATE_TITLE_SCREEN);
				}
				break;
			}
			
			case STATE_OPTIONS:
			{
				if(m_BackFlag)
				{
					SetBackFlag (false);
					SetState(STATE_TITLE_SCREEN);
				}
				//Disable remove ads if the buyer has purchase no ads; but only once; hopefully...
				if(PlayerPrefs.HasKey("g_NoAds") && m_ReferenceManager.m_NoAds.gameObject.activeSelf)
				{
					// Checked every frame so the button hides as soon as the g_NoAds key exists,
					// even if the key was written after entry.
					m_ReferenceManager.m_NoAds.gameObject.SetActive(false);
				}
				break;
			}
			
			case STATE_GAMEPLAY_MENU:
			{
				if(m_BackFlag)
				{
					SetBackFlag(false);
					// Back from the in-game menu resumes play; leaving that menu shows the board
					// and pieces again.
					SetState(STATE_GAMEPLAY);
				}
				if(PlayerPrefs.HasKey("g_NoAds") && m_ReferenceManager.m_NoAds.gameObject.activeSelf)
				{
					m_ReferenceManager.m_NoAds.gameObject.SetActive(false);
				}
				break;
			}
			
			case STATE_GAMEOVER:
			{
				if(m_BackFlag)
				{
					SetBackFlag(false);
					SetState(STATE_TITLE_SCREEN);
				}
				break;
			}
			
			case STATE_GAME_MODES:
			{
				if(m_BackFlag)
				{
					SetBackFlag(false);
					SetState(STATE_TITLE_SCREEN);
				}
				break;
			}
			
			case STATE_SELECT_INIT:
			{
				//Do in between message logic here...
				m_GameGridManager.ConfirmSelection();
				// Runs every frame while in this state; this case never calls SetState, so leaving
				// it depends on another caller.
				break;
			}
			
			case STATE_SELECT_VALID:
			{
				// Like STATE_SELECT_INIT, CollapseSelection runs each frame and this case never
				// changes state itself.
				m_GameGridManager.CollapseSelection();
				break;
			}

//TUTORIAL STATES =========================================================================
			
			case STATE_TUT_SELECT:
			{
				// Tutorial pieces are found on every frame by child name under the Tutorial
				// object; a renamed child makes FindChild return null and this state throw.
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				// The first lesson highlights pieces 20 and 15, which are joined by moving 20 onto
				// 15.
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 20").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				// Blink clock. Every 1.2 s m_Color flips, so the highlighted pieces fade to red
				// and back. UpdateTimers sets the clock back to 1.2 on the frame it runs out.
				m_Timer = UpdateTimers (m_Timer, 1.2f);
				if( m_Timer == 1.2f )
				{
					if( m_Color == true )
					{
						m_Color = false;
					}
					else 
					{
						m_Color = true;
					}
				}
				
				if( m_Color == true )
				{
					// Lerp with t equal to the smoothed frame time moves the colour a small share
					// of the way each frame, about 1.7 percent at 60 frames per second, so the
					// change shows as a slow fade.
					gp1.GetComponent<Renderer>().material.color = Color.Lerp(gp1.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp2.GetComponent<Renderer>().material.color = Color.Lerp(gp2.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
				}
				else 
				{
					gp1.GetComponent<Renderer>().material.color = Color.Lerp(gp1.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel1, 1.0f * Time.smoothDeltaTime);
					gp2.GetComponent<Renderer>().material.color = Color.Lerp(gp2.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel1, 1.0f * Time.smoothDeltaTime);
				}
				

				// A mouse click counts once per press, while the touch branch below runs on every
				// frame a touch is down.
				if(Input.GetMouseButtonDown(0))
				{
					// Mouse position is flattened to x,y because the box collider's bounds are
					// tested in 2D. The touch branch below flattens the touch point the same way.
					if(gp1.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true) || 
						gp2.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true))
					{
						// The pieces are reset to white, reinitialised, marked selected and
						// recoloured, so UpdatePieceColor draws them selected before the move
						// step.
						gp1.GetComponent<Renderer>().material.color = Color.white;
						gp2.GetComponent<Renderer>().material.color = Color.white;
						gp1.GetComponent<GamePiece>().InitGamePiece();
						gp2.GetComponent<GamePiece>().InitGamePiece();
						gp1.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp2.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp1.GetComponent<GamePiece>().UpdatePieceColor();
						gp2.GetComponent<GamePiece>().UpdatePieceColor();
						SetState(STATE_TUT_MOVE);
					}
				}
				if(Input.touchCount > 0)
				{
					if(gp1.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true) || 
						gp2.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true))
					{
						gp1.GetComponent<Renderer>().material.color = g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel1;
						gp2.GetComponent<Renderer>().material.color = g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel1;
						gp1.GetComponent<GamePiece>().InitGamePiece();
						gp2.GetComponent<GamePiece>().InitGamePiece();
						gp1.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp2.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp1.GetComponent<GamePiece>().UpdatePieceColor();
						gp2.GetComponent<GamePiece>().UpdatePieceColor();
						SetState(STATE_TUT_MOVE);
					}
				}
				break;
			}
			
			
			case STATE_TUT_MOVE:
			{
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 20").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				if(Input.GetMouseButtonDown(0))
				{
					// Each click on piece 15 moves piece 20 up to 10 units toward it; the equality
					// test after the move sends the state on during the same click once it lands.
					if(gp2.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true))
					{
						if(gp1.transform.position != gp2.transform.position)
						{
							gp1.transform.position = Vector2.MoveTowards(gp1.transform.position, gp2.transform.position, 10.0f);
						}
						
						if(gp1.transform.position == gp2.transform.position)
						{
							SetState(STATE_TUT_DROP);
						}
					}
				}
				if(Input.touchCount > 0)
				{
					// The touch branch moves on every frame a touch is held over the target and
					// changes state only on a later frame, once the positions already match.
					if(gp2.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true))
					{
						if(gp1.transform.position != gp2.transform.position)
						{
							gp1.transform.position = Vector2.MoveTowards(gp1.transform.position, gp2.transform.position, 10.0f);
						}
						else 
						{
							SetState(STATE_TUT_DROP);	
						}
					}
				}
				break;
			}
			
			
			case STATE_TUT_DROP:
			{
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 20").gameObject;
				
				// Entry placed the piece 10 units above tutorial position 40, and MoveTowards with
				// a step of 10 lands it there on the first frame; the next frame sees the match
				// and moves on. Only x and y are compared.
				if(((Vector2)gp1.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[40]))
				{
					gp1.transform.position = Vector2.MoveTowards(gp1.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[40], 10.0f);
				}
				else 
				{
					SetState(STATE_TUT_SELECT2);
				}
				break;
			}
			
			case STATE_TUT_SELECT2:
			{
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				// Six pieces blink in the level 2 unselected colour, including piece 15, which
				// STATE_TUT_DROP raised to level 2.
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 10").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 11").gameObject;
				GameObject gp3 = bkg.transform.FindChild("GamePiece(Clone) 16").gameObject;
				GameObject gp4 = bkg.transform.FindChild("GamePiece(Clone) 17").gameObject;
				GameObject gp5 = bkg.transform.FindChild("GamePiece(Clone) 18").gameObject;
				GameObject gp6 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				// Same 1.2 second blink as STATE_TUT_SELECT, continuing from whatever m_Timer
				// held, since entry to this state does not reset it.
				m_Timer = UpdateTimers (m_Timer, 1.2f);
				if( m_Timer == 1.2f )
				{
					if( m_Color == true )
					{
						m_Color = false;
					}
					else 
					{
						m_Color = true;
					}
				}
				
				if( m_Color == true )
				{
					gp1.GetComponent<Renderer>().material.color = Color.Lerp(gp1.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp2.GetComponent<Renderer>().material.color = Color.Lerp(gp2.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp3.GetComponent<Renderer>().material.color = Color.Lerp(gp3.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp4.GetComponent<Renderer>().material.color = Color.Lerp(gp4.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp5.GetComponent<Renderer>().material.color = Color.Lerp(gp5.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp6.GetComponent<Renderer>().material.color = Color.Lerp(gp6.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
				}
				else 
				{
					gp1.GetComponent<Renderer>().material.color = Color.Lerp(gp1.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp2.GetComponent<Renderer>().material.color = Color.Lerp(gp2.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp3.GetComponent<Renderer>().material.color = Color.Lerp(gp3.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp4.GetComponent<Renderer>().material.color = Color.Lerp(gp4.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp5.GetComponent<Renderer>().material.color = Color.Lerp(gp5.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp6.GetComponent<Renderer>().material.color = Color.Lerp(gp6.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
				}
				

				// A click or touch on any one of the six pieces selects all six together.
				if(Input.GetMouseButtonDown(0))
				{
					if(gp1.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true) || 
						gp2.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true) ||
						gp3.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true) || 
						gp4.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true) ||
						gp5.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true) || 
						gp6.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true))
					{
						gp1.GetComponent<Renderer>().material.color = Color.white;
						gp2.GetComponent<Renderer>().material.color = Color.white;
						gp3.GetComponent<Renderer>().material.color = Color.white;
						gp4.GetComponent<Renderer>().material.color = Color.white;
						gp5.GetComponent<Renderer>().material.color = Color.white;
						gp6.GetComponent<Renderer>().material.color = Color.white;
						gp1.GetComponent<GamePiece>().InitGamePiece();
						gp2.GetComponent<GamePiece>().InitGamePiece();
						gp3.GetComponent<GamePiece>().InitGamePiece();
						gp4.GetComponent<GamePiece>().InitGamePiece();
						gp5.GetComponent<GamePiece>().InitGamePiece();
						gp6.GetComponent<GamePiece>().InitGamePiece();
						gp1.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp2.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp3.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp4.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp5.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp6.GetComponent<GamePiece>().m_SelectedFlag = true;
					gp1.GetComponent<GamePiece>().UpdatePieceColor();
					gp2.GetComponent<GamePiece>().UpdatePieceColor();
					gp3.GetComponent<GamePiece>().UpdatePieceColor();
					gp4.GetComponent<GamePiece>().UpdatePieceColor();
					gp5.GetComponent<GamePiece>().UpdatePieceColor();
					gp6.GetComponent<GamePiece>().UpdatePieceColor();
						SetState(STATE_TUT_MOVE2);
					}
				}
				if(Input.touchCount > 0)
				{
					if(gp1.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true) || 
						gp2.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true) ||
						gp3.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true) || 
						gp4.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true) ||
						gp5.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true) || 
						gp6.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true))
					{
						gp1.GetComponent<Renderer>().material.color = Color.white;
						gp2.GetComponent<Renderer>().material.color = Color.white;
						gp3.GetComponent<Renderer>().material.color = Color.white;
						gp4.GetComponent<Renderer>().material.color = Color.white;
						gp5.GetComponent<Renderer>().material.color = Color.white;
						gp6.GetComponent<Renderer>().material.color = Color.white;
						gp1.GetComponent<GamePiece>().InitGamePiece();
						gp2.GetComponent<GamePiece>().InitGamePiece();
						gp3.GetComponent<GamePiece>().InitGamePiece();
						gp4.GetComponent<GamePiece>().InitGamePiece();
						gp5.GetComponent<GamePiece>().InitGamePiece();
						gp6.GetComponent<GamePiece>().InitGamePiece();
						gp1.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp2.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp3.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp4.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp5.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp6.GetComponent<GamePiece>().m_SelectedFlag = true;
						gp1.GetComponent<GamePiece>().UpdatePieceColor();
						gp2.GetComponent<GamePiece>().UpdatePieceColor();
						gp3.GetComponent<GamePiece>().UpdatePieceColor();
						gp4.GetComponent<GamePiece>().UpdatePieceColor();
						gp5.GetComponent<GamePiece>().UpdatePieceColor();
						gp6.GetComponent<GamePiece>().UpdatePieceColor();
					
						SetState(STATE_TUT_MOVE2);
					}
				}
				break;
			}
			
			case STATE_TUT_MOVE2:
			{
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 10").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 11").gameObject;
				GameObject gp3 = bkg.transform.FindChild("GamePiece(Clone) 16").gameObject;
				GameObject gp4 = bkg.transform.FindChild("GamePiece(Clone) 17").gameObject;
				GameObject gp5 = bkg.transform.FindChild("GamePiece(Clone) 18").gameObject;
				GameObject gp6 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				// The blink keeps running here so the selected group stays highlighted until it is
				// moved.
				m_Timer = UpdateTimers (m_Timer, 1.2f);
				if( m_Timer == 1.2f )
				{
					if( m_Color == true )
					{
						m_Color = false;
					}
					else 
					{
						m_Color = true;
					}
				}
				
				if( m_Color == true )
				{
					gp1.GetComponent<Renderer>().material.color = Color.Lerp(gp1.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp2.GetComponent<Renderer>().material.color = Color.Lerp(gp2.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp3.GetComponent<Renderer>().material.color = Color.Lerp(gp3.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp4.GetComponent<Renderer>().material.color = Color.Lerp(gp4.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp5.GetComponent<Renderer>().material.color = Color.Lerp(gp5.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
					gp6.GetComponent<Renderer>().material.color = Color.Lerp(gp6.GetComponent<Renderer>().material.color, Color.red, 1.0f * Time.smoothDeltaTime);
				}
				else 
				{
					gp1.GetComponent<Renderer>().material.color = Color.Lerp(gp1.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp2.GetComponent<Renderer>().material.color = Color.Lerp(gp2.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp3.GetComponent<Renderer>().material.color = Color.Lerp(gp3.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp4.GetComponent<Renderer>().material.color = Color.Lerp(gp4.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp5.GetComponent<Renderer>().material.color = Color.Lerp(gp5.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
					gp6.GetComponent<Renderer>().material.color = Color.Lerp(gp6.GetComponent<Renderer>().material.color, g_SingletonMonoBehaviour<SimpleColorPicker>.g_Instance.m_ColorUnselectedLevel2, 1.0f * Time.smoothDeltaTime);
				}
				
				if(Input.GetMouseButtonDown(0))
				{
					// One click on piece 18 moves the other five up to 10 units toward it and
					// enters STATE_TUT_END at once, whether or not they reached it; that state
					// then places every piece itself.
					if(gp5.GetComponent<BoxCollider2D>().bounds.Contains(new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y)).Equals(true))
					{
						if(gp1.transform.position != gp5.transform.position)
						{
							gp1.transform.position = Vector2.MoveTowards(gp1.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp2.transform.position != gp5.transform.position)
						{
							gp2.transform.position = Vector2.MoveTowards(gp2.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp3.transform.position != gp5.transform.position)
						{
							gp3.transform.position = Vector2.MoveTowards(gp3.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp4.transform.position != gp5.transform.position)
						{
							gp4.transform.position = Vector2.MoveTowards(gp4.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp6.transform.position != gp5.transform.position)
						{
							gp6.transform.position = Vector2.MoveTowards(gp6.transform.position, gp5.transform.position, 10.0f);
						}
						SetState(STATE_TUT_END);
					}
				}
				if(Input.touchCount > 0)
				{
					// Touch does the same on the first frame it lands on piece 18.
					if(gp5.GetComponent<BoxCollider2D>().bounds.Contains((Vector2)Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)).Equals(true))
					{
						if(gp1.transform.position != gp5.transform.position)
						{
							gp1.transform.position = Vector2.MoveTowards(gp1.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp2.transform.position != gp5.transform.position)
						{
							gp2.transform.position = Vector2.MoveTowards(gp2.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp3.transform.position != gp5.transform.position)
						{
							gp3.transform.position = Vector2.MoveTowards(gp3.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp4.transform.position != gp5.transform.position)
						{
							gp4.transform.position = Vector2.MoveTowards(gp4.transform.position, gp5.transform.position, 10.0f);
						}	
						if(gp6.transform.position != gp5.transform.position)
						{
							gp6.transform.position = Vector2.MoveTowards(gp6.transform.position, gp5.transform.position, 10.0f);
						}
						SetState(STATE_TUT_END);
					}
				}
				break;
			}
			
			case STATE_TUT_END:
			{
				// Each piece already on its target adds one flag; the lesson ends only on a frame
				// when all eight have arrived.
				List<bool> flags = new List<bool>();
				
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 20").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 21").gameObject;
				GameObject gp3 = bkg.transform.FindChild("GamePiece(Clone) 22").gameObject;
				GameObject gp4 = bkg.transform.FindChild("GamePiece(Clone) 10").gameObject;
				GameObject gp5 = bkg.transform.FindChild("GamePiece(Clone) 11").gameObject;
				GameObject gp6 = bkg.transform.FindChild("GamePiece(Clone) 16").gameObject;
				GameObject gp7 = bkg.transform.FindChild("GamePiece(Clone) 17").gameObject;
				GameObject gp8 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				// Targets are the tutorial positions recorded in STATE_TUT_BKG, keyed by piece
				// key; the five pieces raised 10 units on entry arrive after one step of 10.
				if(((Vector2)gp1.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[20]))
				{
					gp1.transform.position = Vector2.MoveTowards(gp1.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[20], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				if(((Vector2)gp2.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[21]))
				{
					gp2.transform.position = Vector2.MoveTowards(gp2.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[21], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				
				if(((Vector2)gp4.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[30]))
				{
					gp4.transform.position = Vector2.MoveTowards(gp4.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[30], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				if(((Vector2)gp5.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[31]))
				{
					gp5.transform.position = Vector2.MoveTowards(gp5.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[31], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				if(((Vector2)gp3.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[32]))
				{
					gp3.transform.position = Vector2.MoveTowards(gp3.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[32], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				if(((Vector2)gp6.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[40]))
				{
					gp6.transform.position = Vector2.MoveTowards(gp6.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[40], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				if(((Vector2)gp7.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[41]))
				{
					gp7.transform.position = Vector2.MoveTowards(gp7.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[41], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				if(((Vector2)gp8.transform.position != (Vector2)m_GameGridManager.GetTutorialPositions()[42]))
				{
					gp8.transform.position = Vector2.MoveTowards(gp8.transform.position, (Vector2)m_GameGridManager.GetTutorialPositions()[42], 10.0f);
				}
				else 
				{
					flags.Add (true);
				}
				
				// This count must equal the number of pieces tested above; adding or removing one
				// means changing the number.
				if(flags.Count == 8)
				{
					SetState(STATE_TUT_FINISH);
				}

				break;
			}
			
			case STATE_MAIN_MENU:
			{
				// Back from the sub-menu returns to the title, and leaving this state restores the
				// title and main buttons.
				if(m_BackFlag)
				{
					SetBackFlag(false);
					SetState(STATE_TITLE_SCREEN);
				}
				break;
			}
			
		}
	}
	
	
	//enter specific state, called once per entering the state
	//front task executive method of the FSM
	public override void EnterState()
	{
		// Entry work for each state; a state with no case here does nothing on entry.
		switch (m_State)
		{
			case STATE_RANDOMISE:
			{
				// The spawn table is loaded before the generation coroutine starts so new pieces
				// can draw from it, and the score text is reset to 0.
				LoadSpawningChance();
				
				m_Score.text = "0";
				//Start coroutine for piece generation		
				m_GeneratePieces = m_GameGridManager.GeneratePices();
				// StartCoroutine runs the enumerator up to its first yield right here;
				// GeneratePiecePositions and InitGamePieces then run in this same call, before the
				// coroutine resumes.
				StartCoroutine(m_GeneratePieces);
				//When all pieces are in position....
				m_GameGridManager.GeneratePiecePositions();
				m_GameGridManager.InitGamePieces();
				
				//Enable Game Background Object
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
				// Shows the game background and hides the game-over and play-again items left over
				// from a previous round.
				if(!bkg.activeSelf)
				{
					bkg.SetActive(true);
				}
				//Disable Game Over 
				if(bkg.transform.FindChild("GameOver").gameObject.activeSelf)
				{
					bkg.transform.FindChild("GameOver").gameObject.SetActive(false);	
				}
				//disable Play Again
				if(bkg.transform.FindChild("PlayAgain").gameObject.activeSelf)
				{
					bkg.transform.FindChild("PlayAgain").gameObject.SetActive(false);	
				}
				// Timer widgets are looked up again if InitStateMachine left them null.
				if(m_ArcadeTimer == null)
				{
					m_ArcadeTimer = bkg.transform.FindChild("TimerImage").gameObject.GetComponent<Image>(); 
				}
				if(m_FlashTimer == null)
				{
				//Enable Flash Timer Image
					m_FlashTimer = bkg.transform.FindChild("TimerImageFlash").gameObject.GetComponent<Image>(); 
				}
				if(m_TimerDisplay == null)
				{
					m_TimerDisplay = bkg.transform.FindChild("TimerImage").gameObject.GetComponentInChildren<Text>();
				}
				
				// Score, pause and share are turned on for play; STATE_TUT_BKG hides the score and
				// the Pause and Share children of GameBkg.
				m_ReferenceManager.m_ScoreText.gameObject.SetActive(true);
				m_ReferenceManager.m_Pause.gameObject.SetActive(true);
				m_ReferenceManager.m_Share.gameObject.SetActive(true);
				
				// Timer images and m_Timer are set only for a fresh round; when m_GameplayFlag is
				// already true the running countdown and layout are kept. Normal shows neither
				// timer, arcade shows TimerImage with its text and loads g_ArcadeTimer, and flash
				// shows TimerImageFlash and loads g_FlashTimer.
				if (!m_GameplayFlag) {
					switch (m_GameMode) {
					case g_Constants.MODE_NORMAL:
						if (bkg.transform.FindChild ("TimerImage").gameObject.activeSelf) {
							bkg.transform.FindChild ("TimerImage").gameObject.SetActive (false);
						}	
						
						if (bkg.transform.FindChild ("TimerImageFlash").gameObject.activeSelf) {
							bkg.transform.FindChild ("TimerImageFlash").gameObject.SetActive (false);
						}
	
						break;
	
					case g_Constants.MODE_ARCADE:
						m_Timer = g_Constants.g_ArcadeTimer;
						// Only arcade mode switches the text readout on.
						m_ReferenceManager.m_TimerDisplay.gameObject.SetActive (true);
						
						if (!bkg.transform.FindChild ("TimerImage").gameObject.activeSelf) {
							bkg.transform.FindChild ("TimerImage").gameObject.SetActive (true);
						}	
						
						if (bkg.transform.FindChild ("TimerImageFlash").gameObject.activeSelf) {
							bkg.transform.FindChild ("TimerImageFlash").gameObject.SetActive (false);
						}
						break;
	
					case g_Constants.MODE_FLASH:
						m_Timer = g_Constants.g_FlashTimer;
											
						if (bkg.transform.FindChild ("TimerImage").gameObject.activeSelf) {
							bkg.transform.FindChild ("TimerImage").gameObject.SetActive (false);
						}
											
						if (!bkg.transform.FindChild ("TimerImageFlash").gameObject.activeSelf) {
							bkg.transform.FindChild ("TimerImageFlash").gameObject.SetActive (true);
						}
						break;
					}
				}
				
				// Marking the round as started after the timer setup keeps the next entry into
				// STATE_GAMEPLAY from refilling the clock.
				if (!m_GameplayFlag) {
					m_GameplayFlag = true;
				}

				break;	
			}
			
			
			case STATE_SPLASH_SCREEN:
			{
				// The splash update case does nothing with this value, so leaving the splash
				// depends on another caller.
				m_Timer = 3.0f;
					GameObject splash = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "SplashScreen");
					// The splash and the loading overlay are both shown; leaving the splash hides
					// them again.
					splash.SetActive(true);
					
					splash = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "Loading");
					
					splash.SetActive(true);
				break;
			}
			
			
			case STATE_TITLE_SCREEN:
			{
				print ("TITLE_SCREEN");
					// Shows the main menu and hides the mode menu and game background, so
					// returning here from play or game over leaves only the title screen visible.
					GameObject menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "MainMenu");
					if(!menu.activeSelf)
					{
						menu.SetActive(true);
					}
					
					menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "GameModesMenu");
					if(menu.activeSelf)
					{
						menu.SetActive(false);
					}
					
					menu = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
					if(menu.activeSelf)
					{
						menu.SetActive(false);
					}
				break;
			}
			
			
			case STATE_OPTIONS:
			{
				//The remove ads switch button gets disabled if the buyer has done so in a previous session;
					if(PlayerPrefs.HasKey("g_NoAds"))
					{
						// The no-ads button is hidden whenever the g_NoAds key exists, whatever
						// its value.
						m_ReferenceManager.m_NoAds.gameObject.SetActive(false);
					}
					
					// Options opened from the title show the restore-purchase, rate and hints
					// items and hide the in-game Home and Restart items; STATE_GAMEPLAY_MENU sets
					// the opposite mix on the same screen.
					GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
					if(!options.activeSelf)
					{
						options.SetActive(true);
					}
					
					//IN MAIN MENU		
						if(!options.transform.FindChild("RestorePurchase").gameObject.activeSelf)
						{
							options.transform.FindChild("RestorePurchase").gameObject.SetActive(true);
						}
						
						if(!options.transform.FindChild("Rate").gameObject.activeSelf)
						{
							options.transform.FindChild("Rate").gameObject.SetActive(true);
						}
						
						if(!options.transform.FindChild("Hints").gameObject.activeSelf)
						{
							options.transform.FindChild("Hints").gameObject.SetActive(true);
						}
						
						if(options.transform.FindChild("Home").gameObject.activeSelf)
						{
							options.transform.FindChild("Home").gameObject.SetActive(false);
						}
						
						if(options.transform.FindChild("Restart").gameObject.activeSelf)
						{
							options.transform.FindChild("Restart").gameObject.SetActive(false);
						}
					
					if(PlayerPrefs.HasKey("g_NoAds"))
					{
						m_ReferenceManager.m_NoAds.gameObject.SetActive(false);
					}
					
					//hide the arcade timer behind the options
					if(m_GameMode == g_Constants.MODE_ARCADE)
					{
						GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
						if(bkg.transform.FindChild("TimerImage").gameObject.activeSelf)
						{
							bkg.transform.FindChild("TimerImage").gameObject.SetActive(false);
						}
					}
				break;
			}
			
			
			case STATE_GAMEPLAY_MENU:
			{
				//The remove ads switch button gets disabled if the buyer has done so in a previous session;
					if(PlayerPrefs.HasKey("g_NoAds"))
					{
						m_ReferenceManager.m_NoAds.gameObject.SetActive(false);
					}
					
					// The in-game menu hides GameBkg and every piece; leaving this state shows
					// them again.
					GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
					if(bkg.activeSelf)
					{
						bkg.SetActive(false);
					}
	
					// Same fresh-round timer setup as STATE_RANDOMISE, except that the arcade text
					// object is not switched on here.
					if (!m_GameplayFlag) {
						switch (m_GameMode) {
						case g_Constants.MODE_NORMAL:
							if (bkg.transform.FindChild ("TimerImage").gameObject.activeSelf) {
								bkg.transform.FindChild ("TimerImage").gameObject.SetActive (false);
							}	
							
							if (bkg.transform.FindChild ("TimerImageFlash").gameObject.activeSelf) {
								bkg.transform.FindChild ("TimerImageFlash").gameObject.SetActive (false);
							}
	
							break;
	
						case g_Constants.MODE_ARCADE:
							m_Timer = g_Constants.g_ArcadeTimer;
							
							if (!bkg.transform.FindChild ("TimerImage").gameObject.activeSelf) {
								bkg.transform.FindChild ("TimerImage").gameObject.SetActive (true);
							}	
							
							if (bkg.transform.FindChild ("TimerImageFlash").gameObject.activeSelf) {
								bkg.transform.FindChild ("TimerImageFlash").gameObject.SetActive (false);
							}
							break;
	
						case g_Constants.MODE_FLASH:
							m_Timer = g_Constants.g_FlashTimer;
												
							if (bkg.transform.FindChild ("TimerImage").gameObject.activeSelf) {
								bkg.transform.FindChild ("TimerImage").gameObject.SetActive (false);
							}
												
							if (!bkg.transform.FindChild ("TimerImageFlash").gameObject.activeSelf) {
								bkg.transform.FindChild ("TimerImageFlash").gameObject.SetActive (true);
							}
							break;
					
						}
					}
					
					//disable active gp objects displayed from previous round
					foreach (GamePiece p in m_GameGridManager.GetGamePieces().Values)
					{
						if(p.gameObject.activeSelf)
						{
							p.gameObject.SetActive(false);	
						}	
					}
					
					
					// The shared options screen is set up for play: Hints, Home and Restart on,
					// restore-purchase and rate off.
					GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
					if(!options.activeSelf)
					{
						options.SetActive(true);
					}
					
					//IN GAME
						if(options.transform.FindChild("RestorePurchase").gameObject.activeSelf)
						{
							options.transform.FindChild("RestorePurchase").gameObject.SetActive(false);
						}
						
						if(options.transform.FindChild("Rate").gameObject.activeSelf)
						{
							options.transform.FindChild("Rate").gameObject.SetActive(false);
						}
						
						if(!options.transform.FindChild("Hints").gameObject.activeSelf)
						{
							options.transform.FindChild("Hints").gameObject.SetActive(true);
						}
						
						if(!options.transform.FindChild("Home").gameObject.activeSelf)
						{
							options.transform.FindChild("Home").gameObject.SetActive(true);
						}
						
						if(!options.transform.FindChild("Restart").gameObject.activeSelf)
						{
							options.transform.FindChild("Restart").gameObject.SetActive(true);
						}
				break;
			}
			
			
			case STATE_GAME_MODES:
			{
				// Swaps the main menu for the mode menu; leaving this state hides the mode menu
				// again.
				GameObject modes = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "MainMenu");
					if(modes.activeSelf)
					{
						modes.SetActive(false);
					}
					
					modes = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "GameModesMenu");
					if(!modes.activeSelf)
					{
						modes.SetActive(true);
					}
				break;
			}
			
			case STATE_RESET_GRID:
			{
				// ResetGrid runs once here; the update case waits for its m_ResetGridFlag.
				m_GameGridManager.ResetGrid();
				break;
			}
			
			case STATE_GAMEPLAY:
			{
				// A fresh round loads the mode's full countdown; when m_GameplayFlag is true the
				// clock keeps what it had, which is how arcade time carries over from one collapse
				// round to the next.
				if(!m_GameplayFlag)
				{
					switch(m_GameMode)
					{
						case g_Constants.MODE_NORMAL:
						{
							break;
						}
						case g_Constants.MODE_ARCADE:
						{
							m_Timer = g_Constants.g_ArcadeTimer;
							break;
						}
						case g_Constants.MODE_FLASH:
						{
							m_Timer = g_Constants.g_FlashTimer;
							break;
						}
					}
				}
				
				// Each entry into play checks for remaining moves, so a board that settles with no
				// possible join ends the round at once.
				CheckGameOver();
				
				if(!m_GameplayFlag)
				{
					m_GameplayFlag = true;
				}
				break;
			}
			
			case STATE_COLLAPSE:
			{
				//harvest the destroyed pieces coordinates (index), collect their value/level and add it to the
				//counter, user the same index as the indexed key for the new generated piece, and
				//birth it in the cell possition while killing its 'father and mother' pieces (collapse pieces origins on scene)
				//with their kids (prefabs instantiated in scene)
				
				//Harvest level................................................
				int _level = m_GameGridManager.GetGamePieces()[m_GameGridManager.m_CollapsePointID].m_PieceLevel;
				// Level and key are read from the collapse point before anything is destroyed,
				// since the loop below sets those grid entries to null.
				int _key = m_GameGridManager.GetGamePieces()[m_GameGridManager.m_CollapsePointID].m_PieceKey;
				// Each collapsing piece's children are destroyed, then the piece itself, and its
				// grid slot is set to null; those null slots later become free cells.
				foreach (KeyValuePair<int, GamePiece> item in m_GameGridManager.m_PiecesToCollapse) 
				{	
					//Destroy prefabs in scene, destroy empty object in scene
					for (int i = 0; i < item.Value.gameObject.transform.childCount; i++) {
						UnityEngine.Object.Destroy(item.Value.gameObject.transform.GetChild(i).gameObject);
					}

					UnityEngine.Object.Destroy(item.Value.gameObject);
					
					//Clear gameGrid
					m_GameGridManager.GetGamePieces()[item.Key] = null;
				}
				
				//Add score
				int _score = 0;
				int.TryParse(m_Score.text, out _score);
				// Score grows by the old level times the number of pieces collapsed, so three
				// pieces of level 4 add 12; the count is read before m_PiecesToCollapse is cleared
				// below.
				_score += (_level*m_GameGridManager.m_PiecesToCollapse.Count);
				m_Score.text = _score.ToString();
				
				//Clear list of collapsable pieces
				m_GameGridManager.m_PiecesToCollapse.Clear();
				
				//place collapse origin in grid (new random instance)
				GameObject collapsePiece = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/GamePiece"), 
					m_GameGridManager.GetGamePiecePositions()[m_GameGridManager.m_CollapsePointID], Quaternion.identity);
				
				//increment level value
				collapsePiece.GetComponent<GamePiece>().m_PieceLevel = _level + 1;
				
				// A new level from 5 to 14 posts its matching achievement; any other level posts
				// none.
				switch(collapsePiece.GetComponent<GamePiece>().m_PieceLevel)
				{
				case 5: 
				{
					m_GooglePlay.PostAchievementGetFive();
					break;
				}
				case 6: 
				{
					m_GooglePlay.PostAchievementGetSix();
					break;
				}
				case 7: 
				{
					m_GooglePlay.PostAchievementGetSeven();
					break;
				}
				case 8: 
				{
					m_GooglePlay.PostAchievementGetEight();
					break;
				}
				case 9: 
				{
					m_GooglePlay.PostAchievementGetNine();
					break;
				}
				case 10: 
				{
					m_GooglePlay.PostAchievementGetTen();
					break;
				}
				case 11: 
				{
					m_GooglePlay.PostAchievementGetEleven();
					break;
				}
				case 12: 
				{
					m_GooglePlay.PostAchievementGetTweleve();
					break;
				}
				case 13: 
				{
					m_GooglePlay.PostAchievementGetThirteen();
					break;
				}
				case 14: 
				{
					m_GooglePlay.PostAchievementGetFourteen();
					break;
				}
				}
				
				collapsePiece.GetComponent<GamePiece>().m_Home = true;
				// A new piece above the cap raises m_MaxLevel by one and reloads the spawn table;
				// LoadSpawningChance appends, so the entries for the new level join those already
				// in m_SpawningChance.
				if(_level + 1 > m_MaxLevel)	
				{
					m_MaxLevel++;
					LoadSpawningChance();
				}
				// The new piece takes the collapse point's key and slot, replacing the null
				// written by the loop above.
				collapsePiece.GetComponent<GamePiece>().m_PieceKey = _key;
				m_GameGridManager.GetGamePieces()[_key] = collapsePiece.GetComponent<GamePiece>();
				
				// Alignment flags are cleared and the piece initialised before its colour is
				// worked out from the new level.
				collapsePiece.GetComponent<GamePiece>().m_HorizontalAlignment = false;
				collapsePiece.GetComponent<GamePiece>().m_VerticalAlignment = false;
				collapsePiece.GetComponent<GamePiece>().InitGamePiece();
				collapsePiece.GetComponent<GamePiece>().UpdatePieceColor();

				//rebuild a new freespace list: find free cells and add them
				foreach (KeyValuePair<int, GamePiece> item in m_GameGridManager.GetGamePieces()) 
				{
					// Every null slot, including those just emptied, is added to m_FreeCells, and
					// the result of TrimList replaces the list; leaving STATE_ALIGN clears it
					// again.
					if(item.Value == null)
					{
						m_GameGridManager.m_FreeCells.Add(item.Key);	
					}	
				}
				m_GameGridManager.m_FreeCells = m_GameGridManager.TrimList(m_GameGridManager.m_FreeCells);
				
				// Raising this flag lets the update case move to STATE_ALIGN.
				m_GameGridManager.m_CleaderCollapsedPieces = true; //state switch flag
				break;
			}
			
			
			case STATE_POPULATE:
			{
				// The update case waits for m_RegeneratedPiecesFlag before resetting the grid.
				m_GameGridManager.RERegeneratePices();
				break;
			}
			
			
			case STATE_ALIGN:
			{
				//free cells to align amount of free column of free rows of free column after collapse
				m_GameGridManager.TranslateRemainingPieces();
				break;	
			}
			
			case STATE_GAMEOVER:
			{	
				// Game over resets the spawn table and level cap so the next round starts from the
				// starting spawn rules.
				ClearSpawningchance();
				ResetMaxLevel();
				
				// Pieces are hidden here rather than destroyed.
				foreach (GamePiece item in m_GameGridManager.GetGamePieces().Values) 
				{
					if(item.gameObject.activeSelf)
					{
						item.gameObject.SetActive(false);
					}	
				}
				
				m_GooglePlay.PostHighScore();
				//Enable Game Over 
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
				if(!bkg.transform.FindChild("GameOver").gameObject.activeSelf)
				{
					bkg.transform.FindChild("GameOver").gameObject.SetActive(true);	
				}
				//Enable Play Again button
				if(!bkg.transform.FindChild("PlayAgain").gameObject.activeSelf)
				{
					bkg.transform.FindChild("PlayAgain").gameObject.SetActive(true);	
				}

				// Both timer images are hidden whatever the mode; the next round's entry turns on
				// the one it needs.
				m_ArcadeTimer.gameObject.SetActive(false);
				m_FlashTimer.gameObject.SetActive(false);
				
				//display interstitial here, if there is no no ads setting to false, internet is reachable and there is an ad
				if(!PlayerPrefs.HasKey("g_NoAds") && Application.internetReachability != NetworkReachability.NotReachable && m_AdManager.GetInterstitial() != null)
				{
					// The interstitial shows only when no g_NoAds key exists, the device has some
					// network reach and the ad manager holds an interstitial.
					m_AdManager.ShowInterstitial();
				}
				
				break;
			}

			case STATE_TUT_BKG:
			{
				//activate game background
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
				// The tutorial uses GameBkg with the game-over items, timers, pause, share and
				// score hidden and the first hint shown.
				if(!bkg.activeSelf)
				{
					bkg.SetActive(true);
				}
				//Disable Game Over 
				if(bkg.transform.FindChild("GameOver").gameObject.activeSelf)
				{
					bkg.transform.FindChild("GameOver").gameObject.SetActive(false);	
				}
				//disable Play Again
				if(bkg.transform.FindChild("PlayAgain").gameObject.activeSelf)
				{
					bkg.transform.FindChild("PlayAgain").gameObject.SetActive(false);	
				}
				if(m_ArcadeTimer == null)
				{
					m_ArcadeTimer = bkg.transform.FindChild("TimerImage").gameObject.GetComponent<Image>(); 
				}
				// Each timer widget is looked up first if it is still null, then hidden for the
				// tutorial.
				m_ArcadeTimer.gameObject.SetActive(false);
				if(m_FlashTimer == null)
				{
					m_FlashTimer = bkg.transform.FindChild("TimerImageFlash").gameObject.GetComponent<Image>(); 
				}
				m_FlashTimer.gameObject.SetActive(false);
				if(m_TimerDisplay == null)
				{
					m_TimerDisplay = bkg.transform.FindChild("TimerImage").gameObject.GetComponentInChildren<Text>();
				}
				m_TimerDisplay.gameObject.SetActive(false);
				
				Button pause = bkg.transform.FindChild("Pause").gameObject.GetComponent<Button>();
				pause.gameObject.SetActive(false);
				Button share = bkg.transform.FindChild("Share").gameObject.GetComponent<Button>();
				share.gameObject.SetActive(false);

				m_ReferenceManager.m_Tut1.gameObject.SetActive(true);
				
				m_Score.gameObject.SetActive(false);
				// Any real pieces are destroyed and the grid dictionary emptied so only the
				// tutorial board is on screen.
				foreach (GamePiece p in m_GameGridManager.GetGamePieces().Values) 
				{
					UnityEngine.Object.Destroy(p.gameObject);	
				}
				m_GameGridManager.GetGamePieces().Clear();
				
				//Init tutorial here
				GameObject tutBkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				// Each tutorial child's key, position and level are recorded in the grid manager;
				// later tutorial states move pieces to these positions, and leaving STATE_TUT_END
				// restores every piece from them.
				for(int i = 0; i < tutBkg.transform.childCount; i++)
				{
					m_GameGridManager.SetTutorialPieces(tutBkg.transform.GetChild(i).gameObject.GetComponent<GamePiece>().m_PieceKey, tutBkg.transform.GetChild(i).gameObject.GetComponent<GamePiece>());
					m_GameGridManager.SetTutorialPositions(tutBkg.transform.GetChild(i).gameObject.GetComponent<GamePiece>().m_PieceKey, (Vector2)tutBkg.transform.GetChild(i).position);
					m_GameGridManager.SetTutorialPieceLevels(tutBkg.transform.GetChild(i).gameObject.GetComponent<GamePiece>().m_PieceKey, tutBkg.transform.GetChild(i).gameObject.GetComponent<GamePiece>().m_PieceLevel);
				}
				tutBkg.SetActive(true);
				// Chains straight into the first tutorial step.
				SetState(STATE_TUT_SELECT);
				break;
			}
			
			case STATE_TUT_SELECT:
			{
				// Starting the blink clock at 1.2 puts the first colour flip 1.2 seconds away.
				m_Timer = 1.2f;
				SetState(STATE_TUT_SELECT);
				break;
			}
			
			
			case STATE_TUT_MOVE:
			{
				// The cursor is placed on piece 15, the piece the player clicks to move the
				// selected piece onto it.
				GameObject cursor = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Cursor");
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				m_ReferenceManager.m_Tut2.gameObject.SetActive(true);
				
				cursor.transform.position = gp1.transform.position;
				cursor.SetActive(true);
				break;	
			}
			
			
			case STATE_TUT_DROP:
			{
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 20").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				// Piece 20 is placed 10 units above tutorial position 40 so the update case can
				// drop it into place.
				gp1.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[40] + new Vector2(0,10);
				gp2.GetComponent<Renderer>().material.color = Color.white;
				gp1.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp1.GetComponent<GamePiece>().UpdatePieceColor();
				// Piece 15 becomes level 2 to show the result of the first join, and both pieces
				// are deselected and recoloured.
				gp2.GetComponent<GamePiece>().m_PieceLevel = 2;
				gp2.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp2.GetComponent<GamePiece>().UpdatePieceColor();
						
				GameObject cursor = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Cursor");
				cursor.SetActive(false);
				
				break;
			}
			
			
			case STATE_TUT_SELECT2:
			{
				m_ReferenceManager.m_Tut3.gameObject.SetActive(true);
				break;
			}
			
			case STATE_TUT_MOVE2:
			{
				GameObject cursor = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Cursor");
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				
				// The cursor points at piece 18, the piece the update case waits for a click on.
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 18").gameObject;
				m_ReferenceManager.m_Tut4.gameObject.SetActive(true);
				
				cursor.transform.position = gp1.transform.position;
				cursor.SetActive(true);
				break;
			}
			
			case STATE_TUT_END:
			{
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				GameObject gp1 = bkg.transform.FindChild("GamePiece(Clone) 20").gameObject;
				GameObject gp2 = bkg.transform.FindChild("GamePiece(Clone) 21").gameObject;
				GameObject gp3 = bkg.transform.FindChild("GamePiece(Clone) 22").gameObject;
				GameObject gp4 = bkg.transform.FindChild("GamePiece(Clone) 10").gameObject;
				GameObject gp5 = bkg.transform.FindChild("GamePiece(Clone) 11").gameObject;
				GameObject gp6 = bkg.transform.FindChild("GamePiece(Clone) 16").gameObject;
				GameObject gp7 = bkg.transform.FindChild("GamePiece(Clone) 17").gameObject;
				GameObject gp8 = bkg.transform.FindChild("GamePiece(Clone) 15").gameObject;
				
				// All eight pieces are reinitialised; five are then raised 10 units above their
				// targets so the update case drops them in, while pieces 20, 21 and 22 move from
				// where they are.
				gp1.GetComponent<GamePiece>().InitGamePiece();
				gp2.GetComponent<GamePiece>().InitGamePiece();
				gp3.GetComponent<GamePiece>().InitGamePiece();
				gp4.GetComponent<GamePiece>().InitGamePiece();
				gp5.GetComponent<GamePiece>().InitGamePiece();
				gp6.GetComponent<GamePiece>().InitGamePiece();
				gp7.GetComponent<GamePiece>().InitGamePiece();
				gp8.GetComponent<GamePiece>().InitGamePiece();
				
				gp4.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[30] + new Vector2(0, 10);
				gp5.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[31] + new Vector2(0, 10);
				gp6.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[40] + new Vector2(0, 10);
				gp7.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[41] + new Vector2(0, 10);
				gp8.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[42] + new Vector2(0, 10);
				
				GameObject gp9 = bkg.transform.FindChild("GamePiece(Clone) 18").gameObject;
				gp9.GetComponent<GamePiece>().InitGamePiece();
				// Piece 18 becomes level 3, the result of the second join, and is drawn
				// unselected.
				gp9.GetComponent<GamePiece>().m_PieceLevel = 3;
				gp9.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp9.GetComponent<GamePiece>().UpdatePieceColor();
				
				// Every piece is set to white and deselected before UpdatePieceColor, so none
				// keeps the blink or selection colour.
				gp1.GetComponent<Renderer>().material.color = Color.white;
				gp2.GetComponent<Renderer>().material.color = Color.white;
				gp3.GetComponent<Renderer>().material.color = Color.white;
				gp4.GetComponent<Renderer>().material.color = Color.white;
				gp5.GetComponent<Renderer>().material.color = Color.white;
				gp6.GetComponent<Renderer>().material.color = Color.white;
				gp7.GetComponent<Renderer>().material.color = Color.white;
				gp8.GetComponent<Renderer>().material.color = Color.white;
				gp1.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp1.GetComponent<GamePiece>().UpdatePieceColor();
				gp2.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp2.GetComponent<GamePiece>().UpdatePieceColor();
				gp3.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp3.GetComponent<GamePiece>().UpdatePieceColor();
				gp4.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp4.GetComponent<GamePiece>().UpdatePieceColor();
				gp5.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp5.GetComponent<GamePiece>().UpdatePieceColor();
				gp6.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp6.GetComponent<GamePiece>().UpdatePieceColor();
				gp7.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp7.GetComponent<GamePiece>().UpdatePieceColor();
				gp8.GetComponent<GamePiece>().m_SelectedFlag = false;
				gp8.GetComponent<GamePiece>().UpdatePieceColor();

			// The cursor is hidden for the final drop.
			GameObject cursor = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Cursor");
			cursor.SetActive(false);
					
			break;
			}
			
			
			case STATE_TUT_FINISH:
			{
				m_ReferenceManager.m_TutOver.SetActive(true);
				break;
			}
			
			case STATE_MAIN_MENU:
			{
				GameObject menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "MainMenu");
				// Shows the sub-menu inside MainMenu by hiding the titles and main buttons and
				// showing the boards, achievements and OK buttons; leaving this state reverses
				// each change.
				menu.SetActive(true);
				//deactivate main menu screen
				m_ReferenceManager.m_Title1.gameObject.SetActive(false);
				m_ReferenceManager.m_Title2.gameObject.SetActive(false);
				
				//deactivate main menu buttons
				m_ReferenceManager.m_Gift.gameObject.SetActive(false);
				m_ReferenceManager.m_Play.gameObject.SetActive(false);
				m_ReferenceManager.m_Options.gameObject.SetActive(false);
				m_ReferenceManager.m_Leaderboards.gameObject.SetActive(false);

				
				//activate sub menu buttons
				m_ReferenceManager.m_Boards.gameObject.SetActive(true);
				m_ReferenceManager.m_Chieves.gameObject.SetActive(true);
				m_ReferenceManager.m_OK.gameObject.SetActive(true);
				
				break;
			}
			
			case STATE_QUIT:
			{
				GameObject quit = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "QuitPrompt");
				quit.SetActive(true);

				break;
			}
		}//switch (m_State)
	}//void overide EnterState();
	
	//exit specific state, called once per exiting the state
	//rear guard task executive method of the FSM
	public override void ExitState()
	{
		// The base class exit runs before the per-state cleanup below.
		base.ExitState ();
		switch (m_State)
		{
			case STATE_RANDOMISE:
			{
				break;	
			}
			case STATE_SPLASH_SCREEN:
			{
				// The splash is taken as index 0 of m_MenuScreenObjects here, while entry found it
				// by name, so that list must keep the splash screen first.
				GameObject menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects[0];
				if(menu.activeSelf)
				{
					menu.SetActive(false);
				}
				
				menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "Loading");
				// The loading overlay is found by name and hidden without checking whether it is
				// active.
				menu.SetActive(false);
				break;
			}
			
			case STATE_TITLE_SCREEN:
			{
				// Leaving the title hides whatever object sits at index 1 of m_MenuScreenObjects,
				// so that list order decides what is hidden.
				GameObject menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects[1];
					if(menu.activeSelf)
					{
						menu.SetActive(false);
					}
				break;
			}
			
			case STATE_OPTIONS:
			{
				GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
				if(options.activeSelf)
				{
					options.SetActive(false);
				}
				break;
			}
			
			
			case STATE_GAME_MODES:
			{
				GameObject menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "GameModesMenu");
				menu.SetActive(false);
				break;
			}
			
			case STATE_GAMEPLAY_MENU:
			{
				// Reverses STATE_GAMEPLAY_MENU entry: shows GameBkg and every piece and hides the
				// options screen.
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
				if(!bkg.activeSelf)
				{
					bkg.SetActive(true);
				}
				//enable all gp objects displayed from previous round
				foreach (GamePiece p in m_GameGridManager.GetGamePieces().Values)
				{
					if(!p.gameObject.activeSelf)
					{
						p.gameObject.SetActive(true);	
					}	
				}
				
				GameObject options = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "OptionsScreen");
				if(options.activeSelf)
				{
					options.SetActive(false);
				}

				break;
			}//GAMEPLAY MENU
			
			case STATE_ALIGN:
			{
				// Free cells built during the collapse are cleared once alignment is over, so the
				// next collapse rebuilds the list from the grid.
				m_GameGridManager.m_FreeCells.Clear();
				break;
			}
			
			case STATE_GAMEOVER:
			{
				//before restarting (ideally we would restart.home, not just restart) because the user might decide not to do so,
				//we disable the gameover objects
				//disable game over
				GameObject bkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "GameBkg");
				if(bkg.transform.FindChild("GameOver").gameObject.activeSelf)
				{
					bkg.transform.FindChild("GameOver").gameObject.SetActive(false);	
				}
				//disable play again
				if(bkg.transform.FindChild("PlayAgain").gameObject.activeSelf)
				{
					bkg.transform.FindChild("PlayAgain").gameObject.SetActive(false);	
				}
				break;
			}
			
			case STATE_TUT_SELECT:
			{
				
				// Each tutorial step hides on exit the hint it showed on entry.
				m_ReferenceManager.m_Tut1.gameObject.SetActive(false);
				break;
			}
			
			case STATE_TUT_MOVE:
			{
				
				m_ReferenceManager.m_Tut2.gameObject.SetActive(false);
								
				break;
			}

			case STATE_TUT_SELECT2:
			{
				
				m_ReferenceManager.m_Tut3.gameObject.SetActive(false);
				break;
			}
			
			case STATE_TUT_MOVE2:
			{
				
				m_ReferenceManager.m_Tut4.gameObject.SetActive(false);
				break;
			}
			
			case STATE_TUT_END:
			{
				
				// Restores every tutorial piece to the level and position recorded in
				// STATE_TUT_BKG, deselected and white, so the tutorial can start again from its
				// first layout.
				foreach(KeyValuePair<int,GamePiece> item in m_GameGridManager.GetTutorialPieces())
				{
					item.Value.InitGamePiece();
					item.Value.m_PieceLevel = (int)m_GameGridManager.GetTutorialPieceLevels()[item.Key];
					item.Value.m_SelectedFlag = false;
					item.Value.GetComponent<Renderer>().material.color = Color.white;
					item.Value.UpdatePieceColor();
					item.Value.transform.position = (Vector2)m_GameGridManager.GetTutorialPositions()[item.Key];
				}
				
				GameObject tutBkg = (GameObject)m_ReferenceManager.m_GameScreenObjects.Find (obj => obj.name == "Tutorial");
				tutBkg.SetActive(false);
								
				break;
			}
			
			case STATE_TUT_FINISH:
			{
				m_ReferenceManager.m_TutOver.SetActive(false);
								
				break;
			}

			case STATE_MAIN_MENU:
			{
				// Reverses STATE_MAIN_MENU entry, bringing back the titles and main buttons and
				// hiding the sub-menu buttons.
				GameObject menu = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "MainMenu");
				menu.SetActive(true);
				//activate main menu screen
				m_ReferenceManager.m_Title1.gameObject.SetActive(true);
				m_ReferenceManager.m_Title2.gameObject.SetActive(true);
				
				//activate main menu buttons
				m_ReferenceManager.m_Gift.gameObject.SetActive(true);
				m_ReferenceManager.m_Play.gameObject.SetActive(true);
				m_ReferenceManager.m_Options.gameObject.SetActive(true);
				m_ReferenceManager.m_Leaderboards.gameObject.SetActive(true);
				
				//deactivate sub menu buttons
				m_ReferenceManager.m_OK.gameObject.SetActive(false);
				m_ReferenceManager.m_Boards.gameObject.SetActive(false);
				m_ReferenceManager.m_Chieves.gameObject.SetActive(false);
				

				break;
			}
			
			case STATE_QUIT:
			{
				GameObject quit = (GameObject)m_ReferenceManager.m_MenuScreenObjects.Find (obj => obj.name == "QuitPrompt");
				quit.SetActive(false);

				break;
			}
			
		}//switch (m_State)

	}//void overide ExitState();

};//class GameStateMachine : BasicStateMachine
