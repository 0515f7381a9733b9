public enum TournamentMatchState { BeforeMatch, AfterMatch }

/// <summary>
/// One match of a tournament round; hasPlayer marks the player's own match.
/// </summary>
public class TournamentMatch {
	public bool hasPlayer;
	public TeamJersey homeTeam;
	public TeamJersey awayTeam;
	public int homeGoals;
	public int awayGoals;
}
