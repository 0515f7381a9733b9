/// <summary>
/// One team's line in the tournament standings.
/// </summary>
public class TournamentTeam {
	public enum Type { Human, AI }

	public Type playerType;
	public TeamJersey team;
	public string teamShortName;
	public string teamLongName;
	public int totalMatches;
	public int totalWins;
	public int totalDraws;
	public int totalLosses;
	/// <summary>
	/// Goals scored less goals let in.
	/// </summary>
	public int totalGoalScore;
	public int points;
}
