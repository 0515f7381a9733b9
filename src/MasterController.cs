using UnityEngine;
using Flickball.DataModel;

/// <summary>
/// The game's start: holds the scene's menus and windows and leads from one to the next.
/// </summary>
public class MasterController : MonoBehaviour {
	public enum MatchType { NormalMatch, TournamentMatch }

	public static bool isDemo;

	public GameController gameController;
	public Logo logo;
	public Menu mainMenu;
	public Menu inGameMenu;
	public InGameGUI inGameGUI;
	public EndGameGUI endGameGUI;
	public GameMessageWindow gameMessageWindow;
	public TeamFormationWindow teamFormationWindow;
	public InfoWindow gameRulesWindow;
	public SwipeWindow howToPlayWindow;
	public InfoWindow aboutWindow;
	public PrePurchaseWindow prePurchaseWindow;
	public PurchaseWindow purchaseWindow;
	public SwipePurchaseWindow swipePurchaseWindow;
	public PurchaseJerseyWindow purchaseJerseyWindow;
	public StartInfoWindow startInfoWindow;
	public SelectSwipeStartingTeam selectSwipeStartingTeam;
	public ConfirmTeamSelectWindow confirmTeamSelectWindow;
	public TournamentWindow tournamentWindow;
	public TournamentMatchWindow tournamentMatchWindow;
	public TournamentFinishWindow tournamentFinishWindow;
	public SelectJerseyTournamentWindow selectJerseyTournamentWindow;
	public System.Collections.Generic.List<TeamJerseyContainer> teamJerseyContainers;

	private static MasterController _instance;

	private void Awake() {
		_instance = this;
		// GameController.Start spawns the pieces from the current game, so there is one from the
		// start, even though no match is played until the menu starts one.
		GameController.currentGame = NewGame(Game.Type.SinglePlayer, Game.Difficulty.Normal, Game.Mode.Normal);
	}

	private void Start() {
		MainMenu();
	}

	private static Game NewGame(Game.Type type, Game.Difficulty difficulty, Game.Mode mode) {
		Game game = new Game();
		game.type = type;
		game.difficulty = difficulty;
		game.mode = mode;
		game.player1 = new Player();
		game.player1.team = Team.GetPreset(Team.Preset._4321, false);
		game.player2 = new Player();
		game.player2.team = Team.GetPreset(Team.Preset._4321, true);
		game.currentPlayer = game.player1;
		return game;
	}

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

	/// <summary>
	/// Play stops and the logo and main menu come back.
	/// </summary>
	public static void MainMenu() {
		GameController.Deactivate();
		isDemo = false;
		_instance.inGameGUI.enabled = false;
		_instance.inGameMenu.Hide();
		_instance.logo.Show();
		_instance.mainMenu.Show();
	}

	public static void ShowGameRules() {
		_instance.mainMenu.Hide();
		_instance.gameRulesWindow.Show();
	}

	public static void ShowHotToPlay() {
		_instance.mainMenu.Hide();
		_instance.howToPlayWindow.Show();
	}

	public static void ShowAbout() {
		_instance.mainMenu.Hide();
		_instance.aboutWindow.Show();
	}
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
