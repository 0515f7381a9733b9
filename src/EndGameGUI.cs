/*
 * Shows the game-over window. Start builds a non-clickable header and an accept button from one
 * prefab, parents both under this object, and sets the window to hide. Show picks the winner from
 * the current game's scores, stores the match type and starts a fade-in. Update recomputes the
 * layout from the screen and prefab size on each frame and moves alpha toward 1 or 0; once fully
 * hidden it disables the buttons and itself. OnGUI draws the background, both piece textures, the
 * score and a win or draw line, all tinted by alpha. Accept closes the window at once and then
 * goes to the main menu or the tournament flow.
 */
using UnityEngine;

public class EndGameGUI : MonoBehaviour {
	
	private enum State {
		Hiding = 0,
		Showing = 1
	}
	
	public WindowButton buttonPrefab;
	public Texture2D whitePixel;
	public Color backgroundColor;
	
	public RenderTexture player1PieceTexture;
	public RenderTexture player2PieceTexture;
	public Vector2 playerPieceSize;
	
	public Font font;
	public Color textColor;
	
	/// <summary>
	/// Fade level, multiplied into every drawn color; fadeSpeed is the change in alpha per second.
	/// </summary>
	public float alpha;
	public float fadeSpeed;
	private State _state;
	
	/// <summary>
	/// Set by Show and read by Accept to choose where to go after the window closes.
	/// </summary>
	MasterController.MatchType matchType;
	
	private WindowButton _acceptButton;
	private WindowButton _header;
	
	private Vector2 _backgroundPosition;
	private Vector2 _backgroundSize;
	
	private GUIStyle _textStyle;
	
	private Rect _player1PieceRect;
	private Rect _player2PieceRect;
	private Rect _scoreRect;
	private Rect _statusRect;
	
	/// <summary>
	/// Null when the scores are tied.
	/// </summary>
	private Flickball.DataModel.Player _winnner;
	
	/// <summary>
	/// Must run before Show, because Show enables _header and _acceptButton, which are created
	/// here.
	/// </summary>
	private void Start () {
		_acceptButton = Instantiate(buttonPrefab) as WindowButton;
		_acceptButton.clickable = true;
		_acceptButton.name = Localization.Text("button-okay");
		_acceptButton.enabled = false;
		_acceptButton.transform.parent = transform;
		_acceptButton.Clicked += Accept;
		
		_header = Instantiate(buttonPrefab) as WindowButton;
		_header.clickable = false;
		_header.name = Localization.Text("window-gameover-title");
		_header.transform.parent = transform;
		_header.enabled = false;
	
		_textStyle = new GUIStyle();
		_textStyle.font = font;
		_textStyle.normal.textColor = textColor;
		_textStyle.alignment = TextAnchor.MiddleCenter;

		Hide();
	}
	
	private void Update () {
		// While shown, this reassigns the game's current player to the stored winner on every
		// frame, so OnGUI reads the winner through currentPlayer; null there means a draw.
		if (_state == State.Showing)
			GameController.currentGame.currentPlayer = _winnner;
		// The window is a column of six prefab-sized slots: the header uses slot 0, the background
		// covers slots 1 to 4, and the accept button uses slot 5.
		_header.position = CalculateButtonPosition(0, 6);
		_acceptButton.position = CalculateButtonPosition(5, 6);
		_backgroundPosition = CalculateButtonPosition(1, 6);
		_backgroundSize = new Vector2(buttonPrefab.size.x, buttonPrefab.size.y*4);
		// The two piece images sit in the row just below the header, one at the left edge of the
		// column and one at the right edge.
		_player1PieceRect = new Rect((Screen.width - buttonPrefab.size.x)/2, _header.position.y + buttonPrefab.size.y, playerPieceSize.x, playerPieceSize.y);
		_player2PieceRect = new Rect(((Screen.width + buttonPrefab.size.x)/2) - playerPieceSize.x , _header.position.y + buttonPrefab.size.y, playerPieceSize.x, playerPieceSize.y);
		_scoreRect = new Rect(_player1PieceRect.x, _player1PieceRect.y, _backgroundSize.x, _player1PieceRect.height);
		// The status line sits 2.5 slot heights below the row with the pieces.
		_statusRect = new Rect(_player1PieceRect.x, _player1PieceRect.y + buttonPrefab.size.y*2.5f, _backgroundSize.x, buttonPrefab.size.y);
		
		_header.alpha = alpha;
		_acceptButton.alpha = alpha;
		
		switch(_state){
			case State.Showing:
				// Alpha is clamped only after it reaches 1, so it can pass 1 by one frame's step
				// before it is pulled back.
				if(alpha >= 1.0f){
					alpha = 1.0f;	
				}else{
					alpha += Time.deltaTime * fadeSpeed;
				}
				break;	
			case State.Hiding:
				// Start calls Hide, so the window fades out to this branch on its first frames and
				// turns itself off.
				if(alpha <= 0.0f){
					alpha = 0.0f;
					_header.enabled = false;
					_acceptButton.enabled = false;
					enabled = false;
				}else{
					alpha -= Time.deltaTime * fadeSpeed;
				}
				break;	
		}
	}
	
