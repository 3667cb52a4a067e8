/*
 * Checks the battle's surroundings: clouds that drift and fade while Y is held, the troops'
 * animator flags when walking and fighting, and the sounds of the menu and the battle. Each test
 * reads Unity components of the scene objects or the AudioSource.played log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void CloudsDriftAndFadeInWhileYIsHeld()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		GameObject cloud = game.Battle._clouds[0];
		float x = cloud.transform.position.x;
		// Holding Y on pad 2 for 60 frames fades the first cloud in while it drifts; 60 frames
		// after release it has faded out again.
		game.Run("hold 2 Y 60");
		Assert.True(cloud.GetComponent<SpriteRenderer>().color.a > 0.9f);
		Assert.NotEqual(x, cloud.transform.position.x);
		game.Run("wait 60");
		Assert.True(cloud.GetComponent<SpriteRenderer>().color.a < 0.1f);
	}

	[Fact]
	public void TroopsAreAnimatedWhenTheyWalkAndFight()
	{
		Game game = Helpers.Battle("1 A", "2 X");
		Animator anim = game.Battle._Players[0]._Batalions[0].troops[0].troopGO.GetComponentInChildren<Animator>();
		Assert.False(anim.GetBool("Move"));
		// The first round marches player 1's battalions 10 units along negative z, and the second
		// sends its archers at the matching enemy battalions with the wheel's right half.
		game.Round(b => (b.player == 0 ? b.Leader() + new Vector3(0, 0, -10) : null, false));
		game.Round(b => (b.player == 0 && b._unitType == UnitType.Archer ? game.Battle._Players[1]._Batalions[b.IDpos].Leader() : null, true));
		// Battalion 2 is archers, and its first living troop has its Attack flag set.
		Assert.True(game.Battle._Players[0]._Batalions[2].troops.First(t => !t._isDead).troopGO.GetComponentInChildren<Animator>().GetBool("Attack"));
	}

	[Fact]
	public void SoundsPlayInTheMenuAndTheBattle()
	{
		Game game = new Game();
		AudioSource.played.Clear();
		// Pad 1 takes slot A and pad 2 takes slot X, then Start and 120 frames reach the battle.
		game.Run("press 1 Start", "press 1 A", "press 2 X", "press 1 Start", "wait 120");
		Assert.Contains("Main Menu:Menu0", AudioSource.played);
		Assert.Contains("Ambience:Ambience0", AudioSource.played);
		AudioSource.played.Clear();
		// A, the wheel's left half, then A on the turn owner's pad plays the Battle11 clip.
		game.Run("press t A", "axis t L_XAxis -1 2", "press t A");
		Assert.Contains("AudioController:Battle11", AudioSource.played);
		// The combat sound (clip 2) starts now and then while the battle goes on.
		AudioSource.played.Clear();
		game.Run("wait 600");
		Assert.Contains("AudioController:Battle2", AudioSource.played);
	}
}
