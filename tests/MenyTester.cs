using System.Linq;
using UnityEngine;
using Xunit;

// Motoren er statisk, så testene kjører etter hverandre.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenyTester
{
	[Fact]
	public void StartÅpnerPlassvalget()
	{
		Spill spill = new Spill();
		Assert.Contains("Press start", Engine.drawn.Select(d => d.Key));
		AudioSource.played.Clear();
		spill.Kjør("press 3 Start");
		Assert.True(spill.MenyScript._start);
		Assert.Contains("Board", Engine.drawn.Select(d => d.Key));
		Assert.Contains("Main Menu:Meny1", AudioSource.played);
	}

	[Fact]
	public void PadTarBytterOgSlipperPlass()
	{
		Spill spill = new Spill();
		spill.Kjør("press 1 Start", "press 1 A", "press 2 A");
		MainMenuScript meny = spill.MenyScript;
		Assert.Equal(1, meny._controller[1]);
		Assert.Equal(0, meny._controller[2]);
		spill.Kjør("press 2 X", "press 2 Y");
		Assert.Equal(new[] { false, true, false, true, false }, meny._player);
		Assert.Equal(3, meny._controller[2]);
		spill.Kjør("press 2 Y");
		Assert.False(meny._player[3]);
		Assert.Equal(0, meny._controller[2]);
	}

	[Fact]
	public void SelectSlårAllePlasserAvOgPå()
	{
		Spill spill = new Spill();
		spill.Kjør("press 1 Start", "press 1 Select");
		Assert.True(spill.MenyScript._selectAll);
		Assert.True(spill.MenyScript._player.Skip(1).All(p => p));
		spill.Kjør("press 1 Select");
		Assert.False(spill.MenyScript._selectAll);
		Assert.DoesNotContain(true, spill.MenyScript._player);
	}

	[Fact]
	public void StartMedToPlasserStarterSlaget_MedEnGjørDenIngenting()
	{
		Spill spill = new Spill();
		spill.Kjør("press 1 Start", "press 1 A", "press 1 Start", "wait 30");
		Assert.Equal(0, Engine.scene);
		spill.Kjør("press 2 Y", "press 2 Start");
		Assert.True(Application.isLoadingLevel);
		Assert.Contains("07", Engine.drawn.Select(d => d.Key));
		spill.Kjør("wait 120");
		Assert.Equal(1, Engine.scene);
		Assert.NotNull(spill.MenyScript);
		Assert.Equal(new[] { 0, 2 }, spill.Slag._Players.Select(p => p.ID));
		Assert.Equal(new[] { 1, 2 }, spill.Slag._Players.Select(p => p._ControllerID));
	}
}
