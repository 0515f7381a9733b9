using Store;

/// <summary>
/// What the player owns and has chosen: the full version, which only the store's answer gives,
/// the jerseys of player one and two, and the team that starts a tournament.
/// </summary>
public static class PurchaseInfoNew {
	private static bool _fullVersion;
	private static JerseyPurchase _playerOneJersey = new JerseyPurchase(TeamJersey.None, TeamState.Home);
	private static JerseyPurchase _playerTwoJersey = new JerseyPurchase(TeamJersey.None, TeamState.Home);
	private static JerseyPurchase _startingTeam;

	/// <summary>
	/// The store reports the full version bought, or found again by a restore.
	/// </summary>
	static PurchaseInfoNew() {
		AppStore.purchaseSucceeded += productId => _fullVersion = true;
		AppStore.restoreFinished += productIds => _fullVersion |= productIds.Length > 0;
	}

	public static bool isFullVersion {
		get { return _fullVersion; }
	}

	public static JerseyPurchase getPlayerOneTeamJersey {
		get { return _playerOneJersey; }
	}

	public static JerseyPurchase getPlayerTwoTeamJersey {
		get { return _playerTwoJersey; }
	}

	/// <summary>
	/// The team the player chose to start the tournament with.
	/// </summary>
	public static JerseyPurchase startingTeam {
		get { return _startingTeam; }
	}

	public static void SetPlayerOneJersey(JerseyPurchase jerseyPurchase) {
		_playerOneJersey = jerseyPurchase;
	}

	public static void SetPlayerTwoJersey(JerseyPurchase jerseyPurchase) {
		_playerTwoJersey = jerseyPurchase;
	}

	/// <summary>
	/// Every team's jerseys come with the full version.
	/// </summary>
	public static bool HasPurchasedTeam(JerseyPurchase jerseyPurchase) {
		return _fullVersion;
	}

	public static void SelectStartingTeam(JerseyPurchase jerseyPurchase) {
		_startingTeam = jerseyPurchase;
	}
}
