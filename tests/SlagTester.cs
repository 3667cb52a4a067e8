using System.Linq;
using UnityEngine;
using Xunit;

public class SlagTester
{
	[Fact]
	public void OppsettEnSpillerPerPlass()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X", "3 Y", "4 B");
		Assert.Equal(4, spill.Slag._Players.Count);
		foreach (Player p in spill.Slag._Players)
		{
			Assert.Equal(new[] { UnitType.Soldier, UnitType.Soldier, UnitType.Archer, UnitType.Archer }, p._Batalions.Select(b => b._unitType));
			Assert.All(p._Batalions, b => Assert.Equal(25, b.Levende()));
			Assert.Equal(100, spill.Slag._teamCount[p.ID]);
		}
		// Formasjonen er en fylt sirkel rundt markøren.
		Batalion første = spill.Slag._Players[0]._Batalions[0];
		Assert.All(første.troops, t => Assert.True((t.troopGO.transform.position - første.position).magnitude < 2));
	}

	[Fact]
	public void TurenFølgerFartenOgEierensPad()
	{
		Spill spill = Hjelp.Slag("1 A", "3 Y");
		ControllerScript1 slag = spill.Slag;
		Assert.Equal(8, slag.speedSorted.Count);
		Assert.Equal(slag.speedSorted.Select(s => s.intX).OrderBy(x => x), slag.speedSorted.Select(s => s.intX));
		Batalion først = spill.Tur();
		Assert.Equal(slag.speedSorted.Min(s => s.intX), først.ActionSpeed);
		// En annen pad flytter ikke markøren; eierens pad gjør det.
		int annen = slag._Players.First(p => p.ID != slag._curPlayer)._ControllerID;
		Vector3 før = først.position;
		spill.Kjør("axis " + annen + " L_XAxis 1 20");
		Assert.Equal(før, først.position);
		spill.Kjør("axis t L_XAxis 1 20", "press t A", "press t A");
		Assert.NotEqual(før, først.position);
		Assert.Equal(BattleStage.Action, først.battleStage);
		Assert.NotSame(først, spill.Tur());
	}

	[Fact]
	public void MarkørenHoldesInnenRekkevidde_BAvbryterHjulet()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		Batalion b = spill.Tur();
		spill.Kjør("axis t L_YAxis 1 200", "wait 120");
		Assert.InRange((b.position - b.Leder()).magnitude, 14, b.MaxDistance + 0.3f);
		spill.Kjør("press t A", "press t B", "wait 2");
		Assert.Same(b, spill.Tur());
		Assert.Equal(BattleStage.Planning, b.battleStage);
		spill.Kjør("press t A", "press t A");
		Assert.Equal(BattleStage.Action, b.battleStage);
	}

	[Fact]
	public void KlokkaLeverForSpillerenSomVenterFraRunde2()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		spill.Kjør("wait 900");
		Batalion b = spill.Tur();
		Assert.Equal(BattleStage.Planning, b.battleStage);
		spill.Runde(x => (null, false));
		Assert.False(spill.Slag._round1);
		b = spill.Tur();
		spill.Kjør("wait 640");
		Assert.Equal(BattleStage.Action, b.battleStage);
		Assert.Equal(BattleStance.Move, b._battleStance);
	}

	[Fact]
	public void HudViserMerkeTallOgKlokke()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		Batalion b = spill.Tur();
		string farge = b.player == 0 ? "red" : "blue";
		Assert.Equal(new[] { "Unit_" + farge + (b._unitType == UnitType.Archer ? "_bow" : "_sword"), "2", "5", "Clock_" + farge }, Engine.drawn.Select(d => d.Key).Take(4));
		// Viseren i spillerens farge kommer fra runde 2.
		Assert.DoesNotContain("Pointer_" + farge, Engine.drawn.Select(d => d.Key));
		spill.Runde(x => (null, false));
		farge = spill.Tur().player == 0 ? "red" : "blue";
		Assert.Contains("Pointer_" + farge, Engine.drawn.Select(d => d.Key));
	}
}
