/*
 * Collects the game's shared settings in one struct: integer codes for the game states and modes,
 * key strings for stored preferences and UI lookups, store, leaderboard, achievement and ad
 * identifiers, and board layout values. Everything is constant except the layout fields. Those are
 * computed from Screen.width when the type is first initialized and are not updated afterwards.
 * The 5x5 table of piece positions is built from them, so it matches the screen width at that
 * moment only.
 */
using UnityEngine;

public struct g_Constants 
{
	//States
	public const int GAME_STATE_SPLASH = 0;
	public const int GAME_STATE_TITLE = 1;
	public const int GAME_STATE_SELECT_MODE = 2;
	public const int GAME_STATE_OPTIONS_MENU = 3;
	public const int GAME_STATE_TUTORIAL = 4;
	public const int GAME_STATE_TUTORIAL_SELECT_ONE = 5;
	public const int GAME_STATE_TUTORIAL_COLLAPSE_ONE = 6;
	public const int GAME_STATE_MIMIC_UPDATE_ONE = 7;
	public const int GAME_STATE_TUTORIAL_SELECT_TWO = 8;
	public const int GAME_STATE_TUTORIAL_COLLAPSE_TWO = 9;
	public const int GAME_STATE_MIMIC_UPDATE_TWO = 10;
	public const int GAME_STATE_TUTORIAL_DONE = 11;
	public const int GAME_STATE_GOOGLE_PLAY = 12;
	public const int GAME_STATE_PIECE_SELECTED = 13;
	public const int GAME_STATE_COLLAPSE_SELECTION = 14;
	public const int GAME_STATE_RESET_SELECTION = 15;
	public const int GAME_STATE_WAIT_FOR_RES_OR_COL = 16;
	public const int GAME_STATE_WAIT_FOR_SEL = 17;
	public const int GAME_STATE_TRANSLATE_PIECES = 18;
	public const int GAME_STATE_REGENERATE_PIECES = 19;
	public const int GAME_STATE_GENERATE_PIECES = 20;
	public const int GAME_STATE_CLEAR_COLLAPSED_SET = 21;
	public const int GAME_STATE_IN_GAME_PAUSE = 22;
	public const int GAME_STATE_GAME_OVER = 24;
	public const int GAME_STATE_CONFIRM_QUIT = 25;
	public const int GAME_STATE_MOVE_HOME = 26;
	//Mode
	public const int MODE_NORMAL = 0;
	public const int MODE_ARCADE = 1;
	public const int MODE_FLASH = 2;
	//Flags
	public const int ON = 1;
	public const int OFF = 0;
	//Preference Keys
	public const string SOUND_KEY = "g_SoundKey";
	public const string MUSIC_KEY = "g_MusicKey";
	public const string GET_FIVE = "g_GetFive";
	public const string GET_SIX = "g_GetSix";
	public const string GET_SEVEN = "g_GetSeven";
	public const string GET_EIGHT = "g_GetEight";
	public const string GET_NINE = "g_GetNine";
	public const string GET_TEN = "g_GetTen";
	public const string GET_ELEVEN = "g_GetEleven";
	public const string GET_TWELVE = "g_GetTwelve";
	public const string GET_THIRTEEN = "g_GetThirteen";
	public const string GET_FOURTEEN = "g_GetFourteen";

	public const string HIGH_SCORE = "g_HighScore";
	
	public const string NO_ADS = "g_NoAds";

	public const string g_SplashTimerKey = "SplashTimer";
	public const string g_TitleTimerKey = "TitleTimer";

	//Game Mode values
	public const float g_ArcadeTimer = 180.0f;
	public const float g_FlashTimer = 2.0f;
	
	//UI Component Keys
	public const string g_SplashScreenKey =  "SplashBackgroundImage";
	public const string g_MainMenuScreenKey = "MainMenuTitle";
	public const string g_ScoreScreenKey = "Score";
	public const string g_PowerUpExtendedScreenKey = "PowerUpInGameDisplayExtended";
	public const string g_PowerUpCollapsedScreenKey = "PowerUpInGameDisplayCollapsed";
	public const string g_GameOverPanelScreenKey = "GameOverPanel";
	public const string g_MarketScreenKey = "MarketScreen";
	public const string g_InfoScreenKey = "InfoScreenKey";
	public const string g_PlayButtonKey = "Play";
	public const string g_LeaderboardsButtonKey = "Leaderboards";
	public const string g_ExitButtonKey = "Exit";
	public const string g_MusicOnKey = "MusicToggleOn";
	public const string g_MusicOffKey = "MusicToggleOff";
	public const string g_AddItemKey = "Add";
	public const string g_RemoveItemKey = "Remove";
	public const string g_OKButtonKey = "Okay";
	
	public const string g_InAppNO_ADS_Key = "YOUR_NO_ADS_PRODUCT_ID";
	public const string g_InAppNO_ADS_Key_iOS = "NO_ADS";
	
	//LEADERBOARDS
	public const string g_LeaderBoardsGOOGLE_PLAY_Key = "YOUR_LEADERBOARD_ID";
	
