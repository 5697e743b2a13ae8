/*
 * Plays the game end to end through the Game helpers and checks the board, score, timers, menus
 * and saved prefs after moves. xUnit makes a new PlayTests for every test, so the constructor
 * relaunches the game with its prefs file deleted and the title reached, and Dispose then fails
 * the test if any logged line holds an exception. Boards are set up by writing piece levels
 * straight into the grid before tapping. Moves are taps on grid keys or buttons pressed by name,
 * and Game.Run steps frames until a state is reached, failing after a frame cap.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : System.IDisposable
{
	public PlayTests()
	{
		Game.Launch();
	}

	public void Dispose()
	{
		Game.AssertNoErrors();
	}

	[Fact]
	public void NormalGameFillsTheGridAtRest()
	{
		Game.StartGame("Normal");
		Assert.Equal(25, Game.Pieces.Count);
		Assert.All(Game.Pieces.Values, p => Assert.InRange(p.m_PieceLevel, 1, 4));
		// Keys map to g_PiecePositions by row * 5 + column, so key 32 is index 17. Both sides are
		// cut to Vector2, dropping z, and Assert.Equal goes through the stub's exact Equals, not
		// its approximate ==.
		Assert.All(Game.Pieces, p => Assert.Equal((Vector2)Camera.main.ScreenToWorldPoint(g_Constants.g_PiecePositions[p.Key / 10 * 5 + p.Key % 10]), (Vector2)p.Value.transform.position));
		Assert.True(Game.Shows("text Score: 0"));
		Assert.False(Game.Shows("button Normal"));
	}

	// A generated grid of one level fails the check and is drawn again from every level in the
	// spawning list.
	[Fact]
	public void AGridOfOneLevelIsDrawnAgain()
	{
		Game.Press("Play");
		// Starts play without a mode button. It must create all 25 pieces at once, since SetLevels
		// below indexes them before any frame runs.
		ReferenceManager.g_Instance.SetStatePlay();
		Game.SetLevels(Enumerable.Repeat(1, 25).ToArray());
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		Assert.Equal(new List<int> { 1, 2, 3, 4 }, Game.Pieces.Values.Select(p => p.m_PieceLevel).Distinct().OrderBy(l => l));
	}

	[Fact]
	public void TapSelectsTheWholeGroup()
	{
		Game.StartGame("Normal");
		Game.SetLevels(1, 1, 2, 3, 4,
		               2, 1, 1, 4, 3,
		               3, 2, 1, 3, 4,
		               4, 3, 2, 4, 3,
		               1, 4, 3, 2, 1);
		// Traced from the rows above: keys 0 and 1 in the bottom row, 11 and 12 above them, and 22
		// above 12 are level 1. Keys 10, 2, 21 and 13 are not level 1, so the group has five keys.
		Game.Select(0);
		Assert.Equal(new List<int> { 0, 1, 11, 12, 22 }, GameGridManager.g_Instance.m_PiecesToCollapse.Keys.OrderBy(k => k));
		Assert.All(GameGridManager.g_Instance.m_PiecesToCollapse.Values, p => Assert.True(p.m_SelectedFlag));
		// The flag count over the whole grid equals the group's five, so no other piece is marked.
		Assert.Equal(5, Game.Pieces.Values.Count(p => p.m_SelectedFlag));
	}

	[Fact]
	public void TapOnALoneOrNoPieceChangesNothing()
	{
		Game.StartGame("Normal");
		Game.SetLevels(Game.NoMoves);
		// NoMoves gives keys 43 and 44 levels 1 and 3. Copying 43 onto 44 leaves one pair at the
		// top right, while key 0 stays a lone piece.
		Game.Pieces[44].m_PieceLevel = Game.Pieces[43].m_PieceLevel;
		Game.TapKey(0);
		Engine.Tap(540, 1800);
		Engine.Wait(5);
		Assert.Equal(g_Constants.GAME_STATE_WAIT_FOR_SEL, Game.State);
		Assert.DoesNotContain(Game.Pieces.Values, p => p.m_SelectedFlag);
	}

	[Fact]
	public void MergeMakesOnePieceALevelHigherAndRefills()
	{
		Game.StartGame("Normal");
		Game.SetLevels(3, 3, 3, 1, 2,
		               1, 3, 2, 4, 1,
		               2, 1, 4, 2, 4,
		               1, 2, 1, 4, 2,
		               4, 1, 2, 1, 4);
		Game.Merge(1);
		// The group at key 1 is keys 0, 1 and 2 in the bottom row plus key 11 above key 1, all
		// level 3, so the score is 3 × 4 = 12.
		Assert.Equal(12, Game.Machine.GetScore());
		Assert.Equal(4, Game.Pieces[1].m_PieceLevel);
		Assert.Equal(25, Game.Pieces.Values.Count(p => p != null && p.gameObject.activeSelf));
		// the column above the merged pieces fell by one row
		Assert.Equal(1, Game.Pieces[0].m_PieceLevel);
		// Column 2 traced: key 2 was merged away, so the 2 at key 12 falls to key 2 and the 2 at
		// key 42 falls to key 32. In column 0, the 2 at key 20 lands on key 10.
		Assert.Equal(2, Game.Pieces[2].m_PieceLevel);
		Assert.Equal(2, Game.Pieces[10].m_PieceLevel);
		Assert.Equal(2, Game.Pieces[32].m_PieceLevel);
		Assert.Equal(25, Engine.Show().Count(line => line.StartsWith("piece ")));
		// the next collapse too lasts till the upper piece has come down onto the merge point
		Game.SetLevels(Game.NoMoves);
		// Keys 0 and 10 become the only pair, so merging at key 0 makes the upper piece fall onto
		// the merge point.
		Game.Pieces[10].m_PieceLevel = Game.Pieces[0].m_PieceLevel;
		GamePiece upper = Game.Pieces[10];
		Game.Select(0);
		Game.TapKey(0);
		// Stops at whichever comes first: the state leaving COLLAPSE_SELECTION, or the stub's
		// approximate == seeing the two pieces meet, with Pieces[0] read anew each frame. The next
		// assert fails if the state left first.
		Game.Run(() => Game.State != g_Constants.GAME_STATE_COLLAPSE_SELECTION || upper.transform.position == Game.Pieces[0].transform.position);
		Assert.Equal(g_Constants.GAME_STATE_COLLAPSE_SELECTION, Game.State);
	}

	[Fact]
	public void MergePastTheMaxLevelLoadsItsSpawningBlockAndPostsItsAchievement()
	{
		Game.StartGame("Normal");
		Game.SetLevels(Game.NoMoves);
		Game.Pieces[0].m_PieceLevel = 4;
		Game.Pieces[1].m_PieceLevel = 4;
		// NoMoves already gives key 11 level 1 + (1 + 2) % 5 = 4, so the merged group is keys 0, 1
		// and 11.
		Game.Merge(0);
		Assert.Equal(5, Game.Pieces[0].m_PieceLevel);
		Assert.Equal(5, Game.Machine.GetMaxLevel());
		Assert.Equal(new List<int> { 1, 2, 3, 4, 1 }, Game.Machine.GetSpawningChance());
		Assert.Equal(1, PlayerPrefs.GetInt(g_Constants.GET_FIVE));
		Assert.False(PlayerPrefs.HasKey(g_Constants.GET_SIX));
		// Social.Active is this program's Play Games class, whose Achievements map holds the
		// progress reported for each id.
		Assert.Equal(100, ((GooglePlayGames.PlayGamesPlatform)Social.Active).Achievements["YOUR_ACHIEVEMENT_ID_GET_FIVE"]);
	}

	// A long game with random groups and merge points: every merge takes the whole group, scores
	// its level times its size, and leaves a full grid at rest, until the game is over.
	[Fact]
	public void LongGameKeepsMergingAndRefilling()
	{
		// InitState replaces the stub's single shared generator, so every later Random.Range call,
		// the picks below included, follows seed 4.
		UnityEngine.Random.InitState(4);
		Game.StartGame("Normal");
		for (int merges = 0; merges < 60 && Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL; merges++)
		{
			List<int> keys = Game.Pieces.Keys.Where(k => Game.Group(k).Count > 1).ToList();
			List<int> group = Game.Group(keys[UnityEngine.Random.Range(0, keys.Count)]);
			int target = group[UnityEngine.Random.Range(0, group.Count)];
			// Worked out before the merge changes levels: for example, a level-2 target in a group
			// of 3 adds 6.
			int score = Game.Machine.GetScore() + Game.Pieces[target].m_PieceLevel * group.Count;
			Game.Select(target);
			Assert.Equal(group, GameGridManager.g_Instance.m_PiecesToCollapse.Keys.OrderBy(k => k));
			Game.TapKey(target);
			Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL || Game.State == g_Constants.GAME_STATE_GAME_OVER, 600);
			Assert.Equal(score, Game.Machine.GetScore());
			// The full grid is checked only while play goes on.
			if (Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL)
				Assert.Equal(25, Engine.Show().Count(line => line.StartsWith("piece ")));
		}
	}

	[Fact]
	public void TapOutsideTheSelectionCancelsIt()
	{
		Game.StartGame("Normal");
		Game.SetLevels(Game.NoMoves);
		// NoMoves gives keys 0 and 1 levels 1 and 3. Copying key 1 onto key 0 makes them the only
		// pair, and key 44 lies outside it.
		Game.Pieces[0].m_PieceLevel = Game.Pieces[1].m_PieceLevel;
		Game.Select(0);
		Game.TapKey(44);
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		Assert.Empty(GameGridManager.g_Instance.m_PiecesToCollapse);
		Assert.DoesNotContain(Game.Pieces.Values, p => p.m_SelectedFlag);
		// a touch selects and merges as a click does
		Vector2 p = g_Constants.g_PiecePositions[1];
		Engine.Touch(p.x, p.y);
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_RES_OR_COL);
		Engine.Touch(p.x, p.y);
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		// Key 1 is level 3, so merging the pair scores 3 × 2 = 6.
		Assert.Equal(Game.NoMoves[1] * 2, Game.Machine.GetScore());
	}

	[Fact]
	public void NoTwoEqualPiecesTouchingEndsTheGameAndPlayAgainStartsTheSameMode()
	{
		Game.StartGame("Arcade");
		Game.SetLevels(Game.NoMoves);
		// Key 34 is level 1 + (3 + 8) % 5 = 2 in NoMoves. Copying it to key 44 above leaves one
		// move, so the pause and resume keep play going.
		Game.Pieces[44].m_PieceLevel = Game.Pieces[34].m_PieceLevel;
		Game.Press("Pause");
		Game.Press("Resume");
		Assert.Equal(g_Constants.GAME_STATE_WAIT_FOR_SEL, Game.State);
		// EndGame writes NoMoves again, which removes that last pair.
		Game.EndGame();
		Assert.True(BkgChild("GameOver").activeSelf);
		Assert.DoesNotContain(Engine.Show(), line => line.StartsWith("piece "));
		Game.Press("PlayAgain");
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		Assert.Equal(g_Constants.MODE_ARCADE, Game.Machine.GetGameMode());
		Assert.False(BkgChild("GameOver").activeSelf);
		Assert.Equal(25, Engine.Show().Count(line => line.StartsWith("piece ")));
	}

	[Fact]
	public void ArcadeCountsDownThreeMinutesThenEndsTheGame()
	{
		Game.StartGame("Arcade");
		Assert.True(Game.Shows("text Timer: 03:00") || Game.Shows("text Timer: 02:59"));
		// At the stub's fixed 1/60 s a frame, 90 frames are 1.5 s.
		Engine.Wait(90);
		Assert.True(Game.Shows("text Timer: 02:58"));
		float fill = BkgChild("TimerImage").GetComponent<UnityEngine.UI.Image>().fillAmount;
		// A bar draining evenly over 180 s would stand near 1 - 1.5 / 180 ≈ 0.992 here.
		Assert.InRange(fill, 0.98f, 0.995f);
		Game.Run(() => Game.State == g_Constants.GAME_STATE_GAME_OVER, 180 * 60);
		Assert.Empty(Game.Pieces);
		Assert.DoesNotContain(Engine.Show(), line => line.StartsWith("piece "));
		Assert.True(Game.Shows("button PlayAgain"));
	}

	[Fact]
	public void FlashGivesTwoSecondsAMoveRefilledAfterEachMerge()
	{
		Game.StartGame("Flash");
		UnityEngine.UI.Image timer = BkgChild("TimerImageFlash").GetComponent<UnityEngine.UI.Image>();
		Assert.True(timer.gameObject.activeInHierarchy);
		Game.Merge(Game.AnyGroupKey());
		Engine.Wait(1);
		Assert.InRange(timer.fillAmount, 0.98f, 1f);
		// The cap of 2 * 60 + 2 frames is two seconds and two frames, within which the game must
		// end without a further move.
		Game.Run(() => Game.State == g_Constants.GAME_STATE_GAME_OVER, 2 * 60 + 2);
	}

	[Fact]
	public void PauseKeepsTheBoardAndTimeAndLeadsToResumeRestartOrHome()
	{
		Game.StartGame("Arcade");
		Engine.Wait(30);
		List<int> levels = Game.Pieces.Values.Select(p => p.m_PieceLevel).ToList();
		UnityEngine.UI.Image timer = BkgChild("TimerImage").GetComponent<UnityEngine.UI.Image>();
		float fill = timer.fillAmount;
		Game.Press("Pause");
		List<string> shown = Engine.Show();
		// xUnit's Subset takes the superset first, so all four buttons must be among the shown
		// lines.
		Assert.Subset(shown.ToHashSet(), new HashSet<string> { "button Hints", "button Home", "button Restart", "button Resume" });
		Assert.DoesNotContain("button Rate", shown);
		Assert.DoesNotContain("button RestorePurchase", shown);
		Assert.DoesNotContain(shown, line => line.StartsWith("piece "));
		Engine.Wait(120);
		Game.Press("Resume");
		Assert.Equal(g_Constants.GAME_STATE_WAIT_FOR_SEL, Game.State);
		Assert.Equal(levels, Game.Pieces.Values.Select(p => p.m_PieceLevel));
		// The two seconds paused above would take about 0.011 from a bar draining over 180 s, far
		// more than the 0.001 allowed.
		Assert.InRange(timer.fillAmount, fill - 0.001f, fill);
		GamePiece first = Game.Pieces[0];
		Game.Press("Pause");
		Game.Press("Restart");
		Game.Run(() => Game.State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
		// The stub's == counts a destroyed object as null, so Restart destroyed the old pieces.
		Assert.True(first == null);
		Assert.Equal(25, Engine.Show().Count(line => line.StartsWith("piece ")));
		Game.Press("Pause");
		Game.Press("Home");
		Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
		Assert.True(Game.Shows("button Play"));
		Assert.DoesNotContain(Engine.Show(), line => line.StartsWith("piece "));
	}

	[Fact]
	public void BackKeyLeadsEachScreenToTheTitleAndPauseToTheGame()
	{
		// Sends the back key and runs one frame, so the key is handled before the next check.
		System.Action back = () => { Engine.Back(); Engine.Wait(1); };
		back();
		Assert.True(Game.Shows("button Yes") && Game.Shows("button No") && !Game.Shows("button Play"));
		back();
		Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
		foreach (string screen in new string[] { "Options", "Leaderboards", "Play" })
		{
			Game.Press(screen);
			back();
			Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
			Assert.True(Game.Shows("button Play") && Game.Shows("button Gift"));
		}
		Game.StartGame("Normal");
		Game.Press("Pause");
		back();
		Assert.Equal(g_Constants.GAME_STATE_WAIT_FOR_SEL, Game.State);
		Assert.Equal(25, Engine.Show().Count(line => line.StartsWith("piece ")));
		back();
		Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
		Game.StartGame("Normal");
		// As in EndGame, the pause and resume below end the game on this board, so the last back
		// is pressed from game over.
		Game.SetLevels(Game.NoMoves);
		Game.Press("Pause");
		Game.Press("Resume");
		back();
		Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
	}

	[Fact]
	public void TutorialMergesTwiceThenEndsAndStartsAgainFromTheSameBoard()
	{
		// The second pass checks that the tutorial starts again from the same levels.
		for (int run = 0; run < 2; run++)
		{
			Game.Press("Options");
			Game.Press("Hints");
			Assert.True(Game.Shows("text Tut1: Tap a blinking piece"));
			Assert.Equal(1, Tutorial(15).m_PieceLevel);
			Assert.Equal(1, Tutorial(20).m_PieceLevel);
			TapTutorial(20);
			Assert.True(Game.Shows("text Tut2: Tap the marked piece to merge them"));
			TapTutorial(15);
			Engine.Wait(2);
			Assert.Equal(2, Tutorial(15).m_PieceLevel);
			Assert.Equal(g_Constants.GAME_STATE_TUTORIAL_SELECT_TWO, Game.State);
			TapTutorial(16);
			TapTutorial(18);
			Assert.Equal(3, Tutorial(18).m_PieceLevel);
			Engine.Wait(2);
			Assert.True(Game.Shows("button Done"));
			Game.Press("Done");
			Assert.Equal(g_Constants.GAME_STATE_TITLE, Game.State);
			Assert.Equal(2, Tutorial(16).m_PieceLevel);
		}
	}

	private static GamePiece Tutorial(int index)
	{
		// The tutorial pieces are direct children named "GamePiece(Clone) " plus the index.
		GameObject tutorial = (GameObject)ReferenceManager.g_Instance.m_GameScreenObjects.Find(o => o.name == "Tutorial");
		return tutorial.transform.FindChild("GamePiece(Clone) " + index).GetComponent<GamePiece>();
	}

	private static void TapTutorial(int index)
	{
		// Engine.Tap takes screen coordinates, so the world position goes through the main camera
		// first.
		Vector3 p = Camera.main.WorldToScreenPoint(Tutorial(index).transform.position);
		Engine.Tap(p.x, p.y);
	}

	private static GameObject BkgChild(string name)
	{
		GameObject bkg = (GameObject)ReferenceManager.g_Instance.m_GameScreenObjects.Find(o => o.name == "GameBkg");
		return bkg.transform.FindChild(name).gameObject;
	}
}
