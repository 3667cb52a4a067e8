/*
 * Checks the start menu driven by pad presses. Start opens the slot board, a face button takes,
 * switches or releases a slot, Select toggles every slot, and Start loads the battle once two
 * slots are taken. The tests read MainMenuScript fields, where _player is indexed by slot and
 * _controller by pad.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
	[Fact]
	public void StartOpensTheSlotSelection()
	{
		Game game = new Game();
		Assert.Contains("Press start", Engine.drawn.Select(d => d.Key));
		// The log is cleared so that only sounds from the Start press are seen.
		AudioSource.played.Clear();
		game.Run("press 3 Start");
		Assert.True(game.MenuScript._start);
		Assert.Contains("Board", Engine.drawn.Select(d => d.Key));
		Assert.Contains("Main Menu:Menu1", AudioSource.played);
	}

	[Fact]
	public void PadTakesSwitchesAndReleasesASlot()
	{
		Game game = new Game();
		// Pad 2's A finds slot 1 already taken by pad 1, so pad 2 gets nothing; _controller holds
		// each pad's slot, with 0 for none.
		game.Run("press 1 Start", "press 1 A", "press 2 A");
		MainMenuScript menu = game.MenuScript;
		Assert.Equal(1, menu._controller[1]);
		Assert.Equal(0, menu._controller[2]);
		// X takes slot 2 and Y then moves pad 2 to slot 3, freeing slot 2; index 0 of _player
		// stays unused.
		game.Run("press 2 X", "press 2 Y");
		Assert.Equal(new[] { false, true, false, true, false }, menu._player);
		Assert.Equal(3, menu._controller[2]);
		// Pressing the button of one's own slot again releases it.
		game.Run("press 2 Y");
		Assert.False(menu._player[3]);
		Assert.Equal(0, menu._controller[2]);
	}

	[Fact]
	public void SelectTurnsAllSlotsOnAndOff()
	{
		Game game = new Game();
		game.Run("press 1 Start", "press 1 Select");
		Assert.True(game.MenuScript._selectAll);
		// Select fills slots 1 to 4.
		Assert.True(game.MenuScript._player.Skip(1).All(p => p));
		game.Run("press 1 Select");
		Assert.False(game.MenuScript._selectAll);
		Assert.DoesNotContain(true, game.MenuScript._player);
	}

	[Fact]
	public void StartWithTwoSlotsStartsTheBattle_WithOneItDoesNothing()
	{
		Game game = new Game();
		// With only slot 1 taken, Start stays in scene 0.
		game.Run("press 1 Start", "press 1 A", "press 1 Start", "wait 30");
		Assert.Equal(0, Engine.scene);
		game.Run("press 2 Y", "press 2 Start");
		Assert.True(Application.isLoadingLevel);
		Assert.Contains("07", Engine.drawn.Select(d => d.Key));
		game.Run("wait 120");
		// After 120 frames battle scene 1 is up, and the menu script is still reachable.
		Assert.Equal(1, Engine.scene);
		Assert.NotNull(game.MenuScript);
		// Player IDs are the slot numbers minus one (slots 1 and 3), and the controller IDs are
		// the pads.
		Assert.Equal(new[] { 0, 2 }, game.Battle._Players.Select(p => p.ID));
		Assert.Equal(new[] { 1, 2 }, game.Battle._Players.Select(p => p._ControllerID));
	}
}