	//ACHIEVEMENTS
	public const string g_A_GOOGLE_PLAY_GetFiveKey = "YOUR_ACHIEVEMENT_GET_FIVE_ID";
	public const string g_A_GOOGLE_PLAY_GetSixKey = "YOUR_ACHIEVEMENT_GET_SIX_ID";
	public const string g_A_GOOGLE_PLAY_GetSevenKey = "YOUR_ACHIEVEMENT_GET_SEVEN_ID";
	public const string g_A_GOOGLE_PLAY_GetEightKey = "YOUR_ACHIEVEMENT_GET_EIGHT_ID";
	public const string g_A_GOOGLE_PLAY_GetNineKey = "YOUR_ACHIEVEMENT_GET_NINE_ID";
	public const string g_A_GOOGLE_PLAY_GetTenKey = "YOUR_ACHIEVEMENT_GET_TEN_ID";
	public const string g_A_GOOGLE_PLAY_GetElevenKey = "YOUR_ACHIEVEMENT_GET_ELEVEN_ID";
	public const string g_A_GOOGLE_PLAY_GetTweleveKey = "YOUR_ACHIEVEMENT_GET_TWELVE_ID";
	public const string g_A_GOOGLE_PLAY_GetThirteenKey = "YOUR_ACHIEVEMENT_GET_THIRTEEN_ID";
	public const string g_A_GOOGLE_PLAY_GetFourteenKey = "YOUR_ACHIEVEMENT_GET_FOURTEEN_ID";
	
	//ADS
	public const string g_ADS_GOOGLE_BannerKey = "YOUR_ADMOB_BANNER_UNIT_ID";
	public const string g_ADS_GOOGLE_Interstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

	//Title Keys
	public const string g_TitleText1 = "GET";
	public const string g_TitleText2 = "12";
	
	//Generic Keys
	public const string g_GenericParentedTextKey = "Text";
	public const string g_TiteTextKey = "TitleText";

	public const float g_AnimationSpeed = 10f;
	/// <summary>
	/// Screen.width is an int, so each division truncates before conversion to float. For a width
	/// of 1080 this gives OffsetX 108, OffsetY -216, and PosX and PosY 216. A width of 1085 gives
	/// the same values, because the remainders are dropped. Vertical spacing is also derived from
	/// the width, so grid steps are equal in both directions.
	/// </summary>
	public static float g_OffsetX = Screen.width/10;
	public static float g_OffsetY = -Screen.width/5;
	public static float g_PosX = Screen.width/5;
	/// <summary>
	/// These four fields must stay above g_PiecePositions, because static initializers run in
	/// textual order. If the array were moved first, it would be built from zeros.
	/// </summary>
	public static float g_PosY = Screen.width/5;
	/// <summary>
	/// Rows times columns must equal the 25 hand-written entries in g_PiecePositions; raising
	/// either count without adding entries leaves the table too short.
	/// </summary>
	public const int g_NoRows = 5;
	public const int g_NoColumns = 5;
	public const int g_MinimumStartingPieceLevel = 1;
	public const int g_MaximumStartingPieceLevel = 4;
	/// <summary>
	/// The position table below is row-major, with index row*5+column counted from zero. Each x is
	/// (column+1)*PosX-OffsetX and each y is (row+1)*PosY-OffsetY; since OffsetY is negative, every
	/// row is shifted up by its size. For width 1080, index 0 is (108, 432) and index 24 is (972,
	/// 1296), so the columns span 10% to 90% of the width.
	/// </summary>
	public const float g_GamePieceScale = 5.5f;

	//Screen Board positions
	public static Vector2[] g_PiecePositions = new Vector2[]{
		new Vector2(1f*g_PosX-g_OffsetX,1f*g_PosY-g_OffsetY),
		new Vector2(2f*g_PosX-g_OffsetX,1f*g_PosY-g_OffsetY),
		new Vector2(3f*g_PosX-g_OffsetX,1f*g_PosY-g_OffsetY),
		new Vector2(4f*g_PosX-g_OffsetX,1f*g_PosY-g_OffsetY),
		new Vector2(5f*g_PosX-g_OffsetX,1f*g_PosY-g_OffsetY),
		new Vector2(1f*g_PosX-g_OffsetX,2f*g_PosY-g_OffsetY),
		new Vector2(2f*g_PosX-g_OffsetX,2f*g_PosY-g_OffsetY),
		new Vector2(3f*g_PosX-g_OffsetX,2f*g_PosY-g_OffsetY),
		new Vector2(4f*g_PosX-g_OffsetX,2f*g_PosY-g_OffsetY),
		new Vector2(5f*g_PosX-g_OffsetX,2f*g_PosY-g_OffsetY),
		new Vector2(1f*g_PosX-g_OffsetX,3f*g_PosY-g_OffsetY),
		new Vector2(2f*g_PosX-g_OffsetX,3f*g_PosY-g_OffsetY),
		new Vector2(3f*g_PosX-g_OffsetX,3f*g_PosY-g_OffsetY),
		new Vector2(4f*g_PosX-g_OffsetX,3f*g_PosY-g_OffsetY),
		new Vector2(5f*g_PosX-g_OffsetX,3f*g_PosY-g_OffsetY),
		new Vector2(1f*g_PosX-g_OffsetX,4f*g_PosY-g_OffsetY),
		new Vector2(2f*g_PosX-g_OffsetX,4f*g_PosY-g_OffsetY),
		new Vector2(3f*g_PosX-g_OffsetX,4f*g_PosY-g_OffsetY),
		new Vector2(4f*g_PosX-g_OffsetX,4f*g_PosY-g_OffsetY),
		new Vector2(5f*g_PosX-g_OffsetX,4f*g_PosY-g_OffsetY),
		new Vector2(1f*g_PosX-g_OffsetX,5f*g_PosY-g_OffsetY),
		new Vector2(2f*g_PosX-g_OffsetX,5f*g_PosY-g_OffsetY),
		new Vector2(3f*g_PosX-g_OffsetX,5f*g_PosY-g_OffsetY),
		new Vector2(4f*g_PosX-g_OffsetX,5f*g_PosY-g_OffsetY),
		new Vector2(5f*g_PosX-g_OffsetX,5f*g_PosY-g_OffsetY)
	};
}
