/*
 * Checks the battle scene that Helpers.Battle reaches through the menu: how players and battalions
 * are set up, the turn order by speed, steering the marker and its range limit, the planning clock
 * from round 2, and the HUD. Each test builds a fresh Game, drives it with pad commands through
 * Helpers, and reads the battle's fields and Engine.drawn directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	[Fact]
	public void SetupOfOnePlayerPerSlot()
	{
		// Four slots give four players.
		Game game = Helpers.Battle("1 A", "2 X", "3 Y", "4 B");
		Assert.Equal(4, game.Battle._Players.Count);
		foreach (Player p in game.Battle._Players)
		{
			Assert.Equal(new[] { UnitType.Soldier, UnitType.Soldier, UnitType.Archer, UnitType.Archer }, p._Batalions.Select(b => b._unitType));
			Assert.All(p._Batalions, b => Assert.Equal(25, b.Alive()));
			// Four battalions of 25 give each player 100 in _teamCount, which is indexed by player
			// ID.
			Assert.Equal(100, game.Battle._teamCount[p.ID]);
		}
		// The formation is a filled circle around the marker.
		Batalion first = game.Battle._Players[0]._Batalions[0];
		Assert.All(first.troops, t => Assert.True((t.troopGO.transform.position - first.position).magnitude < 2));
	}

	[Fact]
	public void TheTurnFollowsTheSpeedAndTheOwnersPad()
	{
		Game game = Helpers.Battle("1 A", "3 Y");
		ControllerScript1 battle = game.Battle;
		// Two players with four battalions each give 8 entries in speedSorted, and these must be
		// in ascending intX order.
		Assert.Equal(8, battle.speedSorted.Count);
		Assert.Equal(battle.speedSorted.Select(s => s.intX).OrderBy(x => x), battle.speedSorted.Select(s => s.intX));
		Batalion first = game.Turn();
		// The first turn goes to the battalion whose ActionSpeed equals the smallest intX, the
		// head of the sorted list.
		Assert.Equal(battle.speedSorted.Min(s => s.intX), first.ActionSpeed);
		// Another pad does not move the marker; the owner's pad does.
		int other = battle._Players.First(p => p.ID != battle._curPlayer)._ControllerID;
		Vector3 before = first.position;
		game.Run("axis " + other + " L_XAxis 1 20");
		Assert.Equal(before, first.position);
		// The "t" pad moves the marker where the other pad did not; then two A presses take the
		// battalion from Planning to Action.
		game.Run("axis t L_XAxis 1 20", "press t A", "press t A");
		Assert.NotEqual(before, first.position);
		Assert.Equal(BattleStage.Action, first.battleStage);
		// Once that battalion has acted, the turn passes to another battalion.
		Assert.NotSame(first, game.Turn());
	}

	[Fact]
	public void TheMarkerIsKeptWithinRange_BCancelsTheWheel()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		Batalion b = game.Turn();
		// 200 frames of full stick and then 120 idle frames push the marker hard; it must end
		// between 14 and MaxDistance (plus 0.3 leeway) from the leading troop.
		game.Run("axis t L_YAxis 1 200", "wait 120");
		Assert.InRange((b.position - b.Leader()).magnitude, 14, b.MaxDistance + 0.3f);
		// A opens the wheel and B closes it, so the same battalion keeps the turn and stays in
		// Planning.
		game.Run("press t A", "press t B", "wait 2");
		Assert.Same(b, game.Turn());
		Assert.Equal(BattleStage.Planning, b.battleStage);
		game.Run("press t A", "press t A");
		Assert.Equal(BattleStage.Action, b.battleStage);
	}

	[Fact]
	public void TheClockRunsForThePlayerWhoWaitsFromRound2()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		// 900 idle frames in round 1 leave the battalion in Planning, because the clock does not
		// run yet.
		game.Run("wait 900");
		Batalion b = game.Turn();
		Assert.Equal(BattleStage.Planning, b.battleStage);
		// A round with no target and the wheel's left half ends round 1.
		game.Round(x => (null, false));
		Assert.False(game.Battle._round1);
		b = game.Turn();
		// In round 2, 640 idle frames are enough for the clock to run out and force Action with
		// the Move stance.
		game.Run("wait 640");
		Assert.Equal(BattleStage.Action, b.battleStage);
		Assert.Equal(BattleStance.Move, b._battleStance);
	}

	[Fact]
	public void HudShowsEmblemDigitsAndClock()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		Batalion b = game.Turn();
		// Player 0 is drawn in red, and the other player in this two-player battle in blue.
		string colour = b.player == 0 ? "red" : "blue";
		// The first four HUD draws are the unit emblem (bow for archers, sword otherwise), the
		// digits of the battalion's 25 troops, and the clock.
		Assert.Equal(new[] { "Unit_" + colour + (b._unitType == UnitType.Archer ? "_bow" : "_sword"), "2", "5", "Clock_" + colour }, Engine.drawn.Select(d => d.Key).Take(4));
		// The pointer in the player's colour comes from round 2.
		Assert.DoesNotContain("Pointer_" + colour, Engine.drawn.Select(d => d.Key));
		game.Round(x => (null, false));
		colour = game.Turn().player == 0 ? "red" : "blue";
		Assert.Contains("Pointer_" + colour, Engine.drawn.Select(d => d.Key));
	}
}
