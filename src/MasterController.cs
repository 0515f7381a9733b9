using UnityEngine;
using Flickball.DataModel;

/// <summary>
/// The game's start: holds the scene's menus and windows and leads from one to the next.
/// </summary>
public class MasterController : MonoBehaviour {
	public enum MatchType { NormalMatch, TournamentMatch }

	public static bool isDemo;

	private static System.Exception Later(string issue) {
		return new System.NotImplementedException(issue);
	}

	public static void CreateGame(Game.Type type) { throw Later("issue 4: match play"); }
	public static void CreateGame(Game.Type type, Game.Difficulty difficulty, MatchType matchType) { throw Later("issue 4: match play"); }
	public static void CreateGame(Game.Type type, Game.Difficulty difficulty, Game.Mode mode, MatchType matchType) { throw Later("issue 4: match play"); }
	public static void EndGame() { throw Later("issue 4: match play"); }
	public static void StartDemo() { throw Later("issue 4: match play"); }
	public static void ShowInGameMenu() { throw Later("issue 4: match play"); }
	public static void LeaveMatch() { throw Later("issue 4: match play"); }
	public static void MainMenu() { throw Later("issue 3: menus"); }
	public static void ShowGameRules() { throw Later("issue 3: menus"); }
	public static void ShowHotToPlay() { throw Later("issue 3: menus"); }
	public static void ShowAbout() { throw Later("issue 3: menus"); }
	public static void SetupNetworkGame() { throw Later("issue 5: network game"); }
	public static void ShowFoulWindow() { throw Later("issue 5: fouls"); }
	public static void ContinueAfterFoulWindow() { throw Later("issue 5: fouls"); }
	public static void StartNewTournament() { throw Later("issue 6: tournament"); }
	public static void ContinueTournament() { throw Later("issue 6: tournament"); }
	public static void ShowStartSelectTeam() { throw Later("issue 6: tournament"); }
	public static void ShowConfirmSelectTeam(JerseyPurchase jerseyPurchase) { throw Later("issue 6: tournament"); }
	public static void SelectStartingTeam() { throw Later("issue 6: tournament"); }
	public static void GoToNextTournamentMatch() { throw Later("issue 6: tournament"); }
	public static void ShowTournamentFinishWindow() { throw Later("issue 6: tournament"); }
	public static void ShowSelectJerseyTournamentWindow() { throw Later("issue 6: tournament"); }
	public static void StartNextTournmentMatch(JerseyPurchase jerseyPurchase) { throw Later("issue 6: tournament"); }
	public static void FinishTournamentMatch() { throw Later("issue 6: tournament"); }
	public static void ShowPrePurchase() { throw Later("issue 8: purchase"); }
	public static void ShowPurchase() { throw Later("issue 8: purchase"); }
	public static void Purchase(string productId) { throw Later("issue 8: purchase"); }
	public static void RestoreCompletedTransActions() { throw Later("issue 8: purchase"); }
	public static void ShowJerseyMenu(TeamSelectState teamSelectState) { throw Later("issue 8: jerseys"); }
	public static void ShowTeamMenu(TeamJersey team, TeamSelectState teamSelectState, SelectedPlayer selectedPlayer) { throw Later("issue 8: jerseys"); }
	public static void GoBackFromTeamSelect(TeamSelectState teamSelectState) { throw Later("issue 8: jerseys"); }
	public static void SetPlayerColors() { throw Later("issue 8: jerseys"); }
}
