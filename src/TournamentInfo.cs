using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The tournament in progress: eight teams, each meeting every other once over seven rounds. A
/// win is worth three points and a draw one; the standings are kept in order of points, then of
/// goal difference.
/// </summary>
public static class TournamentInfo {
	/// <summary>
	/// The teams in standing order.
	/// </summary>
	public static List<TournamentTeam> _teams = new List<TournamentTeam>();
	/// <summary>
	/// Rounds played so far.
	/// </summary>
	public static int roundNr;
	public static int numberTotalRound;

	private static List<List<TournamentMatch>> _rounds = new List<List<TournamentMatch>>();

	public static bool isLastRound {
		get { return roundNr >= numberTotalRound; }
	}

	/// <summary>
	/// The player's team and seven computer teams; the schedule pairs them round by round, each
	/// team keeping its place while the others turn around it.
	/// </summary>
	public static void StartNew(TeamJersey playerTeam, TeamJersey[] teams) {
		_teams = new List<TournamentTeam>();
		foreach (TeamJersey team in teams) {
			TournamentTeam entry = new TournamentTeam();
			entry.team = team;
			entry.playerType = (team == playerTeam) ? TournamentTeam.Type.Human : TournamentTeam.Type.AI;
			entry.teamShortName = Localization.Text("team-name-short-" + team.ToString().ToLower());
			entry.teamLongName = Localization.Text("team-name-" + team.ToString().ToLower());
			_teams.Add(entry);
		}
		List<TeamJersey> circle = new List<TeamJersey>(teams);
		numberTotalRound = circle.Count - 1;
		_rounds = new List<List<TournamentMatch>>();
		for (int round = 0; round < numberTotalRound; round++) {
			List<TournamentMatch> matches = new List<TournamentMatch>();
			for (int i = 0; i < circle.Count / 2; i++) {
				TeamJersey first = circle[i], second = circle[circle.Count - 1 - i];
				bool swap = (i == 0) ? (round % 2 == 1) : (i % 2 == 1);
				TournamentMatch match = new TournamentMatch();
				match.homeTeam = swap ? second : first;
				match.awayTeam = swap ? first : second;
				match.hasPlayer = first == playerTeam || second == playerTeam;
				matches.Add(match);
			}
			_rounds.Add(matches);
			circle.Insert(1, circle[circle.Count - 1]);
			circle.RemoveAt(circle.Count - 1);
		}
		roundNr = 0;
	}

	/// <summary>
	/// 0 gives the round to be played next, 1 the round played last.
	/// </summary>
	public static List<TournamentMatch> GetThisRoundMatches(int offset) {
		return _rounds[roundNr - offset];
	}

	/// <summary>
	/// The player's match of the round to be played next.
	/// </summary>
	public static TournamentMatch GetPlayerMatch() {
		return GetThisRoundMatches(0).Find(m => m.hasPlayer);
	}

	private static TournamentTeam GetPlayerTeam() {
		return _teams.Find(t => t.playerType == TournamentTeam.Type.Human);
	}

	/// <summary>
	/// The player's next opponent.
	/// </summary>
	public static TeamJersey GetOpponent() {
		TournamentMatch match = GetPlayerMatch();
		return (match.homeTeam == GetPlayerTeam().team) ? match.awayTeam : match.homeTeam;
	}

	/// <summary>
	/// Whether the player's next opponent plays at home or away.
	/// </summary>
	public static TeamState GetOpponentState() {
		return (GetPlayerMatch().homeTeam == GetOpponent()) ? TeamState.Home : TeamState.Away;
	}

	/// <summary>
	/// Records the player's result, plays out the round's other matches, and counts the round.
	/// </summary>
	public static void FinishRound(int playerGoals, int opponentGoals) {
		foreach (TournamentMatch match in GetThisRoundMatches(0)) {
			if (match.hasPlayer) {
				bool home = match.homeTeam == GetPlayerTeam().team;
				match.homeGoals = home ? playerGoals : opponentGoals;
				match.awayGoals = home ? opponentGoals : playerGoals;
			}
			else {
				match.homeGoals = Random.Range(0, 4);
				match.awayGoals = Random.Range(0, 4);
			}
			Count(match.homeTeam, match.homeGoals, match.awayGoals);
			Count(match.awayTeam, match.awayGoals, match.homeGoals);
		}
		roundNr++;
		_teams = _teams.OrderByDescending(t => t.points).ThenByDescending(t => t.totalGoalScore).ToList();
	}

	private static void Count(TeamJersey team, int scored, int conceded) {
		TournamentTeam entry = _teams.Find(t => t.team == team);
		entry.totalMatches++;
		entry.totalGoalScore += scored - conceded;
		if (scored > conceded) {
			entry.totalWins++;
			entry.points += 3;
		}
		else if (scored == conceded) {
			entry.totalDraws++;
			entry.points += 1;
		}
		else {
			entry.totalLosses++;
		}
	}

	public static PlayerEndTourContainer GetPlayerEndContainer() {
		PlayerEndTourContainer container = new PlayerEndTourContainer();
		container.position = _teams.IndexOf(GetPlayerTeam()) + 1;
		container.teamLongName = GetPlayerTeam().teamLongName;
		return container;
	}
}
