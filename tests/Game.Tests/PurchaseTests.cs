/*
 * Runs the full-version purchase and restore flows against the store answers set through
 * Store.AppStore. It then chooses a jersey for player two and checks that it reaches the pieces'
 * material, the team name and the end window. Play.Menu starts each test as a trial with the store
 * answering unpaid, so a first Buy leaves the game on the trial.
 */
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class PurchaseTests {
	/// <summary>
	/// Opens the full-version window from Extras, accepts it with OK, then presses Buy; the store's
	/// answer decides the outcome.
	/// </summary>
	static void Buy() {
		Play.Do("click Extras", "wait 1", "click Buy full version", "wait 1");
		Play.Showing("Full version");
		Play.Do("click OK", "wait 1", "click Buy", "wait 1");
	}

	[Fact]
	public void StoreRefusesSoTheGameStaysTrialUntilItsOwnAnswerIsPaid() {
		Play.Menu();
		Buy();
		Assert.False(PurchaseInfoNew.isFullVersion);
		Play.Showing("Play");
		Play.Do("click Extras", "wait 1", "click Restore purchases", "wait 1");
		Assert.False(PurchaseInfoNew.isFullVersion);
		Play.Do("click Extras", "wait 1");
		Play.Showing("Buy full version");
		Play.NotShowing("Tournament", "Jerseys: one player");

		// Only after the store answers paid for the purchase window's Android product identifier
		// does the next Buy give the full version.
		Store.AppStore.AnswerPaidForTest(Object.FindObjectOfType<PurchaseWindow>().productIdentifierAndroid);
		Buy();
		Assert.True(PurchaseInfoNew.isFullVersion);
		Play.Showing("Tournament");
		Play.Do("click Extras", "wait 1");
		Play.Showing("Jerseys: one player", "Jerseys: two players", "Restore purchases");
		Play.NotShowing("Buy full version");
		Play.NoErrors();
	}

	[Fact]
	public void RestoreFindsWhatTheTestsOwnAnswerPaidFor() {
		Play.Menu();
		// Restore alone turns on the full version once the store answers paid for "full".
		Store.AppStore.AnswerPaidForTest("full");
		Play.Do("click Extras", "wait 1", "click Restore purchases", "wait 1");
		Assert.True(PurchaseInfoNew.isFullVersion);
		Play.Showing("Tournament");
		Play.NoErrors();
	}

	[Fact]
	public void AwayJerseyForPlayerTwoReachesThePiecesAndTheEndWindow() {
		Play.Menu();
		// The jersey menu is opened directly, since in the trial Extras shows no jersey items, as
		// the first test checks.
		MasterController.ShowJerseyMenu(TeamSelectState.MultiPlayer);
		Play.Do("wait 1");
		Play.Showing("Player 1 - now Own colours", "Lakeside Lions", "Player 1 / Player 2");
		Play.Do("click Player 1 / Player 2", "wait 1");
		Play.Showing("Player 2 - now Own colours");
		// A swipe left, then a tap at (350, 300), is what brings up Tin Town Tigers for player
		// two.
		Play.Do("drag 700 300 300 300 0.2", "wait 1", "tap 350 300", "wait 1");
		Play.Showing("Tin Town Tigers");
		Play.Do("click OK", "wait 1");
		Play.Showing("Tin Town Tigers", "Home jersey", "Select Home");
		Play.Do("drag 700 300 300 300 0.2", "wait 1");
		Play.Showing("Away jersey", "Select Away");
		Play.Do("click Select Away", "wait 1");
		Assert.Equal(TeamJersey.Tigers, PurchaseInfoNew.getPlayerTwoTeamJersey.teamJersey);
		Assert.Equal(TeamState.Away, PurchaseInfoNew.getPlayerTwoTeamJersey.teamState);
		Assert.Equal(TeamJersey.None, PurchaseInfoNew.getPlayerOneTeamJersey.teamJersey);
		Play.Do("click Back", "wait 1", "click Back", "wait 1");
		Play.Showing("Play");

		Play.Do("click Two players", "wait 1", "click On this device", "wait 1");
		// Called twice, once for each human side's formation window.
		Human.ChooseFormation();
		Human.ChooseFormation();
		foreach (PlayerPiece piece in GameController.GetPlayer2PlayerPieces())
			Assert.Equal("TigersAway", piece.renderer.sharedMaterial.name);
		Assert.Equal("Player1", GameController.GetPlayer1PlayerPieces()[0].renderer.sharedMaterial.name);
		Assert.Equal("Tigers", GameController.currentGame.player2.teamName);
		// Putting player two ahead 1-0 before EndGame makes the end window name the winner by its
		// team name.
		GameController.currentGame.player2Score = 1;
		MasterController.EndGame();
		Play.Do("wait 1");
		Play.Showing("Tigers wins!");
		Play.NoErrors();
	}
}
