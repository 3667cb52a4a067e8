using System.Linq;
using UnityEngine;
using Xunit;

public class KampTester
{
	// Spiller 1s soldater eller bueskyttere rykker fram mot samme slag hos spiller 2 i to runder,
	// mens spiller 2 står i forsvar.
	static Spill Framrykk(UnitType hvem)
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		for (int r = 0; r < 2; r++)
			spill.Runde(b => b.player == 0 && b._unitType == hvem ? (Mål(spill, b), false) : (null, b.player == 1));
		return spill;
	}

	static Vector3 Mål(Spill spill, Batalion b) { return spill.Slag._Players[1]._Batalions[b.IDpos].Leder(); }

	[Fact]
	public void HandlingMarsjererOgGårTilbakeTilPlanlegging()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		Batalion b = spill.Tur();
		spill.Sikt(b.Leder() + new Vector3(5, 0, 0));
		spill.Kjør("press t A", "press t A");
		while (spill.Slag.currentBattleStage == BattleStage.Planning) spill.Kjør("press t A", "press t A");
		spill.Kjør("wait 30");
		Assert.Equal(BattleStage.Action, spill.Slag.currentBattleStage);
		Assert.True(spill.Slag._Players.First(p => p.ID == b.player)._Batalions[b.IDpos].troops[0].troopGO.GetComponentInChildren<Animator>().GetBool("Move"));
		spill.Kjør("wait 600");
		Assert.Equal(BattleStage.Planning, spill.Slag.currentBattleStage);
		Assert.False(spill.Slag._round1);
		Assert.True((b.Leder() - b.position).magnitude < 1.5f);
	}

	[Fact]
	public void SoldaterLåserPåFiendenAngriperOgDreper()
	{
		Spill spill = Framrykk(UnitType.Soldier);
		Batalion b = null;
		spill.Runde(x =>
		{
			if (x.player == 0 && x._unitType == UnitType.Soldier) { spill.Sikt(Mål(spill, x)); b = x; Assert.Equal(BattleStance.Attack, x._battleStance); return (null, true); }
			return (null, x.player == 1);
		});
		Assert.Equal(BattleStance.Attack, b._battleStance);
		Player[] p = spill.Slag._Players.ToArray();
		Assert.InRange(p[0]._Batalions[0].Levende() + p[0]._Batalions[1].Levende(), 0, 49);
		Assert.InRange(p[1]._Batalions[0].Levende() + p[1]._Batalions[1].Levende(), 0, 49);
		Assert.Equal(p[1]._Batalions.Sum(x => x.Levende()), spill.Slag._teamCount[1]);
	}

	[Fact]
	public void PilerFlyrTreffer_DødeFrigirPlasserSomFyllesIgjen()
	{
		Spill spill = Framrykk(UnitType.Archer);
		spill.Runde(x => x.player == 0 && x._unitType == UnitType.Archer ? (Mål(spill, x), true) : (null, x.player == 1));
		Batalion mål = spill.Slag._Players[1]._Batalions[2];
		Assert.True(mål.Levende() < 25);
		spill.Kjør("wait 30");
		Assert.Empty(GameObject.FindGameObjectsWithTag("arrow"));
		// Levende tropper holder de laveste plassene i formasjonen.
		Assert.All(new[] { mål, spill.Slag._Players[1]._Batalions[3] }.Where(b => !b._isDead),
			b => Assert.Equal(Enumerable.Range(0, b.Levende()), b.troops.Where(t => !t._isDead).Select(t => t.posId).OrderBy(i => i)));
	}

	[Fact]
	public void TomBataljonFjernes_UtslåttSpillerGirVinnerOgStartTilMenyen()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		spill.Runde(x => (null, false));
		spill.Runde(x => (null, false));
		Player blå = spill.Slag._Players[1];
		Batalion tom = blå._Batalions[0];
		foreach (TroopScript t in blå._Batalions.SelectMany(b => b.troops).Skip(3).Select(t => t.troopGO.GetComponent<TroopScript>()))
			t._hp = 0;
		spill.Runde(x => (null, false));
		Assert.True(tom._isDead);
		Assert.True(spill.Slag._lost[1]);
		Assert.Equal(0, spill.Slag._winner);
		Assert.DoesNotContain(1, spill.Slag.speedSorted.Select(s => s.intY));
		spill.Kjør("wait 2");
		Assert.Contains("Player1win", Engine.drawn.Select(d => d.Key));
		spill.Kjør("press 1 Start", "wait 2");
		Assert.Equal(0, Engine.scene);
		Assert.False(spill.MenyScript._start);
	}

	[Fact]
	public void SelectPåPad1MidtISlagetGirMenyen()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		spill.Kjør("press 2 Select");
		Assert.Equal(1, Engine.scene);
		spill.Kjør("press 1 Select", "wait 2");
		Assert.Equal(0, Engine.scene);
		Assert.DoesNotContain(true, spill.MenyScript._player);
	}
}
