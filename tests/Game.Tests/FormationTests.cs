/*
 * Checks that in a two-player game on one device each side picks a formation in turn before the
 * flick-off. The pieces jump to each preset as it is clicked, and pressing OK with nothing chosen
 * for player two keeps its window up.
 */
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class FormationTests {
	static Game game { get { return GameController.currentGame; } }

	static void AssertPiecesIn(Team.Preset preset, Player side) {
		// Player two's preset is asked for with flip set to true, so its pieces are compared with
		// the mirrored positions.
		bool flip = side == game.player2;
		Team team = Team.GetPreset(preset, flip);
		var pieces = flip ? GameController.GetPlayer2PlayerPieces() : GameController.GetPlayer1PlayerPieces();
		// Only the first ten pieces are compared, each against the preset position with the same
		// index.
		for (int i = 0; i < 10; i++) Assert.Equal(team.positions[i], pieces[i].transform.position);
	}

	[Fact]
	public void EachHumanSideChoosesItsFormationBeforeTheFlickOff() {
		Play.Menu();
		Play.Do("click Two players", "wait 1", "click On this device", "wait 1");
		Play.Showing("Player 1: choose a formation", "4-3-2-1", "3-2-3-2", "2-1-4-3");
		Play.NotShowing(Localization.Text("splash-flickoff"));
		Play.Do("click 3-2-3-2", "wait 0.5");
		AssertPiecesIn(Team.Preset._3232, game.player1);
		Play.Do("click 2-1-4-3", "wait 0.5");
		AssertPiecesIn(Team.Preset._2143, game.player1);
		Play.Do("click OK", "wait 1");
		// After OK the chosen preset is stored on player one's team as well as shown by the
		// pieces.
		Assert.Equal(Team.GetPreset(Team.Preset._2143, false).positions, game.player1.team.positions);
		Play.Showing("Player 2: choose a formation");
		// OK with nothing chosen does nothing.
		Play.Do("click OK", "wait 1");
		Play.Showing("Player 2: choose a formation");
		Play.Do("click 3-2-3-2", "wait 0.5", "click OK", "wait 1");
		AssertPiecesIn(Team.Preset._3232, game.player2);
		AssertPiecesIn(Team.Preset._2143, game.player1);
		Play.NotShowing("Player 2: choose a formation");
		Play.Showing(Localization.Text("splash-flickoff"));
		Assert.Contains("formationSelect", Engine.Sounds);
		Assert.Contains("menuAccept", Engine.Sounds);
		Play.NoErrors();
	}
}
