/*
 * Connects the game to Google Play Games through Unity's Social API: it activates the platform,
 * signs the user in, posts the current score to a leaderboard and unlocks achievements. Init must
 * run before the other calls, because it makes Play Games the Social.Active platform that they
 * use. Each score or achievement post is wrapped in an action and passed to ReportSignedIn.
 * ReportSignedIn either runs the action at once or hands it to AuthentificateUser to run after
 * sign-in. Successful posts are mirrored in PlayerPrefs: the best score under g_HighScore, and a
 * flag of 1 under one key per achievement.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;


public class GooglePlayBehaviour: MonoBehaviour{

	/// <summary>
	/// Protected so that the component is created by Unity rather than with new.
	/// </summary>
	protected GooglePlayBehaviour()
	{ }

	public void Init(){
	
		// Registers Play Games as Social.Active, so the Social calls in this class reach Google
		// Play Games instead of Unity's default platform.
		PlayGamesPlatform.Activate ();	
	
	}
	
	
	
	/// <summary>
	/// Signs in in two steps: the local user first, then the active platform, only when the first
	/// step succeeds. Both callbacks run asynchronously; then runs once the attempt has answered,
	/// whatever its result.
	/// </summary>
	public void AuthentificateUser(System.Action then = null){
	
	
		// Offline, sign-in is skipped silently and then runs at once, unauthenticated.
		if(Application.internetReachability == NetworkReachability.NotReachable){
			print ("NO INTERNET CONNECTION!!!");
			if(then != null) then();
			return;
		}
	
		
        // When the local sign-in fails, then still runs, so a pending report is attempted without
        // authentication.
        Social.localUser.Authenticate((bool success) => {
            if (!success)
            {
                print("FAIL - LOCAL USER");
                if(then != null) then();
            }
			else if(success == true){
			print("SUCCESS - LOCAL USER");
			
				// The second step authenticates the same local user against the active platform.
				// On failure, only the platform object is printed for diagnosis.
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
				if(then != null) then();
			});
			}
		});
	}
	
	/// <summary>
	/// Authentication is asynchronous, so when the user is not signed in the report is sent once
	/// sign-in has answered.
	/// </summary>
	public void PostHighScore(){
	
        // The score is taken now, since a new round may reset it before the server answers.
        int score = g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.GetScore();
        // The closure captures score, so the value posted and the value compared with the stored
        // best are both the one read above. ReportScore takes a long, and the int converts
        // implicitly.
        System.Action report = () => Social.ReportScore(score, "YOUR_LEADERBOARD_ID",
            (bool success) => {
            if (!success)
            {
                // On failure, only diagnostic values are printed and PlayerPrefs is left
                // unchanged.
                print("POSTED !OK");
                print("YOUR_APP_ID");
                print(GameInfo.ApplicationIdInitialized());
            }
            else if(success == true){
                print("Posted OK");
                // The stored best becomes the maximum of itself and the posted score. For example,
                // with 120 stored, a post of 150 stores 150 and a post of 90 keeps 120. The first
                // successful post stores its score whatever the value.
                if (!PlayerPrefs.HasKey("g_HighScore"))
                {
                    PlayerPrefs.SetInt("g_HighScore", score);
                    
                }
                else
                {
                    if (PlayerPrefs.GetInt("g_HighScore") < score)
                    {
                        PlayerPrefs.SetInt("g_HighScore", score);

                    }
                }
            }
        });

		ReportSignedIn(report);
	}
	
	/// <summary>
	/// Runs report at once when the user is signed in; else signs in first and runs it once
	/// sign-in has answered.
	/// </summary>
	private void ReportSignedIn(System.Action report){
	
		// Either local user being unauthenticated triggers the full two-step sign-in, with report
		// as the continuation.
		if(Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false){
            AuthentificateUser(report);
        }
        else{
            report();
        }
	}
	
	
	/// <summary>
	/// With Social.ReportProgress, a progress of 100 marks the achievement as fully unlocked.
	/// </summary>
	public void PostAchievementGetFive() {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_FIVE", 100, (bool success) => {
            if (success)
            {
                // The key is written once. Later successful posts leave it at 1, and a failed post
                // never writes it.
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
        ReportSignedIn(report);
    }

    /// <summary>
    /// Same pattern as PostAchievementGetFive, with its own achievement ID and PlayerPrefs key.
    /// Each method from here to PostAchievementGetFourteen follows it.
    /// </summary>
    public void PostAchievementGetSix()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_SIX", 100, (bool success) => {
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
        ReportSignedIn(report);
    }

    public void PostAchievementGetSeven()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_SEVEN", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    public void PostAchievementGetEight()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_EIGHT", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    public void PostAchievementGetNine()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_NINE", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    public void PostAchievementGetTen()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_TEN", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    public void PostAchievementGetEleven()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_ELEVEN", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    /// <summary>
    /// Follows the same pattern. The method name and the key g_GetTwelve are spelled differently,
    /// so any code that reads the key must use the key's spelling.
    /// </summary>
    public void PostAchievementGetTweleve()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_TWELVE", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    public void PostAchievementGetThirteen()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_THIRTEEN", 100, (bool success) => {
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
        ReportSignedIn(report);
    }
    /// <summary>
    /// Last of the achievement posts; it stores its flag under g_GetFourteen.
    /// </summary>
    public void PostAchievementGetFourteen()
    {
        System.Action report = () => Social.ReportProgress("YOUR_ACHIEVEMENT_ID_GET_FOURTEEN", 100, (bool success) => {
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
        ReportSignedIn(report);
    }


	/// <summary>
	/// Sign-in started here is asynchronous and is not awaited, so ShowLeaderboardUI runs at once,
	/// before sign-in has answered.
	/// </summary>
	public void ShowLaderboards(){
	
		if(Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false){
            AuthentificateUser();
        }
		
        Social.ShowLeaderboardUI();
		
	}
	
	/// <summary>
	/// As in ShowLaderboards, the achievements UI is opened straight away, without waiting for any
	/// sign-in started here.
	/// </summary>
	public void ShowAchievements(){
	
		if(Social.localUser.authenticated == false || Social.Active.localUser.authenticated == false){
            AuthentificateUser();
        }
		
        Social.ShowAchievementsUI();
		
	}

}
