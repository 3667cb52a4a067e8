/*
 * Plays whole rounds through Helpers.Round to check the action phase: marching, soldiers locking
 * on and fighting, arrows, refilling of formation slots, removal of empty battalions, the win
 * screen and the way back to the menu. Advance and Target set up the fights by aiming each of
 * player 1's battalions of one kind at the player 2 battalion with the same IDpos.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
	// Player 1's soldiers or archers advance on the same kind at player 2 for two rounds,
	// while player 2 stands in defence.
	static Game Advance(UnitType who)
	{
		Game game = Helpers.Battle("1 A", "2 X");
		// Two rounds are needed because each Aim keeps the marker at most 14 from the leader.
		for (int r = 0; r < 2; r++)
			game.Round(b => b.player == 0 && b._unitType == who ? (Target(game, b), false) : (null, b.player == 1));
		return game;
	}

	/// <summary>
	/// Matching IDpos pairs soldiers with soldiers and archers with archers, since both players
	/// have the same battalion order.
	/// </summary>
	static Vector3 Target(Game game, Batalion b) { return game.Battle._Players[1]._Batalions[b.IDpos].Leader(); }

	[Fact]
	public void ActionMarchesAndReturnsToPlanning()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		Batalion b = game.Turn();
		// Aims 5 units along x from the leader, then confirms with two A presses.
		game.Aim(b.Leader() + new Vector3(5, 0, 0));
		game.Run("press t A", "press t A");
		while (game.Battle.currentBattleStage == BattleStage.Planning) game.Run("press t A", "press t A");
		game.Run("wait 30");
		Assert.Equal(BattleStage.Action, game.Battle.currentBattleStage);
		// The marching battalion's first troop shows the Move animation.
		Assert.True(game.Battle._Players.First(p => p.ID == b.player)._Batalions[b.IDpos].troops[0].troopGO.GetComponentInChildren<Animator>().GetBool("Move"));
		// After 600 more frames the action is over: the battle is back in Planning for round 2 and
		// the leader stands within 1.5 of the marker.
		game.Run("wait 600");
		Assert.Equal(BattleStage.Planning, game.Battle.currentBattleStage);
		Assert.False(game.Battle._round1);
		Assert.True((b.Leader() - b.position).magnitude < 1.5f);
	}

	[Fact]
	public void SoldiersLockOntoTheEnemyAttackAndKill()
	{
		Game game = Advance(UnitType.Soldier);
		Batalion b = null;
		game.Round(x =>
		{
			// Being close to the enemy, the soldiers are already in Attack stance when their turn
			// comes, before any wheel choice.
			if (x.player == 0 && x._unitType == UnitType.Soldier) { game.Aim(Target(game, x)); b = x; Assert.Equal(BattleStance.Attack, x._battleStance); return (null, true); }
			return (null, x.player == 1);
		});
		Assert.Equal(BattleStance.Attack, b._battleStance);
		Player[] p = game.Battle._Players.ToArray();
		// Battalions 0 and 1 hold a side's 50 soldiers, so at most 49 left means each side lost
		// some.
		Assert.InRange(p[0]._Batalions[0].Alive() + p[0]._Batalions[1].Alive(), 0, 49);
		Assert.InRange(p[1]._Batalions[0].Alive() + p[1]._Batalions[1].Alive(), 0, 49);
		// A soldier whose target falls takes the next enemy in its regrowing sphere, so more than
		// half of the hundred soldiers fall.
		Assert.InRange(p.Sum(x => x._Batalions[0].Alive() + x._Batalions[1].Alive()), 0, 49);
		// _teamCount[1] keeps step with player 2's living troops.
		Assert.Equal(p[1]._Batalions.Sum(x => x.Alive()), game.Battle._teamCount[1]);
	}

	[Fact]
	public void ArrowsFlyAndHit_TheDeadFreeSlotsThatAreFilledAgain()
	{
		Game game = Advance(UnitType.Archer);
		game.Round(x => x.player == 0 && x._unitType == UnitType.Archer ? (Target(game, x), true) : (null, x.player == 1));
		Batalion target = game.Battle._Players[1]._Batalions[2];
		// Player 2's first archer battalion has lost troops to the arrows.
		Assert.True(target.Alive() < 25);
		// After 30 more frames every object tagged "arrow" is gone.
		game.Run("wait 30");
		Assert.Empty(GameObject.FindGameObjectsWithTag("arrow"));
		// Living troops hold the lowest slots of the formation.
		Assert.All(new[] { target, game.Battle._Players[1]._Batalions[3] }.Where(b => !b._isDead),
			b => Assert.Equal(Enumerable.Range(0, b.Alive()), b.troops.Where(t => !t._isDead).Select(t => t.posId).OrderBy(i => i)));
	}

	[Fact]
	public void EmptyBattalionIsRemoved_KnockedOutPlayerGivesAWinnerAndStartGoesToTheMenu()
	{
		// Slots 1 and 3: player IDs 0 and 2, with a gap.
		Game game = Helpers.Battle("1 A", "2 Y");
		// Two quiet rounds pass without any player being knocked out.
		game.Round(x => (null, false));
		game.Round(x => (null, false));
		Assert.DoesNotContain(true, game.Battle._lost);
		// _Players[1] is the second player, whose ID is 2.
		Player purple = game.Battle._Players[1];
		Batalion empty = purple._Batalions[0];
		foreach (TroopScript t in purple._Batalions.SelectMany(b => b.troops).Skip(3).Select(t => t.troopGO.GetComponent<TroopScript>()))
			t._hp = 0;
		// The next round settles the zero hit points: the battalion is marked dead, _lost is set
		// at player ID 2, and ID 0 becomes the winner.
		game.Round(x => (null, false));
		Assert.True(empty._isDead);
		Assert.True(game.Battle._lost[2]);
		Assert.Equal(0, game.Battle._winner);
		Assert.DoesNotContain(1, game.Battle.speedSorted.Select(s => s.intY));
		game.Run("wait 2");
		// The win screen is named by the player number, one above the ID, so ID 0 shows
		// Player1win.
		Assert.Contains("Player1win", Engine.drawn.Select(d => d.Key));
		// Start on pad 1 then loads scene 0 with the slot board closed.
		game.Run("press 1 Start", "wait 2");
		Assert.Equal(0, Engine.scene);
		Assert.False(game.MenuScript._start);
	}

	[Fact]
	public void SelectOnPad1MidBattleGoesToTheMenu()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		// Select on pad 2 does nothing, so the battle scene stays.
		game.Run("press 2 Select");
		Assert.Equal(1, Engine.scene);
		// Select on pad 1 leaves for the menu, where every slot is then free.
		game.Run("press 1 Select", "wait 2");
		Assert.Equal(0, Engine.scene);
		Assert.DoesNotContain(true, game.MenuScript._player);
	}
}
