/*
 * BuildScene runs once as the game loads and makes every object the scripts need: a camera, one
 * manager object carrying the game's components, hidden templates, menu and game screens, and
 * blank sounds. It hands them to the ReferenceManager it adds, through that manager's fields and
 * through two lists whose order matters. Buttons call ReferenceManager methods through onClick
 * listeners. Make, MakeText and MakeButton each create one named object, set its active flag and
 * parent it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using Soomla.Store.Example;

/// <summary>
/// Builds the game's scene in code at launch: the objects the scripts look up by name, in their
/// plainest form, with blank art and sound. CameraSetup is added last, since its Awake starts the
/// state machine.
/// </summary>
public static class SceneSetup
{
	/// <summary>
	/// Unity calls this static method once at startup; with no load type given, it runs after the
	/// first scene has loaded.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	public static void BuildScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<SimpleColorPicker>();
		camera.transform.position = new Vector3(0, 0, -10);

		GameObject manager = new GameObject("GameManager");
		// Unity runs each component's Awake as it is added to this active object, which is before
		// any ReferenceManager field below is filled.
		manager.AddComponent<GameStateMachine>();
		manager.AddComponent<GameGridManager>();
		ReferenceManager rm = manager.AddComponent<ReferenceManager>();
		manager.AddComponent<InputProcessing>();
		manager.AddComponent<AdManager>();
		manager.AddComponent<GooglePlayBehaviour>();
		manager.AddComponent<ExampleWindow>();

		//templates for Resources.Load
		GameObject prefabs = Make("Prefabs", null, false);
		// Active itself but inactive in the hierarchy under Prefabs, so this GamePiece does not
		// run; copies made by Instantiate with no parent keep activeSelf true and so do run.
		GameObject piece = Make("GamePiece", prefabs.transform, true);
		piece.AddComponent<SpriteRenderer>();
		piece.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		piece.AddComponent<GamePiece>();
		GameObject label = Make("Text", piece.transform, true);
		label.AddComponent<TextMesh>();
		label.AddComponent<MeshRenderer>();
		Make("GamePiecePattern", prefabs.transform, true).AddComponent<SpriteRenderer>();

		foreach (string texture in new string[] { "PieceUnselected", "PieceSelected", "10", "11", "12", "13", "14" })
		{
			Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			sprite.name = texture;
			// The list order fixes each sprite's index: PieceUnselected is 0, PieceSelected 1, and
			// "10" to "14" are 2 to 6; only their names tell these blank sprites apart.
			rm.m_PieceTextures.Add(sprite);
		}
		// File.ReadAllText throws if the file is missing, which ends BuildScene here, so the menus
		// and CameraSetup are never made.
		rm.m_SpawningChance = new TextAsset(File.ReadAllText(Application.dataPath + "/SpawningChance/SpawningChance.xml"));

		//menu screens, in the order the state machine indexes them
		rm.m_MenuScreenObjects.Add(Make("SplashScreen", null, false));

		// MainMenu is the one screen made active; it is index 1 after the splash screen at 0, then
		// Loading 2, GameModesMenu 3, OptionsScreen 4, QuitPrompt 5, the three AudioSource objects
		// 6 to 8 and the three clips 9 to 11.
		GameObject menu = Make("MainMenu", null, true);
		rm.m_Title1 = MakeText("Text", menu.transform, "", true);
		rm.m_Title1.gameObject.AddComponent<SetTitleText>();
		rm.m_Title2 = MakeText("10", menu.transform, "", true);
		rm.m_Title2.gameObject.AddComponent<SetTitleText>();
		rm.m_Play = MakeButton("Play", menu.transform, rm.SetStateSelectGameMode, true);
		rm.m_Options = MakeButton("Options", menu.transform, rm.OptionsScreen, true);
		rm.m_Leaderboards = MakeButton("Leaderboards", menu.transform, rm.SetStateGooglePlay, true);
		rm.m_Gift = MakeButton("Gift", menu.transform, rm.RemoveAds, true);
		rm.m_Boards = MakeButton("Boards", menu.transform, rm.ShowBoards, false);
		rm.m_Chieves = MakeButton("Chieves", menu.transform, rm.ShowChieves, false);
		rm.m_OK = MakeButton("Okay", menu.transform, rm.SetStateTitleScreen, false);
		rm.m_MenuScreenObjects.Add(menu);

		GameObject loading = Make("Loading", null, false);
		loading.AddComponent<LoadingAnim>();
		for (int i = 1; i <= 12; i++)
		{
			// Instantiate puts the copy at the scene root, where it is active, so Unity runs its
			// GamePiece Awake before m_PieceLevel is set; parenting it under the inactive Loading
			// object then hides it.
			GameObject loading_piece = (GameObject)Object.Instantiate(piece, Vector2.zero, Quaternion.identity);
			loading_piece.GetComponent<GamePiece>().m_PieceLevel = i;
			loading_piece.transform.parent = loading.transform;
		}
		rm.m_MenuScreenObjects.Add(loading);

		GameObject modes = Make("GameModesMenu", null, false);
		MakeButton("Normal", modes.transform, rm.SetStatePlay, true);
		MakeButton("Arcade", modes.transform, rm.StartArcadeMode, true);
		MakeButton("Flash", modes.transform, rm.StartFlashMode, true);
		rm.m_MenuScreenObjects.Add(modes);

		GameObject options = Make("OptionsScreen", null, false);
		MakeButton("SoundOn", options.transform, rm.ToggleSound, true);
		MakeButton("SoundOff", options.transform, rm.ToggleSound, true);
		MakeButton("MusicOn", options.transform, rm.ToggleMusic, true);
		MakeButton("MusicOff", options.transform, rm.ToggleMusic, true);
		MakeButton("RestorePurchase", options.transform, rm.RestorePurchases, true);
		MakeButton("Rate", options.transform, rm.RateApp, true);
		MakeButton("Hints", options.transform, rm.BeginTutorial, true);
		MakeButton("Home", options.transform, rm.SetStateTitleScreen, true);
		MakeButton("Restart", options.transform, rm.Restart, true);
		rm.m_NoAds = MakeButton("NoAds", options.transform, rm.RemoveAds, true);
		MakeButton("Resume", options.transform, rm.Resume, true);
		rm.m_MenuScreenObjects.Add(options);

		GameObject quit = Make("QuitPrompt", null, false);
		MakeButton("Yes", quit.transform, rm.QuitGame, true);
		MakeButton("No", quit.transform, rm.CancelQuitGame, true);
		rm.m_MenuScreenObjects.Add(quit);

		foreach (string source in new string[] { "SoundSelect", "SoundCollapse", "Music" })
		{
			GameObject sound = Make(source, null, true);
			sound.AddComponent<AudioSource>();
			rm.m_MenuScreenObjects.Add(sound);
		}
		foreach (string clip in new string[] { "Select01", "Select02", "get12" })
		{
			// A one-sample mono 44100 Hz clip with no data written into it.
			rm.m_MenuScreenObjects.Add(AudioClip.Create(clip, 1, 1, 44100, false));
		}

		//game screens
		GameObject bkg = Make("GameBkg", null, false);
		GameObject timer = Make("TimerImage", bkg.transform, true);
		timer.AddComponent<Image>();
		rm.m_TimerDisplay = MakeText("Timer", timer.transform, "03:00", true);
		Make("TimerImageFlash", bkg.transform, true).AddComponent<Image>();
		Make("GameOver", bkg.transform, false);
		MakeButton("PlayAgain", bkg.transform, rm.Restart, false);
		rm.m_Pause = MakeButton("Pause", bkg.transform, rm.OptionsScreen, true);
		rm.m_Share = MakeButton("Share", bkg.transform, rm.LogInWithFB, true);
		rm.m_ScoreText = MakeText("Score", bkg.transform, "0", true);
		rm.m_Tut1 = MakeText("Tut1", bkg.transform, "Tap a blinking piece", false);
		rm.m_Tut2 = MakeText("Tut2", bkg.transform, "Tap the marked piece to merge them", false);
		rm.m_Tut3 = MakeText("Tut3", bkg.transform, "Tap a blinking piece", false);
		rm.m_Tut4 = MakeText("Tut4", bkg.transform, "Tap the marked piece to merge the group there", false);
		rm.m_TutOver = Make("TutorialOver", bkg.transform, false);
		MakeButton("Done", rm.m_TutOver.transform, rm.SetStateTitleScreen, true);
		rm.m_GameScreenObjects.Add(bkg);

		GameObject tutorial = Make("Tutorial", null, false);
		for (int i = 0; i < g_Constants.g_NoRows * g_Constants.g_NoColumns; i++)
		{
			// Row-major layout: for example, with five columns, i = 17 gives row 3, column 2.
			int row = i / g_Constants.g_NoColumns;
			int column = i % g_Constants.g_NoColumns;
			// Pieces sit 3 units apart, with column 2 and row 2 at x and y 0; the example piece
			// lands at (0, 3).
			GameObject tutorial_piece = (GameObject)Object.Instantiate(piece, new Vector2((column - 2) * 3, (row - 2) * 3), Quaternion.identity);
			tutorial_piece.name = "GamePiece(Clone) " + i;
			tutorial_piece.transform.localScale = new Vector3(g_Constants.g_GamePieceScale, g_Constants.g_GamePieceScale, 1);
			GamePiece game_piece = tutorial_piece.GetComponent<GamePiece>();
			// Row in the tens digit, column in the units: row 3, column 2 gives key 32, which
			// stays unique while there are fewer than ten columns.
			game_piece.m_PieceKey = row * 10 + column;
			//two level 1 pieces beside six level 2 pieces; the rest match none of their neighbours
			game_piece.m_PieceLevel = i == 15 || i == 20 ? 1 : i == 10 || i == 11 || (i >= 16 && i <= 18) ? 2 : 3 + (row + 2 * column) % 5;
			// The remaining pieces get levels 3 to 7 from 3 + (row + 2 * column) % 5; row 1,
			// column 2 gives 3 + 5 % 5 = 3. The label is set while the piece is still active at
			// the root, since Unity's GetComponentInChildren skips inactive objects by default.
			tutorial_piece.GetComponentInChildren<TextMesh>().text = game_piece.m_PieceLevel.ToString();
			tutorial_piece.transform.parent = tutorial.transform;
		}
		rm.m_GameScreenObjects.Add(tutorial);
		rm.m_GameScreenObjects.Add(Make("Cursor", null, false));

		camera.AddComponent<CameraSetup>();
	}

	private static GameObject Make(string name, Transform parent, bool active)
	{
		GameObject made = new GameObject(name);
		// The active flag is set before any component exists, so for an inactive object Unity
		// holds back each later component's Awake until the object is activated.
		made.SetActive(active);
		made.transform.parent = parent;
		return made;
	}

	private static Text MakeText(string name, Transform parent, string text, bool active)
	{
		Text made = Make(name, parent, active).AddComponent<Text>();
		made.text = text;
		return made;
	}

	private static Button MakeButton(string name, Transform parent, UnityAction call, bool active)
	{
		Button made = Make(name, parent, active).AddComponent<Button>();
		made.onClick.AddListener(call);
		return made;
	}
}