	/// <summary>
	/// Subscribed to _acceptButton.Clicked in Start. It skips the fade-out by zeroing alpha and
	/// disabling everything here. A match type other than the two listed only closes the window.
	/// </summary>
	private void Accept (object sender, System.EventArgs args) {
		Hide();
		alpha = 0.0f;
		_header.enabled = false;
		_acceptButton.enabled = false;
		enabled = false;
		switch(matchType){
			case MasterController.MatchType.NormalMatch:
				MasterController.MainMenu();
				break;
			case MasterController.MatchType.TournamentMatch:
				MasterController.FinishTournamentMatch();
				break;
		}
	}
		
	public void Hide () {
		_state = State.Hiding;
	}
	
	/// <summary>
	/// With a score of 3-1 the winner is player1, with 1-3 it is player2, and with 2-2 it is null.
	/// </summary>
	public void Show (MasterController.MatchType matchType) {
		this.matchType = matchType;
		_winnner = GameController.currentGame.player1Score == GameController.currentGame.player2Score ? 
			null : GameController.currentGame.player1Score > GameController.currentGame.player2Score ? 
				GameController.currentGame.player1 : GameController.currentGame.player2;
		enabled = true;
		_header.enabled = true;
		_acceptButton.enabled = true;
		
		_state = State.Showing;
	}
	
	private void OnGUI () {
		// GetAlpha multiplies the color's own alpha by the fade, so a half-transparent
		// backgroundColor stays half as opaque as the rest of the window.
		GUI.color = GetAlpha(backgroundColor);
		GUI.DrawTexture(new Rect(_backgroundPosition.x, _backgroundPosition.y, _backgroundSize.x, _backgroundSize.y), whitePixel);
		
		// DRAW THE PIECES OF THE PLAYERS
		GUI.color = GetAlpha(Color.white);
		GUI.DrawTexture(_player1PieceRect, player1PieceTexture);
		GUI.DrawTexture(_player2PieceRect, player2PieceTexture);
		
		if(GameController.currentGame != null){
			GUI.Label(_scoreRect, string.Format("{0} - {1}", GameController.currentGame.player1Score, GameController.currentGame.player2Score), _textStyle);
			// Reads the winner from currentPlayer, which Update keeps set to _winnner while the
			// window shows.
			GUI.Label(_statusRect, GameController.currentGame.currentPlayer == null ? Localization.Text("game-draw") : string.Format(Localization.Text("player-wins"), GetWinnerString(GameController.currentGame.currentPlayer)), _textStyle);
		}
	}
	
	private Color GetAlpha (Color color) {
		return new Color(color.r, color.g, color.b, color.a * alpha);
	}
	
	private Vector2 CalculateButtonPosition (int index, int count) {
		return (new Vector2(Screen.width - buttonPrefab.size.x, Screen.height - buttonPrefab.size.y * count)) / 2 + new Vector2(0, buttonPrefab.size.y * index);
	}
	
	/// <summary>
	/// Builds a localization key. For player1 it is "team-name-short-" plus the lower-cased jersey
	/// name, or "player-1" when there is no jersey. Any other player uses the player-two jersey, or
	/// else "computer" for an AI player, or else "player-2".
	/// </summary>
	private string GetWinnerString (Flickball.DataModel.Player player) {
		string text = "team-name-short-";
		if(player == GameController.currentGame.player1)
			if(PurchaseInfoNew.getPlayerOneTeamJersey.teamJersey != TeamJersey.None)
				text += PurchaseInfoNew.getPlayerOneTeamJersey.teamJersey.ToString().ToLower();
			else
				text = "player-1";
		
		else if(PurchaseInfoNew.getPlayerTwoTeamJersey.teamJersey != TeamJersey.None)
			text += PurchaseInfoNew.getPlayerTwoTeamJersey.teamJersey.ToString().ToLower();
		else if (player.type == global::Flickball.DataModel.Player.Type.AI)
			text = "computer";
		else
			text = "player-2";
		
		return Localization.Text(text);
	}
}
