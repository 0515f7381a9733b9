/*
 * Drives an eight-team, seven-round tournament through its windows and checks the schedule,
 * results and standings kept in TournamentInfo. PlayRound plays one round as the human Tigers: it
 * opens the round, picks the home jersey, either plays briefly or only chooses a formation, forces
 * the score and ends the game. It then checks the results and points shown. Other tests call
 * StartNew and FinishRound directly, to check that every pair meets once and that standings sort
 * by points and then goal difference.
 */
using System.Collections.Generic;
using System.Linq;
using Flickball.DataModel;
using UnityEngine;
using Xunit;

public class TournamentTests {
	/// <summary>
	/// Eight teams give seven rounds of four matches, with each team meeting every other once.
	/// </summary>
	static readonly TeamJersey[] teams = { TeamJersey.Lions, TeamJersey.Tigers, TeamJersey.Eagles, TeamJersey.Sharks, TeamJersey.Wolves, TeamJersey.Bears, TeamJersey.Hawks, TeamJersey.Foxes };

	/// <summary>
	/// Single throws unless exactly one team is human.
	/// </summary>
	static TournamentTeam Player() { return TournamentInfo._teams.Single(t => t.playerType == TournamentTeam.Type.Human); }

	/// <summary>
	/// For example, Lions looks up team-name-short-lions.
	/// </summary>
	static string ShortName(TeamJersey team) { return Localization.Text("team-name-short-" + team.ToString().ToLower()); }

	/// <summary>
	/// The round's matches before, the player's match in a jersey against the opponent's, ended
	/// with the given score, and the round's results after.
	/// </summary>
	static void PlayRound(int playerGoals, int opponentGoals, bool playAMinute) {
		// roundNr counts finished rounds, so the round about to be played is one more, and after
		// EndGame roundNr must equal it.
		int round = TournamentInfo.roundNr + 1;
		Play.Do("click Continue", "wait 1");
		Play.Showing("Round " + round + " of 7");
		Play.Showing(teams.Select(ShortName).ToArray());
		TournamentMatch match = TournamentInfo.GetPlayerMatch();
		// The player is the Tigers in these runs, so the opponent is whichever side is not Tigers.
		TeamJersey opponent = match.homeTeam == TeamJersey.Tigers ? match.awayTeam : match.homeTeam;
		Play.Do("click Continue", "wait 1");
		Play.Showing("Choose your jersey", ShortName(opponent), "Select Home");
		Play.Do("click Select Home", "wait 1");
		if (playAMinute) {
			// Setting the end condition amount to 1 keeps the actually played round short; the
			// other rounds only choose a formation before the score is forced.
			GameController.currentGame.endGameConditionAmount = 1;
			Human.PlayMatch(200);
		}
		else {
			Human.ChooseFormation();
		}
		// The opponent's pieces use the material named by its jersey followed by its state from
		// GetOpponentState, while the player's pieces show TigersHome as chosen.
		Assert.Equal(opponent + TournamentInfo.GetOpponentState().ToString(), GameController.GetPlayer2PlayerPieces()[0].renderer.sharedMaterial.name);
		Assert.Equal("TigersHome", GameController.GetPlayer1PlayerPieces()[0].renderer.sharedMaterial.name);
		// The score is written straight into the current game before EndGame, so the result
		// recorded is exactly the one passed in.
		GameController.currentGame.player1Score = playerGoals;
		GameController.currentGame.player2Score = opponentGoals;
		MasterController.EndGame();
		Play.Do("wait 1", "click OK", "wait 1");
		Play.Showing("Round " + round + " of 7");
		Play.Showing(teams.Select(ShortName).ToArray());
		Assert.Equal(round, TournamentInfo.roundNr);
		// Each match of the round must show its home goals before the colon and its away goals
		// after it.
		Assert.All(TournamentInfo.GetThisRoundMatches(1), m => Play.Showing(":   " + m.homeGoals, m.awayGoals + "   :"));
		Play.Do("click Continue", "wait 1");
		Play.Showing(Player().points.ToString());
	}

