/// <summary>
/// The teams whose jerseys the pieces can wear; None is the plain colour of each side.
/// </summary>
public enum TeamJersey { None, Standard, Lions, Tigers, Eagles, Sharks, Wolves, Bears, Hawks, Foxes }

public enum TeamState { Home, Away }

public enum SelectedPlayer { Player1, Player2 }

public enum TeamSelectState { SinglePlayer, MultiPlayer }

/// <summary>
/// A team's home or away jersey.
/// </summary>
public class JerseyPurchase {
	public TeamJersey teamJersey;
	public TeamState teamState;

	public JerseyPurchase(TeamJersey teamJersey, TeamState teamState) {
		this.teamJersey = teamJersey;
		this.teamState = teamState;
	}

	public string getLocalizedShortTeamName {
		get {
			return Localization.Text("team-name-short-" + teamJersey.ToString().ToLower());
		}
	}
}
