using System.Linq;
using UnityEngine;
using Xunit;

public class VerdenTester
{
	[Fact]
	public void SkyerDriverOgTonesInnMensYHoldes()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		GameObject sky = spill.Slag._clouds[0];
		float x = sky.transform.position.x;
		spill.Kjør("hold 2 Y 60");
		Assert.True(sky.GetComponent<SpriteRenderer>().color.a > 0.9f);
		Assert.NotEqual(x, sky.transform.position.x);
		spill.Kjør("wait 60");
		Assert.True(sky.GetComponent<SpriteRenderer>().color.a < 0.1f);
	}

	[Fact]
	public void TroppeneAnimeresNårDeGårOgSlåss()
	{
		Spill spill = Hjelp.Slag("1 A", "2 X");
		Animator anim = spill.Slag._Players[0]._Batalions[0].troops[0].troopGO.GetComponentInChildren<Animator>();
		Assert.False(anim.GetBool("Move"));
		spill.Runde(b => (b.player == 0 ? b.Leder() + new Vector3(0, 0, -10) : null, false));
		spill.Runde(b => (b.player == 0 && b._unitType == UnitType.Archer ? spill.Slag._Players[1]._Batalions[b.IDpos].Leder() : null, true));
		Assert.True(spill.Slag._Players[0]._Batalions[2].troops.First(t => !t._isDead).troopGO.GetComponentInChildren<Animator>().GetBool("Attack"));
	}

	[Fact]
	public void LyderSpillesIMenyenOgSlaget()
	{
		Spill spill = new Spill();
		AudioSource.played.Clear();
		spill.Kjør("press 1 Start", "press 1 A", "press 2 X", "press 1 Start", "wait 120");
		Assert.Contains("Main Menu:Meny0", AudioSource.played);
		Assert.Contains("Ambience:Ambience0", AudioSource.played);
		AudioSource.played.Clear();
		spill.Kjør("press t A", "axis t L_XAxis -1 2", "press t A");
		Assert.Contains("AudioController:Kamp11", AudioSource.played);
	}
}