	[Fact]
	public void WholeTournamentFromANewStartToTheFinishWindow() {
		Play.Menu();
		MasterController.StartNewTournament();
		Play.Do("wait 1");
		Play.Showing("Tournament", "OK");
		Play.Do("click OK", "wait 1");
		Play.Showing("Choose your team", "Lakeside Lions", "Select");
		Play.Do("drag 700 300 300 300 0.2", "wait 1");
		Play.Showing("Tin Town Tigers");
		Play.Do("click Select", "wait 1");
		Play.Showing("Your team", "Start the tournament with this team?");
		Play.Do("click OK", "wait 1");
		Play.Showing("Team", "M", "W", "D", "L", "+/-", "P", "Tigers", "Lions", "Continue", "Back");
		Assert.Equal(TeamJersey.Tigers, Player().team);

		for (int round = 1; round <= 7; round++) {
			// Rounds 1 to 6 end 2-1 to the player and round 7 ends 0-3, so 6 wins and 1 loss give
			// 18 points; only round 1 is actually played.
			PlayRound(round < 7 ? 2 : 0, round < 7 ? 1 : 3, round == 1);
			Assert.All(TournamentInfo._teams, t => Assert.Equal(round, t.totalMatches));
			// Goal differences over all teams sum to zero, because each side's goals for are the
			// other side's goals against.
			Assert.Equal(0, TournamentInfo._teams.Sum(t => t.totalGoalScore));
			// Three points a match, one fewer for a draw.
			Assert.Equal(3 * 4 * round - TournamentInfo._teams.Sum(t => t.totalDraws) / 2, TournamentInfo._teams.Sum(t => t.points));
			if (round == 3) {
				// Back to the menu, and on from there.
				Play.Do("click Back", "wait 1");
				Play.Showing("Play");
				// ContinueTournament reopens the saved standings, so the loop goes on with round
				// 4.
				MasterController.ContinueTournament();
				Play.Do("wait 1");
				Play.Showing("Tigers", "Continue");
			}
		}
		Assert.Equal(18, Player().points);
		Assert.Equal(6, Player().totalWins);
		Assert.Equal(1, Player().totalLosses);
		Play.Do("click Continue", "wait 1");
		// _teams is kept in standings order, so its first three entries are the top three named in
		// the final window.
		Play.Showing("Final standings", TournamentInfo._teams[0].teamLongName, TournamentInfo._teams[1].teamLongName, TournamentInfo._teams[2].teamLongName);
		Play.Do("click OK", "wait 1");
		Play.Showing("Play");
		Play.NoErrors();
	}

	[Fact]
	public void ANewTournamentOffersTheFirstTeamAgainAndShortWindowsScroll() {
		Play.Menu();
		MasterController.StartNewTournament();
		// The same start as above: dismiss the intro, drag on to the Tigers, select them and
		// confirm.
		Play.Do("wait 1", "click OK", "wait 1", "drag 700 300 300 300 0.2", "wait 1", "click Select", "wait 1", "click OK", "wait 1");
		Assert.Equal(TeamJersey.Tigers, Player().team);
		Play.Do("click Back", "wait 1");
		MasterController.StartNewTournament();
		Play.Do("wait 1", "click OK", "wait 1");
		// A fresh start offers the Lions first again, not the team chosen before.
		Play.Showing("Lakeside Lions");
		Play.NotShowing("Tin Town Tigers");

		// On a short screen the round's last match is below the window until dragged up.
		Engine.SetScreen(480, 270, 132);
		MasterController.GoToNextTournamentMatch();
		Play.Do("wait 1");
		// Index 3 is the round's fourth and last match, and its away team's short name is the text
		// expected below the window.
		string last = ShortName(TournamentInfo.GetThisRoundMatches(0)[3].awayTeam);
		Play.NotShowing(last);
		// Dragging up 80 pixels scrolls the list so the last match comes into view.
		Play.Do("drag 200 150 200 70 0.3", "wait 1");
		Play.Showing(last);
		Play.NoErrors();
	}

