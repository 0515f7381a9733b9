using System.Collections.Generic;

/// <summary>
/// The tournament in progress: its teams in standing order, its rounds and their matches.
/// </summary>
public static class TournamentInfo {
	public static List<TournamentTeam> _teams = new List<TournamentTeam>();
	public static int roundNr;
	public static int numberTotalRound;

	public static bool isLastRound {
		get { throw new System.NotImplementedException("issue 6: tournament"); }
	}

	public static List<TournamentMatch> GetThisRoundMatches(int offset) {
		throw new System.NotImplementedException("issue 6: tournament");
	}

	public static TeamState GetOpponentState() {
		throw new System.NotImplementedException("issue 6: tournament");
	}

	public static PlayerEndTourContainer GetPlayerEndContainer() {
		throw new System.NotImplementedException("issue 6: tournament");
	}
}
