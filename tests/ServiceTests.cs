/*
 * End-to-end xUnit tests drive the game through the Game and Engine helpers: each test starts from
 * a fresh launch, presses buttons or plays moves, then checks log lines, visible widgets and
 * PlayerPrefs values. Dispose runs after every test and fails it if any error was recorded, so a
 * test passes only when its own asserts and that error check both hold. Relaunch restarts with
 * stored prefs kept, which is how the sound, music, no-ads and high-score tests prove those
 * settings persist. Purchase and restore outcomes are steered through MarketStandIn before the
 * press that triggers them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so the constructor launch and the Dispose check wrap
/// every test separately.
/// </summary>
public class ServiceTests : IDisposable
{
	public ServiceTests()
	{
		Game.Launch();
	}

	public void Dispose()
	{
		Game.AssertNoErrors();
	}

	private static void Relaunch()
	{
		// keep_prefs: true lets values written before the restart still be read after it.
		Game.Launch(keep_prefs: true);
	}

	[Fact]
	public void LaunchShowsTheTitleAfterTheLoadingAnimation()
	{
		// Engine.Show lists the visible widgets in order, each as its kind followed by its label.
		Assert.True(Game.Logged("DONE_LOADING"));
		Assert.Equal(new List<string> { "button Play", "button Options", "button Leaderboards", "button Gift", "text Text: GET", "text 10: 12" }, Engine.Show());
	}

	[Fact]
	public void SoundIsOnAtFirstLaunchAndItsToggleIsKept()
	{
		Assert.Equal(1, PlayerPrefs.GetInt(g_Constants.SOUND_KEY));
		Game.Press("Options");
		// Only one of SoundOn and SoundOff is shown at a time; pressing SoundOn turns sound off
		// and flips SOUND_KEY from 1 to 0.
		Assert.True(Game.Shows("button SoundOn") && !Game.Shows("button SoundOff"));
		Game.Press("SoundOn");
		Assert.True(Game.Shows("button SoundOff") && !Game.Shows("button SoundOn"));
		Assert.Equal(0, PlayerPrefs.GetInt(g_Constants.SOUND_KEY));
		Relaunch();
		Game.Press("Options");
		Assert.True(Game.Shows("button SoundOff") && !Game.Shows("button SoundOn"));
		Game.Press("SoundOff");
		Assert.Equal(1, PlayerPrefs.GetInt(g_Constants.SOUND_KEY));
	}

	[Fact]
	public void SelectAndMergeSoundOnlyWhileSoundIsOn()
	{
		Game.StartGame("Normal");
		Game.Merge(Game.AnyGroupKey());
		Assert.True(Game.Logged("SOUND: SoundSelect plays Select01"));
		Assert.True(Game.Logged("SOUND: SoundCollapse plays Select02"));
		Game.Press("Pause");
		Game.Press("SoundOn");
		Game.Press("Resume");
		// Counting the output lines first means only lines produced by the second merge are
		// searched for SOUND entries.
		int lines = Engine.Output.Count;
		Game.Merge(Game.AnyGroupKey());
		Assert.DoesNotContain(Engine.Output.Skip(lines), line => line.StartsWith("SOUND"));
	}

	[Fact]
	public void MusicPlaysWhileItsKeyIsOneAndTheToggleIsKept()
	{
		AudioSource music = Game.Machine.m_MusicPlayer;
		Assert.True(music.isPlaying);
		Game.Press("Options");
		Game.Press("MusicOn");
		// Wait(1) gives the toggle time to take effect before the key and the player state are
		// checked.
		Engine.Wait(1);
		Assert.Equal(0, PlayerPrefs.GetInt(g_Constants.MUSIC_KEY));
		Assert.False(music.isPlaying);
		Relaunch();
		// The player is read again from Game.Machine because the relaunch sets the game up anew.
		Assert.False(Game.Machine.m_MusicPlayer.isPlaying);
		Game.Press("Options");
		Game.Press("MusicOff");
		Engine.Wait(1);
		Assert.True(Game.Machine.m_MusicPlayer.isPlaying);
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		Game.Press("Options");
		Game.Press("Rate");
		Assert.True(Game.Logged("OpenURL: https://play.google.com/store/apps/details?id=com.alleria.get12"));
	}

	[Fact]
	public void RemoveAdsBuysNothingFromTheUnpaidStore()
	{
		// With the market not paying, pressing NoAds stores no NO_ADS key, leaves a zero balance,
		// destroys no ad and keeps the button shown.
		Game.Press("Gift");
		Game.Press("Options");
		Game.Press("NoAds");
		Assert.False(PlayerPrefs.HasKey(g_Constants.NO_ADS));
		Assert.Equal(0, StoreInventory.GetItemBalance("com.alleria.get12.noads"));
		Assert.False(Game.Logged("destroyed"));
		Assert.True(Game.Shows("button NoAds"));
	}

	[Fact]
	public void RemoveAdsPaidByTheMarketEndsTheAds()
	{
		// Pays is set before the press so the purchase succeeds, which writes NO_ADS as 1,
		// destroys both ads and hides the button.
		MarketStandIn.Pays = true;
		Game.Press("Options");
		Game.Press("NoAds");
		Assert.Equal(1, PlayerPrefs.GetInt(g_Constants.NO_ADS));
		Assert.True(Game.Logged("AD: banner YOUR_BANNER_AD_UNIT_ID destroyed"));
		Assert.True(Game.Logged("AD: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID destroyed"));
		Assert.False(Game.Shows("button NoAds"));
		Relaunch();
		// With NO_ADS kept across the relaunch, no banner is logged and the game-over interstitial
		// is never shown.
		Assert.False(Game.Logged("AD: banner"));
		Game.StartGame("Normal");
		Game.EndGame();
		Assert.False(Game.Logged("shown"));
	}

	[Fact]
	public void RestorePurchasesGivesBackOnlyWhatWasBought()
	{
		Game.Press("Options");
		Game.Press("RestorePurchase");
		Assert.False(PlayerPrefs.HasKey(g_Constants.NO_ADS));
		Relaunch();
		// The first restore, with nothing owned, writes no key; only once the item is listed as
		// owned does restore set NO_ADS and destroy the banner.
		MarketStandIn.Owned.Add("com.alleria.get12.noads");
		Game.Press("Options");
		Game.Press("RestorePurchase");
		Assert.Equal(1, PlayerPrefs.GetInt(g_Constants.NO_ADS));
		Assert.True(Game.Logged("AD: banner YOUR_BANNER_AD_UNIT_ID destroyed"));
	}

	[Fact]
	public void AdsLoadAtLaunchAndTheInterstitialShowsAtGameOver()
	{
		Assert.True(Game.Logged("AD: banner YOUR_BANNER_AD_UNIT_ID loaded"));
		Assert.True(Game.Logged("AD: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded"));
		Game.StartGame("Normal");
		Game.EndGame();
		Assert.True(Game.Logged("AD: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown"));
	}

	[Fact]
	public void LeaderboardsMenuShowsBoardsAndAchievementsThenGoesBack()
	{
		Assert.True(Social.localUser.authenticated);
		Game.Press("Leaderboards");
		Assert.Equal(new List<string> { "button Boards", "button Chieves", "button Okay" }, Engine.Show());
		Game.Press("Boards");
		Assert.True(Game.Logged("LEADERBOARD: no scores"));
		Game.Press("Chieves");
		Assert.True(Game.Logged("ACHIEVEMENTS: none"));
		Game.Press("Okay");
		Assert.Equal(new List<string> { "button Play", "button Options", "button Leaderboards", "button Gift", "text Text: GET", "text 10: 12" }, Engine.Show());
	}

	[Fact]
	public void GameOverPostsTheScoreAndKeepsTheHighest()
	{
		Game.StartGame("Normal");
		Game.Merge(Game.AnyGroupKey());
		int score = Game.Machine.GetScore();
		Assert.True(score > 0);
		Game.EndGame();
		Assert.Equal(score, PlayerPrefs.GetInt(g_Constants.HIGH_SCORE));
		Game.Press("PlayAgain");
		// The second game reaches the selection state and is then ended without a merge, so both
		// the stored high score and the leaderboard entry must still equal the first game's score.
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		Game.EndGame();
		Assert.Equal(score, PlayerPrefs.GetInt(g_Constants.HIGH_SCORE));
		Assert.Equal(score, ((PlayGamesPlatform)Social.Active).Scores["YOUR_LEADERBOARD_ID"]);
	}

	[Fact]
	public void ShareStartsAnAndroidShareIntent()
	{
		Game.StartGame("Normal");
		Game.Press("Share");
		Assert.True(Game.Logged("startActivity: android.content.Intent setAction(android.content.Intent.ACTION_SEND) setType(text/plain) " +
			"putExtra(android.content.Intent.EXTRA_SUBJECT, Get 12) putExtra(android.content.Intent.EXTRA_TEXT, https://play.google.com/store/apps/details?id=com.alleria.get12)"));
	}

	[Fact]
	public void QuitPromptYesClosesTheAppAndNoGoesBack()
	{
		// Back opens the quit prompt; No returns to the title with the engine still running, and
		// Yes finishes it.
		Engine.Back();
		Engine.Wait(1);
		Game.Press("No");
		Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
		Assert.False(Engine.Finished);
		Engine.Back();
		Engine.Wait(1);
		Game.Press("Yes");
		Assert.True(Engine.Finished);
	}

	[Fact]
	public void StoreStartsWithTheGamesGoodsAndTheirAffordability()
	{
		Assert.True(SoomlaStore.s_Initialized());
		Assert.Equal(new List<string> { "com.alleria.get12.noads" }, StoreInfo.Goods.Select(good => good.ItemId));
		// Reflection reads the private itemsAffordability field of the example window's instance.
		var affordability = (Dictionary<string, bool>)typeof(Soomla.Store.Example.ExampleWindow)
			.GetField("itemsAffordability", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.GetValue(Soomla.Store.Example.ExampleWindow.s_Instance);
		Assert.False(affordability["com.alleria.get12.noads"]);
	}

	[Fact]
	public void WithoutNetworkNoAdsNoSignInNoStoreAndNoPostedScoreTillItIsBack()
	{
		// This launches again, offline, on top of the constructor's launch.
		Game.Launch(network: NetworkReachability.NotReachable);
		Assert.False(Game.Logged("AD: "));
		Assert.False(Social.localUser.authenticated);
		Assert.False(SoomlaStore.s_Initialized());
		Game.Press("Gift");
		Assert.False(SoomlaStore.s_Initialized());
		Game.StartGame("Normal");
		Game.Merge(Game.AnyGroupKey());
		Game.EndGame();
		// Offline, the score post fails, it is logged as POSTED !OK, and no high score is stored.
		Assert.True(Game.Logged("POSTED !OK"));
		Assert.False(PlayerPrefs.HasKey(g_Constants.HIGH_SCORE));
		// back online, the next game over signs in and posts once sign-in has answered
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Game.Press("PlayAgain");
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		// Giving pieces 0 and 1 the same level makes group 0 mergeable, and that merge yields the
		// high score of 2 asserted below; Wait(2) lets sign-in answer before the post stores it.
		Game.SetLevels(Game.NoMoves);
		Game.Pieces[1].m_PieceLevel = Game.Pieces[0].m_PieceLevel;
		Game.Merge(0);
		Game.EndGame();
		Engine.Wait(2);
		Assert.Equal(2, PlayerPrefs.GetInt(g_Constants.HIGH_SCORE));
	}

	[Fact]
	public void SplitInPartsCutsTheLastPartShortAndRefusesBadInput()
	{
		// Seven characters in parts of 3 give abc, def and g. ToList enumerates the result, so the
		// argument exceptions surface even if the checks only run on enumeration.
		Assert.Equal(new[] { "abc", "def", "g" }, "abcdefg".SplitInParts(3));
		Assert.Throws<ArgumentNullException>(() => ((string)null).SplitInParts(2).ToList());
		Assert.Throws<ArgumentException>(() => "abc".SplitInParts(0).ToList());
	}
}
