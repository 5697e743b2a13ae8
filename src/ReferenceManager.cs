/*
 * Gathers inspector-assigned scene references and the public handlers that UI buttons call. Most
 * handlers turn an action into mode and state changes on the GameStateMachine. Leaving or
 * restarting a game first destroys every piece held by the GameGridManager. Purchase actions are
 * passed on to the ExampleWindow singleton, and the store handlers there write the public bool
 * flags kept here. Those flags are read and then reset by ExampleWindow's purchase methods.
 * Sharing and quitting go through Android Java calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Soomla.Store.Example;

/// <summary>
/// Holds 14 pairs of inspector-set colors, one unselected and one selected for each level; it has
/// no logic of its own.
/// </summary>
public class SimpleColorPicker : MonoBehaviour
{
    public Color m_ColorUnselectedLevel1;
    public Color m_ColorSelectedLevel1;

    public Color m_ColorUnselectedLevel2;
    public Color m_ColorSelectedLevel2;

    public Color m_ColorUnselectedLevel3;
    public Color m_ColorSelectedLevel3;

    public Color m_ColorUnselectedLevel4;
    public Color m_ColorSelectedLevel4;

    public Color m_ColorUnselectedLevel5;
    public Color m_ColorSelectedLevel5;

    public Color m_ColorUnselectedLevel6;
    public Color m_ColorSelectedLevel6;

    public Color m_ColorUnselectedLevel7;
    public Color m_ColorSelectedLevel7;

    public Color m_ColorUnselectedLevel8;
    public Color m_ColorSelectedLevel8;

    public Color m_ColorUnselectedLevel9;
    public Color m_ColorSelectedLevel9;

    public Color m_ColorUnselectedLevel10;
    public Color m_ColorSelectedLevel10;

    public Color m_ColorUnselectedLevel11;
    public Color m_ColorSelectedLevel11;

    public Color m_ColorUnselectedLevel12;
    public Color m_ColorSelectedLevel12;

    public Color m_ColorUnselectedLevel13;
    public Color m_ColorSelectedLevel13;

    public Color m_ColorUnselectedLevel14;
    public Color m_ColorSelectedLevel14;
}

public class ReferenceManager : g_SingletonMonoBehaviour<ReferenceManager>
{
    //for quick reference of various elements in the game
    //these can be called in any other script
   
    public List<Object> m_MenuScreenObjects = new List<Object>();
    public List<Object> m_GameScreenObjects = new List<Object>();

    public List<Sprite> m_PieceTextures = new List<Sprite>();
    public List<TextAsset> m_LanguagePacks = new List<TextAsset>();

    public TextAsset m_SpawningChance;
    public GameObject m_MenuRoot;
    public GameStateMachine m_TheStateMachine;
    public Text m_TimerDisplay;
    public Image m_ArcadeTimer;
    public Image m_FlashTimer;
    public Text m_ScoreText;
    public Text m_Tut1;
    public Text m_Tut2;
    public Text m_Tut3;
    public Text m_Tut4;
    public Button m_Boards;
    public Button m_Chieves;
    public Button m_Play;
    public Button m_Gift;
    public Text m_Title1;
    public Text m_Title2;
    public Button m_Options;
    public Button m_Leaderboards;
    public Button m_OK;
    public Button m_Pause;
    public Button m_Share;
    public Button m_NoAds;
    public GameObject m_TutOver;
    /// <summary>
    /// These flags are set true by ExampleWindow's store event handlers and reset to false by its
    /// RestorePurchasedItems and NoMoreAds. Being plain bools, they only record whether an event of
    /// each kind has happened since the last reset.
    /// </summary>
    public bool onMarketPurchaseStarted;
    public bool onMarketPurchase;
    public bool onMarketPurchaseCancelled;
    public bool onItemPurchaseStarted;
    public bool onItemPurchased;
    public bool onRestoreTransactionsStatrted;
    public bool onRestoreTransactionsFinished;
    public bool onUnexpectedError;

    /// <summary>
    /// Starts a normal-mode game. Unlike Restart, it neither destroys existing pieces nor resets
    /// the maximum level or spawning chance.
    /// </summary>
    public void SetStatePlay()
    {
        m_TheStateMachine.SetGameMode(g_Constants.MODE_NORMAL);
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_GENERATE_PIECES);
    }

    void Update()
    {
    }

    public void SetStateTitleScreen()
    {
        // The loop only destroys pieces and does not touch the dictionary; Clear runs after it,
        // because changing the dictionary during the foreach would throw
        // InvalidOperationException.
        foreach (GamePiece o in g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Values)
        {
            Destroy(o.gameObject);
        }

        g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Clear();
        m_TheStateMachine.SetGameplayFlag(false);
        // Mode, maximum level and spawning chance are all reset here, so a later start from the
        // title begins from the default setup.
        m_TheStateMachine.SetGameMode(g_Constants.MODE_NORMAL);
        m_TheStateMachine.SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
        m_TheStateMachine.ClearSpawningchance();

        m_TheStateMachine.SetState(g_Constants.GAME_STATE_TITLE);
    }

    public void OptionsScreen()
    {
        // One button serves two states: on the title screen it opens options, and while waiting
        // for a selection it pauses. In any other state it does nothing.
        switch (m_TheStateMachine.GetState())
        {
            case g_Constants.GAME_STATE_TITLE:
                SetStateOptions();   
                break;
            case g_Constants.GAME_STATE_WAIT_FOR_SEL:
                SetStatePause();       
                break;
        }
    }

    void SetStateOptions()
    {
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_OPTIONS_MENU);
    }

    void SetStatePause()
    {
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_IN_GAME_PAUSE);
    }

    public void SetStateSelectGameMode()
    {
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_SELECT_MODE);
    }

    public void Resume()
    {
        // Only normal mode clears the gameplay flag here; arcade and flash keep theirs.
        switch (m_TheStateMachine.GetGameMode())
        {
            case g_Constants.MODE_NORMAL:
                m_TheStateMachine.SetGameplayFlag(false);
                break;
        }

        // Options returns to the title, and pause returns to waiting for a selection. Any other
        // state is left unchanged.
        switch (m_TheStateMachine.GetState())
        {
            case g_Constants.GAME_STATE_OPTIONS_MENU:
                m_TheStateMachine.SetState(g_Constants.GAME_STATE_TITLE);  
                break;
            case g_Constants.GAME_STATE_IN_GAME_PAUSE:
                m_TheStateMachine.SetState(g_Constants.GAME_STATE_WAIT_FOR_SEL);
                break;      
        }
    }

    /// <summary>
    /// Tears down the board the same way as SetStateTitleScreen but keeps the current game mode,
    /// and goes straight back to piece generation.
    /// </summary>
    public void Restart()
    {
        foreach (GamePiece o in g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Values)
        {
            Destroy(o.gameObject);
        }

        g_SingletonMonoBehaviour<GameGridManager>.g_Instance.GetGamePieces().Clear();
        m_TheStateMachine.SetGameplayFlag(false);
        m_TheStateMachine.ClearSpawningchance();
        m_TheStateMachine.SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);

        m_TheStateMachine.SetState(g_Constants.GAME_STATE_GENERATE_PIECES);
    }

    /// <summary>
    /// Arcade and flash differ only in the mode set. Neither clears existing pieces or the spawning
    /// chance, and both reset the maximum level before generation.
    /// </summary>
    public void StartArcadeMode()
    {
        m_TheStateMachine.SetGameMode(g_Constants.MODE_ARCADE);
        m_TheStateMachine.SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_GENERATE_PIECES);
    }

    public void StartFlashMode()
    {
        m_TheStateMachine.SetGameMode(g_Constants.MODE_FLASH);
        m_TheStateMachine.SetMaxLevel(g_Constants.g_MaximumStartingPieceLevel);
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_GENERATE_PIECES);
    }

    /// <summary>
    /// Forwards to the ExampleWindow singleton, which returns without doing anything when there is
    /// no network.
    /// </summary>
    public void RestorePurchases()
    {
        g_SingletonMonoBehaviour<ExampleWindow>.g_Instance.RestorePurchasedItems();
    }

    public void RemoveAds()
    {
        g_SingletonMonoBehaviour<ExampleWindow>.g_Instance.NoMoreAds();
    }

    public void LogInWithFB()
    {
        // Builds an Android ACTION_SEND intent of type text/plain with subject and text extras.
        // setAction, setType and putExtra return the intent, hence Call<AndroidJavaObject>.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Get 12");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "https://play.google.com/store/apps/details?id=com.alleria.get12");

        // The intent has to be started from the current Unity activity, taken from
        // UnityPlayer.currentActivity, for the Android share chooser to open.
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }

    public void RateApp()
    {
        // Opens the app's store page in whatever handler the platform uses for the URL.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.alleria.get12");
    }

    public void BeginTutorial()
    {
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_TUTORIAL);
    }

    public void ToggleSound()
    {
        m_TheStateMachine.ToggleSoundSettings();
    }

    public void ToggleMusic()
    {
        m_TheStateMachine.ToggleMusicSettings();
    }

    public void SetStateGooglePlay()
    {
        m_TheStateMachine.SetState(g_Constants.GAME_STATE_GOOGLE_PLAY);
    }

    public void ShowBoards()
    {
        // The leaderboard and achievement UIs belong to the state machine's m_GooglePlay object;
        // these two methods only forward to it.
        m_TheStateMachine.m_GooglePlay.ShowLaderboards();
    }

    public void ShowChieves()
    {
        m_TheStateMachine.m_GooglePlay.ShowAchievements();
    }

    public void QuitGame()
    {
        // Gets the current Unity activity and passes it to a plugin Java helper whose finish call
        // closes the app.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject finisher = new AndroidJavaObject("com.tedrasoft.unityquitappandroid.ActivityUtils", jo);
        finisher.Call("finish");
    }

    public void CancelQuitGame()
    {
        // Calls Application.CancelQuit and then returns to the title through the GameStateMachine
        // singleton instead of m_TheStateMachine.
        Application.CancelQuit();
        g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.SetState(g_Constants.GAME_STATE_TITLE);
    }
}
