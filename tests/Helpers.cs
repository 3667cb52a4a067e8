/*
 * Helpers for the tests: run pad commands through the start and play planning rounds the way a
 * player would.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Helpers
{
	public static void Run(this Game game, params string[] lines)
	{
		foreach (string line in lines) game.Command(line, TextWriter.Null);
	}

	// Opens the slot selection, lets each "pad button" take its slot, and starts the battle.
	public static Game Battle(params string[] slots)
	{
		Game game = new Game();
		game.Run("press 1 Start");
		foreach (string s in slots) game.Run("press " + s);
		game.Run("press " + slots[0].Split(' ')[0] + " Start", "wait 120");
		return game;
	}

	public static Batalion Turn(this Game game)
	{
		ControllerScript1 battle = game.Battle;
		return battle._Players.First(p => p.ID == battle._curPlayer)._Batalions[battle._curBat];
	}

	// Moves the marker towards the target (at most 14 from the leading troop) with the left stick.
	public static void Aim(this Game game, Vector3 target)
	{
		Batalion b = game.Turn();
		Vector3 leader = b.Leader();
		Vector3 d = target - leader;
		if (d.magnitude > 14) target = leader + d * (14 / d.magnitude);
		foreach (var (axis, v) in new[] { ("L_XAxis", target.x - b.position.x), ("L_YAxis", target.z - b.position.z) })
		{
			int n = (int)(Math.Abs(v) / 0.25f);
			float rest = Math.Abs(v) - n * 0.25f;
			if (n > 0) game.Run("axis t " + axis + " " + Math.Sign(v) + " " + n);
			if (rest > 0.001f) game.Run(FormattableString.Invariant($"axis t {axis} {Math.Sign(v) * Math.Sqrt(4 * rest)} 1"));
		}
		game.Run("wait 1");
	}

	// Plans each battalion when it has the turn: choice gives the target (or null) and whether the
	// wheel's right half (the action) or left half (Move) is chosen; then the battle goes through the action phase.
	public static void Round(this Game game, Func<Batalion, (Vector3? target, bool action)> choice)
	{
		for (int i = 0; i < 20 && game.Battle.currentBattleStage == BattleStage.Planning; i++)
		{
			var (target, action) = choice(game.Turn());
			if (target != null) game.Aim(target.Value);
			game.Run("press t A", "axis t L_XAxis " + (action ? 1 : -1) + " 2", "press t A", "wait 2");
		}
		for (int i = 0; i < 100 && game.Battle.currentBattleStage == BattleStage.Action; i++) game.Frames(10);
	}

	public static int Alive(this Batalion b) { return b.troops.Count(t => !t._isDead); }

	public static Vector3 Leader(this Batalion b) { return b.troops.First(t => !t._isDead).troopGO.transform.position; }
}
