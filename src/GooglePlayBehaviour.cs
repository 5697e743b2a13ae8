using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;


/// <summary>
/// Wraps Play Games sign-in, score posting and achievements through Unity's Social API.
/// </summary>
public class GooglePlayBehaviour: MonoBehaviour{

	protected GooglePlayBehaviour()
	{ }

	/// <summary>
	/// Activate makes Play Games the Social.Active platform; call it before AuthentificateUser or
	/// Social calls go to Unity's default platform.
	/// </summary>
	public void Init(){
	
		PlayGamesPlatform.Activate ();	
	
	}
	
	
	
	/// <summary>
	/// Signs in in two steps: the local user first, then the active platform, only when the first
	/// step succeeds. Both callbacks run asynchronously.
	/// </summary>
	public void AuthentificateUser(){
	
	
		// Offline, sign-in is skipped silently and later posts proceed unauthenticated.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			print ("NO INTERNET CONNECTION!!!");
			return;
		}
	
		
        Social.localUser.Authenticate((bool success) => {
            if (!success)
            {
                print("FAIL - LOCAL USER");
            }
			else if(success == true){
			print("SUCCESS - LOCAL USER");
			
				Social.Active.Authenticate (Social.localUser, (bool authentification_success) => {
                if (!authentification_success)
                {
                    print("FAIL - USER");
                    print (Social.Active);
                }
				else if(authentification_success == true){
                    
					print("SUCCESS - USER");
					print (Social.Active);
				}
			});
			}
		});
	}
	
	/// <summary>
	/// Authentication is asynchronous, so the report below is sent before sign-in has finished and
	/// may fail on the first attempt.
	/// </summary>
	public void PostHighScore(){
	
		if(Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false){
            AuthentificateUser();
        }
		
				
        // The score is read again inside the callback, so it can differ from the posted value if
        // the game state changed meanwhile.
        Social.ReportScore(g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetScore(), "YOUR_LEADERBOARD_ID",
            (bool success) => {
            if (!success)
            {
                print("POSTED !OK");
                print("YOUR_APP_ID".ToString());
                print(GameInfo.ApplicationIdInitialized());
            }
            else if(success == true){
                print("Posted OK");
                // The local high score is stored only after the server accepted the post, and only
                // raised, never lowered; for example, a stored 120 stays 120 when 90 is posted.
                if (!PlayerPrefs.HasKey("g_HighScore"))
                {
                    PlayerPrefs.SetInt("g_HighScore", g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetScore());
                    
                }
                else
                {
                    if (PlayerPrefs.GetInt("g_HighScore") < g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetScore())
                    {
                        PlayerPrefs.SetInt("g_HighScore", g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetScore());

                    }
                }
            }
        });

				
	}
	
	
	/// <summary>
	/// Each PostAchievement method unlocks one achievement at 100 percent and sets a PlayerPrefs
	/// flag to 1 once on success; a failed post leaves the flag unset.
	/// </summary>
	public void PostAchievementGetFive() {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_FIVE", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetFive"))
                {
                    PlayerPrefs.SetInt("g_GetFive", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }

    public void PostAchievementGetSix()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_SIX", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetSix"))
                {
                    PlayerPrefs.SetInt("g_GetSix", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }

    public void PostAchievementGetSeven()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_SEVEN", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetSeven"))
                {
                    PlayerPrefs.SetInt("g_GetSeven", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetEight()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_EIGHT", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetEight"))
                {
                    PlayerPrefs.SetInt("g_GetEight", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetNine()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_NINE", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetNine"))
                {
                    PlayerPrefs.SetInt("g_GetNine", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetTen()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_TEN", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetTen"))
                {
                    PlayerPrefs.SetInt("g_GetTen", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetEleven()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_ELEVEN", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetEleven"))
                {
                    PlayerPrefs.SetInt("g_GetEleven", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetTweleve()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_TWELVE", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetTwelve"))
                {
                    PlayerPrefs.SetInt("g_GetTwelve", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetThirteen()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_THIRTEEN", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetThirteen"))
                {
                    PlayerPrefs.SetInt("g_GetThirteen", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }
    public void PostAchievementGetFourteen()
    {
        if (Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false)
        {
            AuthentificateUser();
        }
        Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_FOURTEEN", 100, (bool success) => {
            if (success)
            {
                if (!PlayerPrefs.HasKey("g_GetFourteen"))
                {
                    PlayerPrefs.SetInt("g_GetFourteen", 1);
                }
            }
            else
            {
                print("failed to post achievement");
            }
        });
    }


	/// <summary>
	/// The UI is shown even while sign-in is still pending.
	/// </summary>
	public void ShowLaderboards(){
	
		if(Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false){
            AuthentificateUser();
        }
		
        Social.ShowLeaderboardUI();
		
	}
	
	public void ShowAchievements(){
	
		if(Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false){
            AuthentificateUser();
        }
		
        Social.ShowAchievementsUI();
		
	}

}
