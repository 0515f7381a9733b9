/// <summary>
/// What the player owns and has chosen: the full version, and the jerseys of player one and two.
/// </summary>
public static class PurchaseInfoNew {
	private static JerseyPurchase _playerOneJersey = new JerseyPurchase(TeamJersey.None, TeamState.Home);
	private static JerseyPurchase _playerTwoJersey = new JerseyPurchase(TeamJersey.None, TeamState.Home);

	public static bool isFullVersion {
		get { return false; }
	}

	public static JerseyPurchase getPlayerOneTeamJersey {
		get { return _playerOneJersey; }
	}

	public static JerseyPurchase getPlayerTwoTeamJersey {
		get { return _playerTwoJersey; }
	}

	public static void SetPlayerOneJersey(JerseyPurchase jerseyPurchase) {
		_playerOneJersey = jerseyPurchase;
	}

	public static void SetPlayerTwoJersey(JerseyPurchase jerseyPurchase) {
		_playerTwoJersey = jerseyPurchase;
	}

	public static bool HasPurchasedTeam(JerseyPurchase jerseyPurchase) {
		throw new System.NotImplementedException("issue 8: purchases");
	}

	public static void SelectStartingTeam(JerseyPurchase jerseyPurchase) {
		throw new System.NotImplementedException("issue 6: tournament");
	}
}
