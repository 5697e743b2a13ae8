using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the player does (the scene class, the frame loop) and plays it through the
/// player's commands. Pieces are named by grid key, row * 10 + column, row 0 at the bottom.
/// </summary>
public static class Game
{
	public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "get12-tests-" + Environment.ProcessId + ".txt");

	public static void Launch(bool keep_prefs = false, NetworkReachability network = NetworkReachability.ReachableViaLocalAreaNetwork)
	{
		if (!keep_prefs)
			File.Delete(Prefs);
		Engine.Echo = false;
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "src", "SpawningChance")))
			dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		Engine.Launch(Path.Combine(dir, "src"), Prefs, 1, network);
		Run(() => State == g_Constants.GAME_STATE_TITLE, 400);
	}

	public static GameStateMachine Machine
	{
		get { return g_SingletonMonoBehaviour<GameStateMachine>.g_Instance; }
	}

	public static Dictionary<int, GamePiece> Pieces
	{
		get { return GameGridManager.g_Instance.GetGamePieces(); }
	}

	public static int State
	{
		get { return Machine.GetState(); }
	}

	public static void Run(Func<bool> until, int max_frames = 2000)
	{
		for (int i = 0; i < max_frames && !until(); i++)
			Engine.RunFrame();
		Assert.True(until(), "not reached in " + max_frames + " frames; state " + State);
	}

	public static void Press(string button)
	{
		Assert.True(Engine.Press(button), button + " is not shown");
	}

	public static void StartGame(string mode)
	{
		Press("Play");
		Press(mode);
		Run(() => State == g_Constants.GAME_STATE_WAIT_FOR_SEL);
	}

	public static void TapKey(int key)
	{
		Vector2 p = g_Constants.g_PiecePositions[key / 10 * g_Constants.g_NoColumns + key % 10];
		Engine.Tap(p.x, p.y);
	}

	public static bool Shows(string line)
	{
		return Engine.Show().Contains(line);
	}

	public static bool Logged(string text)
	{
		return Engine.Output.Any(line => line.Contains(text));
	}

	public static void AssertNoErrors()
	{
		Assert.DoesNotContain(Engine.Output, line => line.Contains("Exception: "));
	}

	// Levels row by row from the bottom row; the pieces are recoloured as the game does.
	public static void SetLevels(params int[] levels)
	{
		for (int i = 0; i < levels.Length; i++)
		{
			GamePiece piece = Pieces[i / 5 * 10 + i % 5];
			piece.m_PieceLevel = levels[i];
			piece.UpdatePieceColor();
		}
	}

	// No two equal pieces touch.
	public static readonly int[] NoMoves = Enumerable.Range(0, 25).Select(i => 1 + (i / 5 + 2 * (i % 5)) % 5).ToArray();

	// The connected group of equal pieces around key, worked out apart from the game's own search.
	public static List<int> Group(int key)
	{
		List<int> group = new List<int> { key };
		for (int i = 0; i < group.Count; i++)
		{
			foreach (int next in new int[] { group[i] + 1, group[i] - 1, group[i] + 10, group[i] - 10 })
			{
				if (Pieces.ContainsKey(next) && !group.Contains(next) && Pieces[next].m_PieceLevel == Pieces[key].m_PieceLevel)
					group.Add(next);
			}
		}
		group.Sort();
		return group;
	}

	public static int AnyGroupKey()
	{
		return Pieces.Keys.First(key => Group(key).Count > 1);
	}

	// Ends the game from a board where no two equal pieces touch, through a pause and a resume.
	public static void EndGame()
	{
		SetLevels(NoMoves);
		Press("Pause");
		Press("Resume");
		Assert.Equal(g_Constants.GAME_STATE_GAME_OVER, State);
	}

	public static void Select(int key)
	{
		TapKey(key);
		Run(() => State == g_Constants.GAME_STATE_WAIT_FOR_RES_OR_COL);
	}

	// Selects the group at key and merges it there; play goes on or the game is over.
	public static void Merge(int key)
	{
		Select(key);
		TapKey(key);
		Run(() => State == g_Constants.GAME_STATE_WAIT_FOR_SEL || State == g_Constants.GAME_STATE_GAME_OVER);
	}
}