	[Fact]
	public void EveryTeamMeetsEveryOtherOnceOneMatchARound() {
		// The Eagles are the human player here, and no windows are driven, only the data.
		TournamentInfo.StartNew(TeamJersey.Eagles, teams);
		Assert.Equal(7, TournamentInfo.numberTotalRound);
		HashSet<string> pairs = new HashSet<string>();
		int homeGames = 0;
		for (int round = 0; round < 7; round++) {
			List<TournamentMatch> matches = TournamentInfo.GetThisRoundMatches(0);
			// All eight teams appear in each round, so every team plays exactly once per round.
			Assert.Equal(8, matches.SelectMany(m => new[] { m.homeTeam, m.awayTeam }).Distinct().Count());
			Assert.Single(matches, m => m.hasPlayer);
			Assert.Contains(TeamJersey.Eagles, new[] { TournamentInfo.GetPlayerMatch().homeTeam, TournamentInfo.GetPlayerMatch().awayTeam });
			homeGames += matches.Count(m => m.homeTeam == TeamJersey.Eagles);
			// Ordering the two teams makes Lions-Tigers and Tigers-Lions the same pair key.
			foreach (TournamentMatch m in matches) pairs.Add(string.Join("-", new[] { m.homeTeam, m.awayTeam }.OrderBy(t => t)));
			Assert.False(TournamentInfo.isLastRound);
			TournamentInfo.FinishRound(1, 1);
		}
		// 28 = 8*7/2, the number of distinct pairs among eight teams.
		Assert.Equal(28, pairs.Count);
		// Seven matches cannot split evenly between home and away, so the player is at home three
		// or four times.
		Assert.InRange(homeGames, 3, 4);
		Assert.True(TournamentInfo.isLastRound);
	}

	[Fact]
	public void StandingsGoByPointsThenGoalDifferenceAndGiveThePlayersPlace() {
		TournamentInfo.StartNew(TeamJersey.Foxes, teams);
		TournamentMatch first = TournamentInfo.GetPlayerMatch();
		// A 0-4 loss in the first round leaves the player on 0 points with a goal difference of
		// -4.
		TournamentInfo.FinishRound(0, 4);
		TournamentTeam player = Player();
		Assert.Equal(0, player.points);
		Assert.Equal(-4, player.totalGoalScore);
		Assert.Equal(1, player.totalLosses);
		TeamJersey opponent = first.homeTeam == TeamJersey.Foxes ? first.awayTeam : first.homeTeam;
		Assert.Equal(3, TournamentInfo._teams.Single(t => t.team == opponent).points);
		for (int i = 1; i < 8; i++) {
			TournamentTeam above = TournamentInfo._teams[i - 1], below = TournamentInfo._teams[i];
			// Each team must be ahead of the next on points, or level on points with at least the
			// same goal difference.
			Assert.True(above.points > below.points || (above.points == below.points && above.totalGoalScore >= below.totalGoalScore));
		}
		// Positions count from 1, so 8 is last of eight.
		Assert.Equal(8, TournamentInfo.GetPlayerEndContainer().position);
		Assert.Equal("Fernhill Foxes", TournamentInfo.GetPlayerEndContainer().teamLongName);
		TournamentInfo.FinishRound(5, 5);
		Assert.Equal(1, Player().points);
		Assert.Equal(1, Player().totalDraws);
		// After a 5-5 draw, the player's position is its index in the sorted list plus one.
		Assert.Equal(TournamentInfo._teams.IndexOf(Player()) + 1, TournamentInfo.GetPlayerEndContainer().position);
	}
}
