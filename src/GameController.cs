/*
 * Runs a turn-based tabletop football match as a per-frame state machine. Update reads the shared
 * static currentGame.state and calls the handler for that state. Most handlers span several
 * frames, using a started flag and a start time, and then move the game on to the next state.
 * Static entry points called from elsewhere (ShotDone, ReplayDone, MovementDone, FlickOffDone,
 * FreeKickCommited, PenaltyKickCommited) set the state and reach the component through _instance,
 * which only Start assigns. A normal turn goes like this: pick the piece nearest the ball, fly it
 * onto the ball, both sides move, lift the holder to shoot, replay, then route on the shot result.
 * The class also spawns and colours the pieces, keeps score and rounds, and runs a countdown that
 * hands the ball over when it runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Flickball.DataModel;

/// <summary>
/// Every static member below except the null-checked ones dereferences _instance, so they can only
/// be used after Start has run on a GameController.
/// </summary>
public class GameController : MonoBehaviour {
	/// <summary>
	/// Match data shared with the rest of the program. It must be set before Start, because
	/// SpawnPlayerPieces reads both teams' positions and rotations from it.
	/// </summary>
	public static Game currentGame;
	
	public ShootingInterface shootingInterface;
	public PieceMovingInterface pieceMovingInterface;
	public FlickoffController kickoffController;
	public ArrowController arrowController;
	public ShootingAI shootingAI;
	public MovingAI movingAI;

	/// <summary>
	/// Duration in seconds of most scripted motions here: flying a piece onto the ball and clearing
	/// pieces at kickoff, throw-in and goal kick. It is also the base unit for the free kick, foul
	/// play and penalty scenes, which run 1.5 or 3 times as long.
	/// </summary>
	public float movePlayerPieceWithBallTime;
	/// <summary>
	/// Peak height of the arc a piece follows onto the ball, and the lift height used in the free
	/// kick and penalty scenes.
	/// </summary>
	public float movePlayerPieceWithBallHeight;
	
	/// <summary>
	/// Seconds taken to raise the ball holder before shooting; setupForShootingHeight is the height
	/// reached at the end of that time.
	/// </summary>
	public float setupForShootingTime;
	public float setupForShootingHeight;
	
	/// <summary>
	/// Filled with ten pieces each by SpawnPlayerPieces. The code indexes them 0 to 9, and ResetNew
	/// walks both lists with one index, so both must keep the same length. The goalkeepers are held
	/// separately and are never in these lists.
	/// </summary>
	public List<PlayerPiece> player1Pieces;
	public List<PlayerPiece> player2Pieces;
	public PlayerPiece player1GoalKeeper;
	public PlayerPiece player2GoalKeeper;
	public PlayerPiece playerPiecePrefab;

	public Material player1Material;
	public Material player1GoalKeeperMaterial;
	public Material player2Material;
	public Material player2GoalKeeperMaterial;

	/// <summary>
	/// These receive the same jersey and team state as their side in SetPlayerColor, always as
	/// outfield pieces.
	/// </summary>
	public PlayerPiece player1AnimatedPiece;
	public PlayerPiece player2AnimatedPiece;

	public AnimatedPlayerPieceForPurchaseGUI jerseyAnimatedPlayerPiece;
	public AnimatedPlayerPieceForPurchaseGUI opponentAnimatedPlayerPiece;

	public GameObject ballPrefab;
	/// <summary>
	/// Created on the first Setup frame while null. In a network game only the server instantiates
	/// it, so on a client this stays null.
	/// </summary>
	private GameObject _ball;
	
	private static GameController _instance;
	private static bool _goal;
	
	/// <summary>
	/// _kickoffSetupStart is set by ResolveGoal. SetupKickoff waits 2 seconds from it, and
	/// _kickoffSetupStarted marks that the ball was re-centred and the pieces to clear were
	/// collected.
	/// </summary>
	private float _kickoffSetupStart;
	private bool _kickoffSetupStarted;
	/// <summary>
	/// Parallel lists: entry i of each describes one piece's start and end of a scripted slide.
	/// Kickoff, throw-in and MovePiecesOutOfPenaltyArea each replace all three with new lists.
	/// </summary>
	private List<PlayerPiece> _piecesToMove;
	private List<Vector3> _piecesStartPositions;
	private List<Vector3> _piecesEndPositions;
	
	/// <summary>
	/// Makes PlayerPieceController.Reset run only on the first kickoff frame. It is cleared again
	/// when the kickoff finishes.
	/// </summary>
	private bool _playerPiecesReset;

	private float _setupThrowInStart;
	private bool _setupThrowInStarted;

	/// <summary>
	/// Set by SetupForGoalKick so that SetupForShooting clears the penalty area once more when the
	/// goalkeeper is lifted to shoot.
	/// </summary>
	private bool wasGoalKick;
	private float _setupForGoalKickStartTime;

	private bool _setupForShootingStarted;
	private float _setupForShootingStartTime;

	private bool _movingPlayerPieceWithBallStarted;
	private float _movingPlayerPieceWithBallStartTime;
	private Vector3 _playerPieceWithBallStartPosition;
	
	private bool _setupFreeKickStarted;
	private bool _setupFreeKickDelayDone;
	/// <summary>
	/// The fouled piece that takes a free kick or penalty. In a penalty shootout it is the taker
	/// chosen by SetupPenaltyShootoff.
	/// </summary>
	private PlayerPiece _victim;
	private float _setupFreeKickStartTime;
	private Vector3 _freeKickPosition;
	private Vector3 _ballStartPosition;
	
	/// <summary>
	/// Set to the ball holder when the countdown expires. SetupFoulPlay pushes this piece down.
	/// </summary>
	private PlayerPiece _playerPieceCommitingFoul;
	private PlayerPiece _playerPieceTakingBall;
	private Vector3 _foulPlayBallStartPosition;
	private Vector3 _foulNewPlayerStartPosition;
	private Vector3 _foulPlayerStartPosition;
	private float _setupFoulPlayStartTime;
	private bool _setupFoulPlayStarted;
	private bool _setupFoulPlayDelayDone;
	
	private bool _setupPenaltyKickStarted;
	private float _setupPenaltyKickStartTime;
	/// <summary>
	/// Pieces pushed out of the penalty area. After the first penalty frame its last entry is the
	/// defending goalkeeper, which lines up with the last slot of _startPositions and
	/// _targetPositions.
	/// </summary>
	private List<PlayerPiece> _playerPiecesInsidePenaltyArea;
	private Vector3 _penaltyKickPosition;

	/// <summary>
	/// Sized one larger than the penalty-area list so that the final slot holds the goalkeeper.
	/// </summary>
	private Vector3[] _startPositions;	
	private Vector3[] _targetPositions;
	
	public Game.State stateBeforeFoul;

	/// <summary>
	/// Seconds the countdown from FoulPlayTimer runs before the ball is handed to the opponent.
	/// </summary>
	private float maxFoulPlayTime = 20.0f;
	
	#region Standard Behaviours
	
	/// <summary>
	/// Stores the instance for the static API and spawns the pieces. It then subscribes to the
	/// shooting interface so every shot hides the arrow and stops the countdown.
	/// </summary>
	private void Start() {
		_instance = this;
		
		SpawnPlayerPieces();
		
		shootingInterface.shotEvent += TurnOffArrow;
		shootingInterface.shotEvent += StopFoulPlayTimer;
	}
	
	#endregion
	
	#region Public Methods

	public static void Reset() {
	}

	/// <summary>
	/// Re-enters Setup through Intialize, destroys all twenty outfield pieces and both keepers,
	/// then spawns fresh ones. Destroy only takes effect at the end of the frame, but the lists are
	/// replaced at once by SpawnPlayerPieces, so later code sees only the new pieces.
	/// </summary>
	public static void ResetNew() {

		_instance.Intialize ();

		for (int i = 0; i < _instance.player1Pieces.Count; i++) {
			Destroy (_instance.player1Pieces[i].gameObject);
			Destroy (_instance.player2Pieces[i].gameObject);
		}
		Destroy (_instance.player1GoalKeeper.gameObject);
		Destroy (_instance.player2GoalKeeper.gameObject);
		_instance.SpawnPlayerPieces();
	}
	
	/// <summary>
	/// Ball damping comes from the shooting interface so that shots behave as the interface
	/// expects. On a network client nothing is spawned here.
	/// </summary>
	private void SpawnBall() {
		if (currentGame.type == Game.Type.MultiPlayerNetwork) {
			if (Network.isServer) {
				_ball = Network.Instantiate(ballPrefab,Vector3.zero,Quaternion.identity,0) as GameObject;
				_ball.rigidbody.angularDrag = shootingInterface.angularDrag;
				_ball.rigidbody.maxAngularVelocity = shootingInterface.maxAngularVelocity;
			}
		} else {
			_ball = Instantiate(ballPrefab) as GameObject;
			_ball.rigidbody.angularDrag = shootingInterface.angularDrag;
			_ball.rigidbody.maxAngularVelocity = shootingInterface.maxAngularVelocity;
		}
	}

	/// <summary>
	/// Update recomputes the enabled flags of the shooting and moving interfaces every frame from
	/// the state, so the flags set here on those two last only until the next Update.
	/// </summary>
	public static void Activate() {
		_instance.shootingInterface.enabled = true;
		_instance.pieceMovingInterface.enabled = true;
		_instance.kickoffController.enabled = true;
		_instance.enabled = true;
		CameraController.instance.enabled = true;
	}

	/// <summary>
	/// The null check lets this be called before any GameController has started.
	/// </summary>
	public static void Deactivate() {
		if (_instance != null) {
			_instance.shootingInterface.enabled = false;
			_instance.pieceMovingInterface.enabled = false;
			_instance.kickoffController.enabled = false;
			_instance.enabled = false;
			CameraController.instance.enabled = false;
		}
	}

	#endregion

	#region Games	
	/// <summary>
	/// The first four assignments choose the input source. The human interfaces or the AIs are
	/// enabled only in Shooting or Moving, matched to the current player's type, and in every other
	/// state all four are off. States with no case here, such as Moving, Shooting, Flickoff,
	/// ResolvingMove and ReplayingShot, do nothing and are left by outside callbacks.
	/// </summary>
	private void Update() {
		if (currentGame != null) {
			shootingInterface.enabled = currentGame.state == Game.State.Shooting && currentGame.currentPlayer.type == Player.Type.Human;
			pieceMovingInterface.enabled = currentGame.state == Game.State.Moving && currentGame.currentPlayer.type == Player.Type.Human;
			shootingAI.enabled = currentGame.state == Game.State.Shooting && currentGame.currentPlayer.type == Player.Type.AI;
			movingAI.enabled = currentGame.state == Game.State.Moving && currentGame.currentPlayer.type == Player.Type.AI;
			
			switch (currentGame.state) {
					
				case (Game.State.Intializing):
					Intialize();
					break;
					
				case (Game.State.DeterminatingClosestPlayer):
					DetermineClosestPlayer();
					break;
					
				// The ball is spawned only once, and SetupPlayerPieces then leaves Setup on this
				// same frame.
				case (Game.State.Setup):
					if (_ball == null) {
						SpawnBall();
					}
					SetupPlayerPieces();
					break;
					
				case (Game.State.MovingPlayerWithBall):
					MovingPlayerPieceWithBall();
					break;
					
				case (Game.State.ShootingSetup):
					SetupForShooting();
					break;
					
				case (Game.State.ThrowInSetup):
					SetupForThrowIn();
					break;

				case (Game.State.CornerKickSetup):
					SetupForCornerKick();
					break;

				case (Game.State.GoalKickSetup):
					SetupForGoalKick();
					break;

				case (Game.State.Goal):
					ResolveGoal();
					break;
					
				case (Game.State.KickoffSetup):
					SetupKickoff();
					break;
					
				case (Game.State.FreeKickSetup):
					SetupFreeKick();
					break;

				case (Game.State.FoulPlaySetup):
					SetupFoulPlay();
					break;
					
				case (Game.State.PenaltyKickSetup):
					SetupPenaltyKick();
					break;
					
				case (Game.State.Pause):
					break;
			}
		}
	}

	
	/// <summary>
	/// Only advances the game to Setup. The Setup case of Update then spawns the ball and picks the
	/// first phase.
	/// </summary>
	private void Intialize() {

		currentGame.state = Game.State.Setup;
	}
	
	public static void SetupGame() {
		currentGame.state = Game.State.Setup;
	}
	
	#endregion
	
	#region Public Interface
	
	/// <summary>
	/// Stops the game clock and hands the shot to the replay state. ReplayDone resumes the clock
	/// afterwards.
	/// </summary>
	public static void ShotDone(Shot shot) {
		GameClock.Stop();
		currentGame.state = Game.State.ReplayingShot;
		currentGame.shotToReplay = shot;
	}

	/// <summary>
	/// Routes the finished shot by its result, after restoring the field camera. In normal mode a
	/// pass or dribble gives the ball to whoever is nearest. In a shootout a pass, dribble or miss
	/// hands the next penalty to the other side. A goal goes through ResolveGoal.
	/// </summary>
	public static void ReplayDone() {
		GameClock.Resume();
		CameraController.instance.state = CameraController.State.LookingAtPlayingField;
		CameraController.instance.ResetFieldViewPosition();
		
		switch (currentGame.shotResult) {
			case (Game.ShotResult.Pass):
				switch (currentGame.mode) {
					case (Game.Mode.Normal):
						currentGame.state = Game.State.DeterminatingClosestPlayer;
						break;
						
					case (Game.Mode.PenaltyShootOff):
						SwitchPlayer();
						_instance.SetupPenaltyShootoff();
						break;
				}
				break;
				
			case (Game.ShotResult.Dribble):
				switch (currentGame.mode) {
					case (Game.Mode.Normal):
						currentGame.state = Game.State.DeterminatingClosestPlayer;
						break;
						
					case (Game.Mode.PenaltyShootOff):
						SwitchPlayer();
						_instance.SetupPenaltyShootoff();
						break;
				}
				break;
				
			case (Game.ShotResult.Goal):
				currentGame.state = Game.State.Goal;
				break;
				
			// For set pieces, the side credited with the last touch gives up the ball. For
			// example, if player1 is current and a player1 piece touched last, the turn switches
			// and player2 takes the throw-in.
			case (Game.ShotResult.ThrowIn):
				if (_instance.ShouldSwitchPlayer()) {
					SwitchPlayer();
				}
				currentGame.state = Game.State.ThrowInSetup;
				break;
				
			case (Game.ShotResult.CornerKick):
				if (_instance.ShouldSwitchPlayer()) {
					SwitchPlayer();
				}
				currentGame.state = Game.State.CornerKickSetup;
				break;
				
			case (Game.ShotResult.GoalKick):
				if (_instance.ShouldSwitchPlayer()) {
					SwitchPlayer();
				}
				currentGame.state = Game.State.GoalKickSetup;
				break;

			// A miss always switches sides and sets up the next shootout penalty, whatever the
			// mode.
			case (Game.ShotResult.Miss):
				SwitchPlayer();
				_instance.SetupPenaltyShootoff();
				break;
			}
	}

	public static void PublicStopFoulPlay(){
		_instance.StopFoulPlayTimer ();
	}

	/// <summary>
	/// StopCoroutine with a name stops only coroutines started with that name, which is how
	/// SetupMovement and SetupForShooting start FoulPlayTimer. It also clears the ball's record of
	/// the last piece it hit and blanks the timer display.
	/// </summary>
	private void StopFoulPlayTimer() {
		StopCoroutine("FoulPlayTimer");	
		GetBall().GetComponent<BallController>().ResetBallCollision();
		InGameGUI.SetTimer(0.0f);
	}

	/// <summary>
	/// Counts down maxFoulPlayTime seconds and shows the remaining time each frame. If nothing
	/// stops it first, it records the ball holder as the offender and enters FoulPlaySetup.
	/// Clearing _setupFoulPlayStarted first makes SetupFoulPlay begin from its opening phase.
	/// </summary>
	private IEnumerator FoulPlayTimer() {
		Debug.Log ("start foul playtimer");
		float shiftTime = Time.time + maxFoulPlayTime;
		_setupFoulPlayStarted = false;
		while (Time.time < shiftTime) {
			InGameGUI.SetTimer(shiftTime - Time.time);
			yield return null;
		}		
		InGameGUI.SetTimer(0.0f);
		_playerPieceCommitingFoul = currentGame.playerPieceWithBall;
		currentGame.state = Game.State.FoulPlaySetup;
	}

	private void SetArrow() {
		arrowController.UpdatePosition(_ball.transform.position);
	}

	public void TurnOffArrow() {
		arrowController.SetMeshRenderer(false);
	}

	public static void FlickOffDone() {
		currentGame.state = Game.State.DeterminatingClosestPlayer;
		CameraController.instance.state = CameraController.State.LookingAtPlayingField;
		CameraController.instance.ResetFieldViewPosition();
	}
	
	/// <summary>
	/// Enters the move phase: points the arrow at the ball, resets the human and AI movers and
	/// highlights the movable pieces. IsMovementTimed is false only after a goal kick or pass, so
	/// the countdown starts only in those two cases.
	/// </summary>
	public void SetupMovement() {
		SetArrow();
		currentGame.state = Game.State.Moving;

		pieceMovingInterface.Reset();
		movingAI.Reset();

		UpdatePlayerPieceHighlight();
		
		InGameGUI.SplashText(string.Format(Localization.Text("player-move"), currentGame.currentPlayer.teamName));
		
		if (!IsMovementTimed()) {
			StartCoroutine("FoulPlayTimer");
		}
	}
	
	/// <summary>
	/// Called when a side finishes moving. The coroutine decides whether the other side moves next
	/// or the shot begins.
	/// </summary>
	public static void MovementDone() {
		_instance.TurnOffArrow();
		_instance.StartCoroutine(_instance.ResolveMovement());
	}
	
	/// <summary>
	/// ResolvingMove makes Update disable all input during the 0.2 second pause. For example, if
	/// player1 holds the ball, player1 moves first, then the switch gives player2 a move. The next
	/// switch returns to player1, who owns the holder, so shooting begins.
	/// </summary>
	private IEnumerator ResolveMovement() {
		currentGame.state = Game.State.ResolvingMove;
		yield return new WaitForSeconds(0.2f);
		SwitchPlayer();
		if (currentGame.currentPlayer == currentGame.playerPieceWithBall.player) {
			SetupShooting();
		}
		else {
			currentGame.state = Game.State.Moving;
			_instance.pieceMovingInterface.Reset();
			_instance.movingAI.Reset();
			InGameGUI.SplashText(string.Format(Localization.Text("player-move"), currentGame.currentPlayer.teamName));
		}
		_instance.UpdatePlayerPieceHighlight();
	}

	/// <summary>
	/// The camera follows the ball only for a human shooter. For an AI shooter the camera is left
	/// as it was.
	/// </summary>
	private static void SetupShooting() {
		if (currentGame.currentPlayer.type == Player.Type.Human) {
			CameraController.instance.state = CameraController.State.FollowingBall;
			CameraController.instance.SetupForShot();
		}
		currentGame.state = Game.State.ShootingSetup;
		InGameGUI.SplashText(string.Format(Localization.Text("player-shoot"), currentGame.currentPlayer.teamName));
	}
	
	/// <summary>
	/// Highlights the current side's outfield pieces except the ball holder, and only while in
	/// Moving. Every other outfield piece is unhighlighted. Goalkeepers are not touched here.
	/// </summary>
	private void UpdatePlayerPieceHighlight() {
		foreach (PlayerPiece piece in player1Pieces) {
			if (currentGame.player1 == currentGame.currentPlayer && currentGame.state == Game.State.Moving && piece != currentGame.playerPieceWithBall) {
				piece.Highlight();
			}
			else {
				piece.Unhighlight();
			}
		}
		
		foreach (PlayerPiece piece in player2Pieces) {
			if (currentGame.player2 == currentGame.currentPlayer && currentGame.state == Game.State.Moving && piece != currentGame.playerPieceWithBall) {
				piece.Highlight();
			}
			else {
				piece.Unhighlight();
			}
		}
	}
	
	/// <summary>
	/// A goal only counts while in Shooting, so the ball entering a goal during scripted setups is
	/// ignored.
	/// </summary>
	public static void BallEnteredGoal() {
		if (currentGame.state == Game.State.Shooting) {
			InGameGUI.SplashText(Localization.Text("splash-goal"));
			SoundController.PlayGoal();
			currentGame.shotResult = Game.ShotResult.Goal;
		}
	}
	
	/// <summary>
	/// Once a goal is recorded, a later out-of-bounds report cannot overwrite it. Otherwise the
	/// latest report wins.
	/// </summary>
	public static void BallOutOfBounds(Game.ShotResult shotResult) {
		if (currentGame.shotResult != Game.ShotResult.Goal) {
			SoundController.PlayOutOfBounds();
			InGameGUI.SplashText(shotResult.ToString());
			currentGame.shotResult = shotResult;
		}
	}

	/// <summary>
	/// Credits the goal by the ball's side of the field: positive x scores for player1, otherwise
	/// for player2. The turn always ends with the conceding side. For example, if player1 is
	/// current and the ball ends at x &gt; 0, player1 scores and the turn switches to player2. If
	/// player2 was current, player2 keeps the turn.
	/// </summary>
	private void ResolveGoal() {
		bool samePlayerKeepsTurn = false;
		if (_ball.transform.position.x > 0) {
			currentGame.player1Score++;
			if (currentGame.currentPlayer == currentGame.player2) {
				samePlayerKeepsTurn = true;	
			}
		}
		else {
			currentGame.player2Score++;
			if (currentGame.currentPlayer == currentGame.player1) {
				samePlayerKeepsTurn = true;	
			}
		}
		
		LetGoOfSelectedPlayerPiece();
		if(!samePlayerKeepsTurn)
			SwitchPlayer();
		
		// With a goals limit, either side reaching endGameConditionAmount ends the match before
		// any kickoff is prepared.
		if (currentGame.endGameCondition == Game.EndGameCondition.Goals) {
			if (currentGame.player1Score >= currentGame.endGameConditionAmount || currentGame.player2Score >= currentGame.endGameConditionAmount) {
				MasterController.EndGame();
				return;
			}	
		}
			
		// Normal mode waits for a kickoff, timed from now. A shootout goes straight to the next
		// penalty.
		switch (currentGame.mode) {
			case (Game.Mode.Normal):
				_kickoffSetupStart = Time.time;
				_kickoffSetupStarted = false;
				currentGame.state = Game.State.KickoffSetup;
				break;
				
			case (Game.Mode.PenaltyShootOff):
				SetupPenaltyShootoff();
				break;
		}
	}

	/// <summary>
	/// Resets the pieces on the first frame, then waits 2 seconds from _kickoffSetupStart. After
	/// that it re-centres the ball once, at height 1 with all motion cleared, and collects every
	/// outfield piece inside the centre circle along with a target outside it.
	/// </summary>
	private void SetupKickoff() {
		if (!_playerPiecesReset) {
			GetComponent<PlayerPieceController>().Reset();
			_playerPiecesReset = true;
		}
		
		if (Time.time > _kickoffSetupStart+ 2.0f) {
			if (!_kickoffSetupStarted) {
				_ball.rigidbody.angularVelocity = Vector3.zero;
				_ball.rigidbody.velocity = Vector3.zero;
				_ball.transform.rotation = Quaternion.identity;
				_ball.transform.position = new Vector3(0.0f, 1, 0.0f);
				
				_piecesToMove = new List<PlayerPiece>();
				_piecesStartPositions = new List<Vector3>();
				_piecesEndPositions = new List<Vector3>();
				
				foreach (PlayerPiece piece in player1Pieces) {
					if (PlayingField.IsInsideCenterCircle(piece.transform.position)) {
						_piecesToMove.Add(piece);
						_piecesStartPositions.Add(piece.transform.position);
						_piecesEndPositions.Add(PlayingField.CalculatePositionOutsideCenterCircle(piece.transform.position));
					}
				}
				
				foreach (PlayerPiece piece in player2Pieces) {
					if (PlayingField.IsInsideCenterCircle(piece.transform.position)) {
						_piecesToMove.Add(piece);
						_piecesStartPositions.Add(piece.transform.position);
						_piecesEndPositions.Add(PlayingField.CalculatePositionOutsideCenterCircle(piece.transform.position));
					}
				}
				_kickoffSetupStarted = true;
			}
			// For example, with movePlayerPieceWithBallTime at 1, 2.5 seconds after the start
			// gives progress 0.5, and the pieces are halfway to their targets.
			float progress = ((Time.time - _kickoffSetupStart - 2.0f) / movePlayerPieceWithBallTime);
			if (progress < 1.0f) {
				for (int i = 0; i < _piecesToMove.Count; i++) { 
					_piecesToMove[i].transform.position = Vector3.Lerp(_piecesStartPositions[i],_piecesEndPositions[i],progress);
				}
			}
			else {
				// Clears the reset guard for the next kickoff, then gives the ball to the kicking
				// side's piece nearest the centre.
				_playerPiecesReset = false;
				List<PlayerPiece> currentPlayerPieces = (currentGame.currentPlayer == currentGame.player1) ? player1Pieces : player2Pieces;
				PlayerPiece closestPlayerPiece = FindClosestPlayerPiece(currentPlayerPieces);
				closestPlayerPiece.Select();
				currentGame.playerPieceWithBall = closestPlayerPiece;
				currentGame.state = Game.State.MovingPlayerWithBall;
			}
		}
	}

	/// <summary>
	/// On the first frame it places the ball where it left the field and collects every outfield
	/// piece within 5 units of it. Each target is 5 units along z toward the middle. For example,
	/// with the ball at z = 10, a piece at z = 8 is sent to z = 3. No sliding happens on that first
	/// frame.
	/// </summary>
	private void SetupForThrowIn() {
		
		if (!_setupThrowInStarted) {
			_ball.transform.rotation = Quaternion.identity;
			_ball.transform.position = currentGame.outOfBoundsPosition;
			_piecesToMove = new List<PlayerPiece>();
			_piecesStartPositions = new List<Vector3>();
			_piecesEndPositions = new List<Vector3>();
			
			foreach (PlayerPiece piece in player1Pieces) {
				if (Vector3.Distance(_ball.transform.position, piece.transform.position) < 5.0f) {
					_piecesToMove.Add(piece);
					_piecesStartPositions.Add(piece.transform.position);
					_piecesEndPositions.Add(piece.transform.position - ((_ball.transform.position.z > 0) ? Vector3.forward : Vector3.back) * 5.0f);
				}
			}
			
			foreach (PlayerPiece piece in player2Pieces) {
				if (Vector3.Distance(_ball.transform.position, piece.transform.position) < 5.0f) {
					_piecesToMove.Add(piece);
					_piecesStartPositions.Add(piece.transform.position);
					_piecesEndPositions.Add(piece.transform.position - ((_ball.transform.position.z > 0) ? Vector3.forward : Vector3.back) * 5.0f);
				}
			}
			
			_setupThrowInStarted = true;
			_setupThrowInStart = Time.time;
		}
		else {
			float progress = (Time.time - _setupThrowInStart) / movePlayerPieceWithBallTime;
			if (progress < 1.0f) {
				for (int i = 0; i < _piecesToMove.Count; i++) { 
					_piecesToMove[i].transform.position = Vector3.Lerp(_piecesStartPositions[i],_piecesEndPositions[i],progress);
				}
			}
			else {
 				// The slide is over, so the previous holder is released and the kicking side's
 				// nearest piece flies onto the ball. The started flag is cleared for the next
 				// throw-in.
 				LetGoOfSelectedPlayerPiece();
				List<PlayerPiece> currentPlayerPieces = (currentGame.currentPlayer == currentGame.player1) ? player1Pieces : player2Pieces;
				PlayerPiece closestPlayerPiece = FindClosestPlayerPiece(currentPlayerPieces);
				closestPlayerPiece.Select();
				currentGame.playerPieceWithBall = closestPlayerPiece;
				currentGame.state = Game.State.MovingPlayerWithBall;
				_setupThrowInStarted = false;
			}
		}
	}

	/// <summary>
	/// Finishes in a single frame. The ball is placed where it went out and no pieces are cleared.
	/// </summary>
	private void SetupForCornerKick() {
		_ball.transform.position = currentGame.outOfBoundsPosition;
		LetGoOfSelectedPlayerPiece();

		List<PlayerPiece> currentPlayerPieces = (currentGame.currentPlayer == currentGame.player1) ? player1Pieces : player2Pieces;
		PlayerPiece closestPlayerPiece = FindClosestPlayerPiece(currentPlayerPieces);
		closestPlayerPiece.Select();
		currentGame.playerPieceWithBall = closestPlayerPiece;
		currentGame.state = Game.State.MovingPlayerWithBall;
	}
	
	/// <summary>
	/// Puts the ball on the kicking side's keeper spot. The penalty-area clearing runs as a
	/// coroutine while the keeper is flown onto the ball.
	/// </summary>
	private void SetupForGoalKick() {
		_ball.transform.position = currentGame.currentPlayer.team.goalKeeperPosition;
		LetGoOfSelectedPlayerPiece();
		StartCoroutine(MovePiecesOutOfPenaltyArea());
		wasGoalKick = true;
		PlayerPiece goalKeeper = (currentGame.currentPlayer == currentGame.player1) ? player1GoalKeeper : player2GoalKeeper;
		goalKeeper.Select();
		currentGame.playerPieceWithBall = goalKeeper;
		currentGame.state = Game.State.MovingPlayerWithBall;
	}
	
	/// <summary>
	/// Clears one penalty area of both teams' outfield pieces: the left area when player1 is
	/// current, the right area when player2 is. Goalkeepers are not in the lists, so they stay
	/// where they are.
	/// </summary>
	private IEnumerator MovePiecesOutOfPenaltyArea() {
		_piecesToMove = new List<PlayerPiece>();
		_piecesStartPositions = new List<Vector3>();
		_piecesEndPositions = new List<Vector3>();
		
		foreach (PlayerPiece piece in player1Pieces) {
			if (currentGame.currentPlayer == currentGame.player1 && PlayingField.IsInsideLeftPenaltyArea(piece.transform.position)) {
				_piecesToMove.Add(piece);
				_piecesStartPositions.Add(piece.transform.position);
				_piecesEndPositions.Add(PlayingField.CalculatePositionOutsidePenaltyArea(piece.transform.position));
			}
			else if (currentGame.currentPlayer == currentGame.player2 && PlayingField.IsInsideRightPenaltyArea(piece.transform.position)) {
				_piecesToMove.Add(piece);
				_piecesStartPositions.Add(piece.transform.position);
				_piecesEndPositions.Add(PlayingField.CalculatePositionOutsidePenaltyArea(piece.transform.position));
			}
		}
		
		foreach (PlayerPiece piece in player2Pieces) {
			if (currentGame.currentPlayer == currentGame.player1 && PlayingField.IsInsideLeftPenaltyArea(piece.transform.position)) {
				_piecesToMove.Add(piece);
				_piecesStartPositions.Add(piece.transform.position);
				_piecesEndPositions.Add(PlayingField.CalculatePositionOutsidePenaltyArea(piece.transform.position));
			}
			else if (currentGame.currentPlayer == currentGame.player2 && PlayingField.IsInsideRightPenaltyArea(piece.transform.position)) {
				_piecesToMove.Add(piece);
				_piecesStartPositions.Add(piece.transform.position);
				_piecesEndPositions.Add(PlayingField.CalculatePositionOutsidePenaltyArea(piece.transform.position));
			}
		}
		_setupForGoalKickStartTime = Time.time;
		float shiftTime = Time.time + movePlayerPieceWithBallTime;
		while (Time.time < shiftTime) {
			for (int i = 0; i < _piecesToMove.Count; i++) { 
				// The interpolation factor is the fraction of movePlayerPieceWithBallTime gone by.
				_piecesToMove[i].transform.position = Vector3.Lerp(_piecesStartPositions[i],_piecesEndPositions[i],(Time.time - _setupForGoalKickStartTime) / movePlayerPieceWithBallTime);
			}
			yield return null;
		}
		// The loop's last frame falls just short of the end, so the pieces are set on it.
		for (int i = 0; i < _piecesToMove.Count; i++) {
			_piecesToMove[i].transform.position = _piecesEndPositions[i];
		}
	}
	
	/// <summary>
	/// Runs every frame of ShootingSetup. The shot result is reset to Dribble, which
	/// BallEnteredGoal or BallOutOfBounds may later overwrite. The holder rises linearly with
	/// progress, so it ends slightly above setupForShootingHeight on the frame progress passes 1.
	/// </summary>
	private void SetupForShooting() {

		currentGame.playerPieceWithBall.Unselect();
		currentGame.shotResult = Game.ShotResult.Dribble;
		if (!_setupForShootingStarted) {
			_setupForShootingStartTime = Time.time;
			_setupForShootingStarted = true;
		}
		
		float progress = ((Time.time - _setupForShootingStartTime) / setupForShootingTime);

		currentGame.playerPieceWithBall.transform.position = new Vector3(currentGame.playerPieceWithBall.transform.position.x, progress * setupForShootingHeight, currentGame.playerPieceWithBall.transform.position.z);
		
		// Stopping before starting keeps a countdown left over from the move phase from running
		// beside the new one.
		if (progress > 1.0f) {
			currentGame.state = Game.State.Shooting;
			_setupForShootingStarted = false;
			if (wasGoalKick) {
				if (currentGame.playerPieceWithBall == player1GoalKeeper || currentGame.playerPieceWithBall == player2GoalKeeper) {
					StartCoroutine(MovePiecesOutOfPenaltyArea());
					wasGoalKick = false;
				}
			}
			StopFoulPlayTimer ();
			StartCoroutine ("FoulPlayTimer");
		}
		
		SetArrow();
	}
	
	/// <summary>
	/// Before handing over the turn, it frees the outgoing side's pieces from kinematic mode and
	/// constraints, except the ball holder.
	/// </summary>
	private static void SwitchPlayer() {
		if (currentGame.currentPlayer == currentGame.player1) {
			foreach (PlayerPiece piece in _instance.player1Pieces) {
				if (piece != currentGame.playerPieceWithBall) {
					piece.rigidbody.isKinematic = false;
					piece.rigidbody.constraints = RigidbodyConstraints.None;
					piece.rigidbody.WakeUp();
				}
			}
			
			currentGame.currentPlayer = currentGame.player2;	
		}
		else {
			// A round is counted each time the turn returns from player2 to player1. After the
			// last round the match ends only if the scores differ, so a draw keeps playing. Before
			// that, it ends early once the lead exceeds the rounds left. For example, with a limit
			// of 5 and round 4, a lead of 3 is more than 2 and ends it. EndGame returns before the
			// current player or the arrow changes.
			if (currentGame.endGameCondition == Game.EndGameCondition.Rounds) {
				currentGame.round++;
				if (currentGame.round > currentGame.endGameConditionAmount) {
					if (currentGame.player1Score > currentGame.player2Score || currentGame.player1Score < currentGame.player2Score) {
						MasterController.EndGame();
						return;
					}	
				}
				else {
					if (Mathf.Abs(currentGame.player1Score - currentGame.player2Score) > currentGame.endGameConditionAmount - currentGame.round + 1) {
						MasterController.EndGame();
						return;
					}
				}
			}
			foreach (PlayerPiece piece in _instance.player2Pieces) {
				if (piece != currentGame.playerPieceWithBall) {
					piece.rigidbody.isKinematic = false;
					piece.rigidbody.constraints = RigidbodyConstraints.None;
					piece.rigidbody.WakeUp();
				}
			}
			currentGame.currentPlayer = currentGame.player1;
		}
		_instance.SetArrow();
	}
	
	/// <summary>
	/// A ball inside a goal area goes to that side's keeper: left area to player1, right area to
	/// player2. Anywhere else it goes to the nearest of all twenty outfield pieces. The turn moves
	/// to that piece's owner, with a message only when the owner changes.
	/// </summary>
	private void DetermineClosestPlayer() {
		LetGoOfSelectedPlayerPiece();
		PlayerPiece closestPlayerPiece = null;
		
		if (PlayingField.IsInsideLeftGoalArea(_ball.transform.position)) {
			closestPlayerPiece = player1GoalKeeper;
		}
		else if (PlayingField.IsInsideRightGoalArea(_ball.transform.position)) {
			closestPlayerPiece = player2GoalKeeper;
		}
		else {
			List<PlayerPiece> playerPiecesToCheck = new List<PlayerPiece>();
			playerPiecesToCheck.AddRange(player1Pieces);
			playerPiecesToCheck.AddRange(player2Pieces);
			closestPlayerPiece = FindClosestPlayerPiece(playerPiecesToCheck);
		}
		closestPlayerPiece.Select();
		currentGame.playerPieceWithBall = closestPlayerPiece;

		if (currentGame.currentPlayer != closestPlayerPiece.player) {
			currentGame.currentPlayer = closestPlayerPiece.player;
			InGameGUI.SplashText(string.Format(Localization.Text("player-takes-ball"), currentGame.currentPlayer.teamName));
		}
		
		currentGame.state = Game.State.MovingPlayerWithBall;
	}
	
	/// <summary>
	/// Linear scan by distance to the ball. On equal distances the earlier piece is kept. An empty
	/// list returns null, and every caller calls Select on the result.
	/// </summary>
	private PlayerPiece FindClosestPlayerPiece(List<PlayerPiece> playerPiecesToCheck) {
		PlayerPiece returnPlayerPiece = null;
		
		foreach (PlayerPiece piece in playerPiecesToCheck) {
			if (returnPlayerPiece == null) {
				returnPlayerPiece = piece;
			}
			else {
				if (Vector3.Distance(_ball.transform.position, piece.transform.position) < Vector3.Distance(_ball.transform.position, returnPlayerPiece.transform.position)) {
					returnPlayerPiece = piece;
				}
			}
		}
		return returnPlayerPiece;
	}

	/// <summary>
	/// Undoes TakeControlOfSelectedPlayerPiece. It re-enables the colliders, drops constraints and
	/// kinematic mode, and wakes the body so physics acts on the piece again. It does nothing when
	/// no piece holds the ball.
	/// </summary>
	private void LetGoOfSelectedPlayerPiece() {
		if (currentGame.playerPieceWithBall != null) {
			currentGame.playerPieceWithBall.Unselect();
			foreach (Collider pieceCollider in currentGame.playerPieceWithBall.GetComponentsInChildren<Collider>()) {
				pieceCollider.enabled = true;
			}
			currentGame.playerPieceWithBall.rigidbody.constraints = RigidbodyConstraints.None;
			currentGame.playerPieceWithBall.rigidbody.isKinematic = false;
			currentGame.playerPieceWithBall.rigidbody.WakeUp();
		}
	}
	
	/// <summary>
	/// Kinematic mode keeps physics from moving the holder, and disabled colliders stop it from
	/// touching anything while scripts move it.
	/// </summary>
	private void TakeControlOfSelectedPlayerPiece() {
		currentGame.playerPieceWithBall.rigidbody.isKinematic = true;
		foreach (Collider pieceCollider in currentGame.playerPieceWithBall.GetComponentsInChildren<Collider>()) {
			pieceCollider.enabled = false;
		}
	}

	/// <summary>
	/// Flies the holder from its start position onto the ball. The ball position is read each
	/// frame, and a sine arc is added on top. For example, at progress 0.5 the piece is halfway
	/// across and at the full movePlayerPieceWithBallHeight. On the first frame progress passes 1,
	/// it snaps exactly onto the ball and the move phase begins.
	/// </summary>
	private void MovingPlayerPieceWithBall() {
		if (!_movingPlayerPieceWithBallStarted) {
			_movingPlayerPieceWithBallStartTime = Time.time;
			_playerPieceWithBallStartPosition = currentGame.playerPieceWithBall.transform.position;
			TakeControlOfSelectedPlayerPiece();
			_movingPlayerPieceWithBallStarted = true;
		}

		float progress = ((Time.time - _movingPlayerPieceWithBallStartTime) / movePlayerPieceWithBallTime);

		currentGame.playerPieceWithBall.transform.position = _ball.transform.position + ((_playerPieceWithBallStartPosition - _ball.transform.position) * (1.0f - progress));
		currentGame.playerPieceWithBall.transform.position += Vector3.up * (Mathf.Sin(progress * Mathf.PI) * movePlayerPieceWithBallHeight);

		if (progress > 1.0f) {
			currentGame.playerPieceWithBall.transform.position = _ball.transform.position;
			_movingPlayerPieceWithBallStarted = false;
			SetupMovement();
		}
	}

	/// <summary>
	/// Puts both sides back on their team formations. Each team must provide at least ten positions
	/// and rotations.
	/// </summary>
	public void ResetPlayerPieces() {
		for (int i = 0; i < 10; i++) {
			player1Pieces[i].transform.position = currentGame.player1.team.positions[i];
			player1Pieces[i].transform.localRotation = currentGame.player1.team.rotations[i];
			player2Pieces[i].transform.position = currentGame.player2.team.positions[i];
			player2Pieces[i].transform.localRotation = currentGame.player2.team.rotations[i];
		}

		player1GoalKeeper.transform.position = currentGame.player1.team.goalKeeperPosition;
		player1GoalKeeper.transform.localRotation = currentGame.player1.team.goalKeeperRotation;
		player2GoalKeeper.transform.position = currentGame.player2.team.goalKeeperPosition;
		player2GoalKeeper.transform.localRotation = currentGame.player2.team.goalKeeperRotation;
	}
	
	/// <summary>
	/// Creates ten outfield pieces per side plus one keeper each from the same prefab, placed from
	/// the teams' formations, then applies the jerseys.
	/// </summary>
	private void SpawnPlayerPieces() {
		player1Pieces = new List<PlayerPiece>();
		player2Pieces = new List<PlayerPiece>();

		for (int i = 0; i < 10; i++) {
			PlayerPiece playerPiece = Instantiate(playerPiecePrefab, currentGame.player1.team.positions[i], currentGame.player1.team.rotations[i]) as PlayerPiece;
			player1Pieces.Add(playerPiece);
			playerPiece = Instantiate(playerPiecePrefab, currentGame.player2.team.positions[i], currentGame.player2.team.rotations[i]) as PlayerPiece;
			player2Pieces.Add(playerPiece);
		}
		player1GoalKeeper = Instantiate(playerPiecePrefab, currentGame.player1.team.goalKeeperPosition, currentGame.player1.team.goalKeeperRotation) as PlayerPiece;
		player1GoalKeeper.isGoalKeeper = true;
		player2GoalKeeper = Instantiate(playerPiecePrefab, currentGame.player2.team.goalKeeperPosition, currentGame.player2.team.goalKeeperRotation) as PlayerPiece;
		player2GoalKeeper.isGoalKeeper = true;
		ChangePlayerPiecesToPurchaseInfo ();
	}
	
	/// <summary>
	/// Reapplies the jerseys, then leaves Setup. Normal mode goes to Flickoff. A shootout starts
	/// with player1 taking the first penalty.
	/// </summary>
	private void SetupPlayerPieces () {
		ChangePlayerPiecesToPurchaseInfo ();
		if (currentGame.state == Game.State.Setup) {
			switch (currentGame.mode) {
				case (Game.Mode.Normal):
					currentGame.state = Game.State.Flickoff;
					break;
					
				case (Game.Mode.PenaltyShootOff):
					currentGame.currentPlayer = currentGame.player1;
					SetupPenaltyShootoff();
					break;
			}
		}
	}
	public static void ChangePlayerPiecesToPurchaseInfo() {
		_instance.SetupPlayersPiecesFromPurchaseInfo(PurchaseInfoNew.getPlayerOneTeamJersey, PurchaseInfoNew.getPlayerTwoTeamJersey);
	}

	public static void SetPlayerPiecesColors(JerseyPurchase playerOneColor, JerseyPurchase playerTwoColor) {
		_instance.SetupPlayersPiecesFromPurchaseInfo(playerOneColor, playerTwoColor);
	}
	
	/// <summary>
	/// Assigns owners and roles before colouring. GetPlayerTouchedBall and DetermineClosestPlayer
	/// read piece.player, so every piece must have an owner.
	/// </summary>
	private void SetupPlayersPiecesFromPurchaseInfo(JerseyPurchase playerOneColor, JerseyPurchase playerTwoColor) {
		foreach (PlayerPiece piece in player1Pieces) {
			piece.isGoalKeeper = false;
			piece.player = currentGame.player1;
		}
		player1GoalKeeper.isGoalKeeper = true;
		player1GoalKeeper.player = currentGame.player1;
		SetPlayerColor (player1Pieces, player1GoalKeeper, playerOneColor.teamJersey, playerOneColor.teamState, player1AnimatedPiece);

		
		foreach (PlayerPiece piece in player2Pieces) {
			piece.isGoalKeeper = false;
			piece.player = currentGame.player2;
		}
		player2GoalKeeper.isGoalKeeper = true;
		player2GoalKeeper.player = currentGame.player2;
		SetPlayerColor (player2Pieces, player2GoalKeeper, playerTwoColor.teamJersey, playerTwoColor.teamState, player2AnimatedPiece);
	}
	/// <summary>
	/// Gives the outfield pieces, the keeper and the animated display piece the same jersey and
	/// team state. The animated piece is always shown as an outfield piece.
	/// </summary>
	protected void SetPlayerColor(List<PlayerPiece> playerPieces, PlayerPiece goalKeeper, TeamJersey teamJersey, TeamState teamState, PlayerPiece animatedPlayer) {
		foreach (PlayerPiece piece in playerPieces) {
			piece.teamState = teamState;
			piece.teamColour = teamJersey;
		}
		animatedPlayer.isGoalKeeper = false;
		animatedPlayer.teamState = teamState;
		animatedPlayer.teamColour = teamJersey;
		goalKeeper.teamState = teamState;
		goalKeeper.teamColour = teamJersey;
	}
	
	/// <summary>
	/// Stops the countdown and, outside demo mode, sends off the piece the moving interface holds.
	/// It then releases the holder, resets both movers and records FreeKick. Pause does nothing in
	/// Update, so play waits until SetStateToAfterFoul starts FreeKickSetup.
	/// </summary>
	public static void FreeKickCommited(PlayerPiece victim) {
		InGameGUI.SplashText(Localization.Text("splash-freekick"));
		SoundController.PlayPenalty();
		_instance.StopFoulPlayTimer();
		if (!MasterController.isDemo) {
			ExplusePlayer(_instance.pieceMovingInterface.piece);
		}
		_instance.LetGoOfSelectedPlayerPiece();
		_instance.pieceMovingInterface.Reset();
		_instance.movingAI.Reset();
		currentGame.shotResult = Game.ShotResult.FreeKick;
		currentGame.state = Game.State.Pause;
		_instance._setupFreeKickStarted = false;
		_instance._victim = victim;
	}
	public static void SetStateToAfterFoul() {
		currentGame.state = Game.State.FreeKickSetup;
	}

	/// <summary>
	/// Shows the foul window and moves the piece to a far-off point. Goalkeepers are never moved
	/// off.
	/// </summary>
	private static void ExplusePlayer(PlayerPiece piece){
		MasterController.ShowFoulWindow ();
			if (piece != GetPlayer1GoalKeeper () && piece != GetPlayer2GoalKeeper ())
				piece.gameObject.transform.position = new Vector3(1000.0f, 1000.0f, 1000.0f);
		
	}

	/// <summary>
	/// Works in three phases. The first frame records the kick spot, which is the victim's ground
	/// position, and the ball's start. Next comes a wait of movePlayerPieceWithBallTime. Last is a
	/// scene lasting 1.5 times that. Because each Lerp starts from the current position, pieces
	/// ease toward their targets.
	/// </summary>
	private void SetupFreeKick() {
		if (!_setupFreeKickStarted) {
			_setupFreeKickStarted = true;
			_setupFreeKickDelayDone = false;
			_setupFreeKickStartTime = Time.time;
			_freeKickPosition = new Vector3(_victim.transform.position.x, 0.0f, _victim.transform.position.z);
			_ballStartPosition = _ball.transform.position;
		}
		else if (!_setupFreeKickDelayDone) {
			float progress = (Time.time - _setupFreeKickStartTime) / movePlayerPieceWithBallTime;		
			if (progress > 1.0f) {
				_setupFreeKickDelayDone = true;
				_setupFreeKickStartTime = Time.time;
			}
		}
		else {
			float progress = (Time.time - _setupFreeKickStartTime) / (movePlayerPieceWithBallTime * 1.5f);
			
			// When the scene ends, the victim becomes the holder and is taken under script
			// control. Its owner gets the turn and the move phase starts.
			if (progress > 1.0f) {
				LetGoOfSelectedPlayerPiece();
				_victim.Select();
				currentGame.playerPieceWithBall = _victim;
				TakeControlOfSelectedPlayerPiece();
				
				currentGame.currentPlayer = _victim.player;
				
				SetupMovement();
			}
			else {
				_victim.rigidbody.angularVelocity = Vector3.zero;
				_victim.rigidbody.velocity = Vector3.zero;


				if (progress < (1.0f / 3.0f)) {
					_victim.transform.position = Vector3.Lerp(_victim.transform.position, _freeKickPosition + (Vector3.up * movePlayerPieceWithBallHeight), progress * 3.0f);
					_victim.transform.rotation = Quaternion.Lerp(_victim.transform.rotation,_victim.GetDefaultRotation(),progress * 3.0f);
					currentGame.playerPieceWithBall.transform.position = Vector3.Lerp(currentGame.playerPieceWithBall.transform.position, new Vector3(currentGame.playerPieceWithBall.transform.position.x, movePlayerPieceWithBallHeight, currentGame.playerPieceWithBall.transform.position.z), progress * 3.0f);
				}
				else if (progress < (2.0f / 3.0f)) {
					_victim.transform.position = _freeKickPosition + (Vector3.up * movePlayerPieceWithBallHeight);
					_victim.transform.rotation = _victim.GetDefaultRotation();
					currentGame.playerPieceWithBall.transform.position = new Vector3(currentGame.playerPieceWithBall.transform.position.x, movePlayerPieceWithBallHeight, currentGame.playerPieceWithBall.transform.position.z);
				}
				else {
					_victim.transform.position = Vector3.Lerp(_victim.transform.position, _freeKickPosition + (Vector3.up * movePlayerPieceWithBallHeight / 2.0f), progress * 3.0f - 2);
					_victim.transform.rotation = _victim.GetDefaultRotation();
					currentGame.playerPieceWithBall.transform.position = Vector3.Lerp(currentGame.playerPieceWithBall.transform.position, new Vector3(currentGame.playerPieceWithBall.transform.position.x, 0.0f, currentGame.playerPieceWithBall.transform.position.z), progress * 3.0f - 2);
					currentGame.playerPieceWithBall.transform.rotation = currentGame.playerPieceWithBall.GetDefaultRotation();
				}
				
				// The ball travels only between progress 1/6 and 5/6. Its Lerp factor (progress*6
				// - 1)/4 runs from 0 to 1 over that span, so at progress 0.5 the factor is 0.5.
				// After 5/6 the ball is set on the spot.
				if (progress >= (1.0f / 6.0f)) {
					if (progress < (5.0f / 6.0f)) {
						_ball.transform.position = Vector3.Lerp(_ballStartPosition, _freeKickPosition, (progress * 6 - 1.0f) / 4.0f) + Vector3.up * Mathf.Sin(Mathf.PI * (progress * 6 - 1.0f) / 5.0f) * movePlayerPieceWithBallHeight / 2.0f;
					}
					else {
						_ball.transform.position = _freeKickPosition;
					}
				}
			}
		}
	}

	/// <summary>
	/// Entered when the countdown expires. After a delay of movePlayerPieceWithBallTime, it picks
	/// the opponent's outfield piece nearest the ball as the new holder. Over the next 1.5 times
	/// that duration, the ball slides to that piece at its current height, the taker rises by a
	/// fifth of the lift height and the offender is lowered to y = 0.2.
	/// </summary>
	private void SetupFoulPlay() {
		if (!_setupFoulPlayStarted) {
			SoundController.PlayPenalty();
			_setupFoulPlayStarted = true;
			_setupFoulPlayDelayDone = false;
			_setupFoulPlayStartTime = Time.time;
			_foulPlayBallStartPosition = _ball.transform.position;
		}
		else if (!_setupFoulPlayDelayDone) {
			float progress = (Time.time - _setupFoulPlayStartTime) / movePlayerPieceWithBallTime;		
			if (progress > 1.0f) {
				_setupFoulPlayDelayDone = true;
				_setupFoulPlayStartTime = Time.time;
				
				_playerPieceTakingBall = FindClosestPlayerPiece((currentGame.currentPlayer == currentGame.player1) ? player2Pieces : player1Pieces);
				_foulNewPlayerStartPosition = _playerPieceTakingBall.transform.position;
				
				_foulPlayerStartPosition = _playerPieceCommitingFoul.transform.position;
			}
		}
		else {
			float progress = (Time.time - _setupFoulPlayStartTime) / (movePlayerPieceWithBallTime * 1.5f);
			
			// The new holder's owner goes straight to shooting, with no move phase.
			if (progress > 1.0f) {
				LetGoOfSelectedPlayerPiece();
				_playerPieceTakingBall.Select();
				currentGame.playerPieceWithBall = _playerPieceTakingBall;
				TakeControlOfSelectedPlayerPiece();
				
				currentGame.currentPlayer = _playerPieceTakingBall.player;
				
				SetupShooting();
			}
			else {
				_playerPieceTakingBall.rigidbody.angularVelocity = Vector3.zero;
				_playerPieceTakingBall.rigidbody.velocity = Vector3.zero;
				
				if (progress < (5.0f / 6.0f)) {
					_ball.transform.position = Vector3.Lerp(_foulPlayBallStartPosition, new Vector3(_playerPieceTakingBall.transform.position.x, _ball.transform.position.y, _playerPieceTakingBall.transform.position.z), progress / (5.0f / 6.0f));
					_playerPieceTakingBall.transform.position = Vector3.Lerp(_playerPieceTakingBall.transform.position, _foulNewPlayerStartPosition + (Vector3.up * movePlayerPieceWithBallHeight / 5.0f), progress / (5.0f / 6.0f));
					_playerPieceCommitingFoul.transform.position = Vector3.Lerp(_foulPlayerStartPosition, new Vector3(_foulPlayerStartPosition.x, 0.2f, _foulPlayerStartPosition.z), progress / (5.0f / 6.0f));
				}
				else {
					_ball.transform.position = new Vector3(_playerPieceTakingBall.transform.position.x, _ball.transform.position.y, _playerPieceTakingBall.transform.position.z);
					_playerPieceTakingBall.transform.position = new Vector3(_playerPieceTakingBall.transform.position.x, _playerPieceTakingBall.transform.position.y, _playerPieceTakingBall.transform.position.z);
					_playerPieceCommitingFoul.transform.position = new Vector3(_playerPieceCommitingFoul.transform.position.x, _playerPieceCommitingFoul.transform.position.y, _playerPieceCommitingFoul.transform.position.z);
				}
			}
		}
	}

	/// <summary>
	/// Unlike a free kick, this stops no countdown and sends no piece off. It goes straight to
	/// PenaltyKickSetup.
	/// </summary>
	public static void PenaltyKickCommited(PlayerPiece victim) {
		InGameGUI.SplashText(Localization.Text("splash-penalty"));
		_instance.LetGoOfSelectedPlayerPiece();
		_instance.pieceMovingInterface.Reset();
		_instance.movingAI.Reset();
		currentGame.shotResult = Game.ShotResult.PenaltyKick;
		currentGame.state = Game.State.PenaltyKickSetup;
		_instance._victim = victim;
		_instance._setupPenaltyKickStarted = false;
	}
	
	/// <summary>
	/// A foul on player1 is taken from the right penalty spot, and one on player2 from the left.
	/// Outfield pieces of both teams inside that area, except the victim, are pushed along x by the
	/// area's width. The defending keeper is made kinematic without gravity and sent to its goal
	/// position. The scene lasts 1.5 times the base duration in normal play and 3 times in a
	/// shootout.
	/// </summary>
	private void SetupPenaltyKick() {
		if (!_setupPenaltyKickStarted) {
			if (currentGame.mode == Game.Mode.Normal) {
				SoundController.PlayPenalty();
			}
			_ballStartPosition = _ball.transform.position;
			_penaltyKickPosition = (_victim.player == currentGame.player1) ? PlayingField.GetRightPenaltyKickPosition() : PlayingField.GetLeftPenaltyKickPosition();
			
			_playerPiecesInsidePenaltyArea = new List<PlayerPiece>();
			foreach (PlayerPiece piece in player1Pieces) {
				if (((_victim.player == currentGame.player2) ? PlayingField.IsInsideLeftPenaltyArea(piece.transform.position) : PlayingField.IsInsideRightPenaltyArea(piece.transform.position)) && piece != _victim) {
					_playerPiecesInsidePenaltyArea.Add(piece);
				}
			}
			foreach (PlayerPiece piece in player2Pieces) {
				if (((_victim.player == currentGame.player2) ? PlayingField.IsInsideLeftPenaltyArea(piece.transform.position) : PlayingField.IsInsideRightPenaltyArea(piece.transform.position)) && piece != _victim) {
					_playerPiecesInsidePenaltyArea.Add(piece);
				}
			}
			
			// Indexes are found with IndexOf, which matches the order the pieces were added, so
			// each piece's slot in the two arrays lines up.
			_startPositions = new Vector3[_playerPiecesInsidePenaltyArea.Count + 1];
			_targetPositions = new Vector3[_playerPiecesInsidePenaltyArea.Count + 1];
			foreach (PlayerPiece piece in _playerPiecesInsidePenaltyArea) {
				_startPositions[_playerPiecesInsidePenaltyArea.IndexOf(piece)] = piece.transform.position;
				_targetPositions[_playerPiecesInsidePenaltyArea.IndexOf(piece)] = piece.transform.position + (PlayingField.instance.penaltyArea.x * ((_victim.player == currentGame.player1) ? Vector3.left : Vector3.right));
			}
			// The keeper defending the penalty is the victim's opponent's, whichever side is current.
			PlayerPiece goalKeeper = (_victim.player == currentGame.player1) ? player2GoalKeeper : player1GoalKeeper;
			_playerPiecesInsidePenaltyArea.Add(goalKeeper);
			goalKeeper.rigidbody.isKinematic = true;
			goalKeeper.rigidbody.useGravity = false;
			_startPositions[_startPositions.Length - 1] = goalKeeper.transform.position;
			_targetPositions[_targetPositions.Length - 1] = PlayingField.GetGoalKeeperPosition(goalKeeper.player);
			
			_setupPenaltyKickStartTime = Time.time;
			_setupPenaltyKickStarted = true;
		}
		else {
			float progress = (Time.time - _setupPenaltyKickStartTime) / (movePlayerPieceWithBallTime * ((currentGame.mode == Game.Mode.Normal) ? 1.5f : 3.0f));
			
			if (progress > 1.0f) {
				LetGoOfSelectedPlayerPiece();
				_victim.Select();
				currentGame.playerPieceWithBall = _victim;
				TakeControlOfSelectedPlayerPiece();
				
				currentGame.currentPlayer = _victim.player;
				
				SetupShooting();
			}
			else {
				_victim.rigidbody.angularVelocity = Vector3.zero;
				_victim.rigidbody.velocity = Vector3.zero;
				
				
				if (progress < (1.0f / 3.0f)) {
					_victim.transform.position = Vector3.Lerp(_victim.transform.position,	_penaltyKickPosition + (Vector3.up * movePlayerPieceWithBallHeight), progress * 3.0f);
					_victim.transform.rotation = Quaternion.Lerp(_victim.transform.rotation, _victim.GetDefaultRotation(), progress * 3.0f);
					currentGame.playerPieceWithBall.transform.position = Vector3.Lerp(currentGame.playerPieceWithBall.transform.position, new Vector3(currentGame.playerPieceWithBall.transform.position.x, movePlayerPieceWithBallHeight, currentGame.playerPieceWithBall.transform.position.z), progress * 3.0f);
				}
				else if (progress < (2.0f / 3.0f)) {
					_victim.transform.position = _penaltyKickPosition + (Vector3.up * movePlayerPieceWithBallHeight);
					_victim.transform.rotation = _victim.GetDefaultRotation();
					currentGame.playerPieceWithBall.transform.position = new Vector3(currentGame.playerPieceWithBall.transform.position.x, movePlayerPieceWithBallHeight, currentGame.playerPieceWithBall.transform.position.z);
				}
				else {
					_victim.transform.position = Vector3.Lerp(_victim.transform.position, _penaltyKickPosition + (Vector3.up * movePlayerPieceWithBallHeight / 2.0f), progress * 3.0f - 2);
					_victim.transform.rotation = _victim.GetDefaultRotation();
					currentGame.playerPieceWithBall.transform.position = Vector3.Lerp(currentGame.playerPieceWithBall.transform.position, new Vector3(currentGame.playerPieceWithBall.transform.position.x, 0.0f, currentGame.playerPieceWithBall.transform.position.z), progress * 3.0f - 2);
					currentGame.playerPieceWithBall.transform.rotation = currentGame.playerPieceWithBall.GetDefaultRotation();
				}
				// Between progress 1/6 and 5/6, the listed pieces and the keeper arc toward their
				// targets, and gravity and non-kinematic physics are turned back on for each of
				// them every frame. After 5/6 the ball is set on the spot.
				if (progress >= (1.0f / 6.0f)) {
					if (progress < (5.0f / 6.0f)) {
						_ball.transform.position = Vector3.Lerp(_ballStartPosition, _penaltyKickPosition, (progress * 6 - 1.0f) / 4.0f) + Vector3.up * Mathf.Sin(Mathf.PI * (progress * 6 - 1.0f) / 5.0f) * movePlayerPieceWithBallHeight / 2.0f;
						
						foreach (PlayerPiece piece in _playerPiecesInsidePenaltyArea) {
							piece.transform.rotation = piece.GetDefaultRotation();
							piece.transform.position = Vector3.Lerp(piece.transform.position, _targetPositions[_playerPiecesInsidePenaltyArea.IndexOf(piece)], (progress * 6 - 1.0f) / 4.0f) + Vector3.up * Mathf.Sin(Mathf.PI * (progress * 6 - 1.0f) / 5.0f) * movePlayerPieceWithBallHeight;
							piece.rigidbody.isKinematic = false;
							piece.rigidbody.useGravity = true;
						}
					}
					else {
						_ball.transform.position = _penaltyKickPosition;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// True when the side credited with the last ball contact is the current player.
	/// </summary>
	private bool ShouldSwitchPlayer() {
		if(GetPlayerTouchedBall() == currentGame.currentPlayer)
			return true;
		return false;
	}

	/// <summary>
	/// With no recorded contact the current player is credited. Otherwise player2 is credited when
	/// the piece is one of player2's outfield pieces or player2's keeper, and player1 is credited
	/// for any other piece.
	/// </summary>
	public static Player GetPlayerTouchedBall() {
		if (GetBall().GetComponent<BallController>().ballCollisionPlayerPiece == null) {
			return currentGame.currentPlayer;
		}
		else {
			if (_instance.IsLatestCollisionPlayer2(GetBall().GetComponent<BallController>().ballCollisionPlayerPiece)) {
				return currentGame.player2;
			}
			else {
				return currentGame.player1;
			}

		}
	}

	private bool IsLatestCollisionPlayer1(PlayerPiece playerPiece) {
		foreach(PlayerPiece piece in player1Pieces){
			if (playerPiece == piece) {
				return true;
			}
		}
		if (player1GoalKeeper == playerPiece) {
			return true;
		}
		return false;
	}

	private bool IsLatestCollisionPlayer2(PlayerPiece playerPiece) {
		foreach(PlayerPiece piece in player2Pieces){
			if (playerPiece == piece) {
				return true;
			}
		}
		if (player2GoalKeeper == playerPiece) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// False when no instance exists. Otherwise true unless the last result was a goal kick or a
	/// pass.
	/// </summary>
	public static bool IsMovementTimed() {
		if (_instance == null) {
			return false;
		}
		
		return (currentGame.shotResult != Game.ShotResult.GoalKick) && (currentGame.shotResult != Game.ShotResult.Pass);
	}
	
	/// <summary>
	/// Each of these material setters is a no-op before a GameController has started.
	/// </summary>
	public static void SetPlayer1Material(Renderer renderer) {
		if (_instance != null) {
			renderer.material = _instance.player1Material;	
		}
	}
	
	public static void SetPlayer2Material(Renderer renderer) {
		if (_instance != null) {
			renderer.material = _instance.player2Material;	
		}
	}

	public static void SetAnimatedPlayerMaterial(Material material) {
		if (_instance != null) {
			_instance.jerseyAnimatedPlayerPiece.SetMaterial(material);
		}
	}

	public static void SetAnimatedOpponentMaterial(Material material) {
		if (_instance != null) {
			_instance.opponentAnimatedPlayerPiece.SetMaterial(material);
		}
	}
	
	/// <summary>
	/// Starts or stops the piece's rotation coroutine by name, which the string form of
	/// StopCoroutine needs.
	/// </summary>
	public static void SetAnimatedPlayerPieceRotate(bool b) {
		if (_instance != null)  {
			if (b) {
				_instance.jerseyAnimatedPlayerPiece.StartCoroutine("RotatePiece");
			}
			else {
				_instance.jerseyAnimatedPlayerPiece.StopCoroutine("RotatePiece");
			}
		}
	}
	
	public static void SetAnimatedOpponentPlayerPieceRotate(bool b) {
		if (_instance != null)  {
			if (b) {
				_instance.opponentAnimatedPlayerPiece.StartCoroutine("RotatePiece");
			}
			else {
				_instance.opponentAnimatedPlayerPiece.StopCoroutine("RotatePiece");
			}
		}
	}
	
	/// <summary>
	/// Returns null before Start, and also on a network client, where the ball is not spawned here.
	/// </summary>
	public static GameObject GetBall() {
		if (_instance == null) {
			return null;	
		}
		
		return _instance._ball;
	}
	
	#endregion

	private void OnGUI() {
	}
	
	#region Remote Flag
	
	/// <summary>
	/// Asks every other peer to run DoRemoteFlickoff through this object's network view.
	/// </summary>
	public static void RemoteFlickoff() {
		_instance.networkView.RPC("DoRemoteFlickoff", RPCMode.Others);
	}

	public static List<PlayerPiece> GetPlayer1PlayerPieces() {
		return _instance.player1Pieces;
	}

	public static List<PlayerPiece> GetPlayer2PlayerPieces() {
		return _instance.player2Pieces;
	}

	/// <summary>
	/// Any current player other than player1 is treated as player2 here and in the other
	/// current/opponent getters below.
	/// </summary>
	public static List<PlayerPiece> GetCurrentPlayerPieces() {
		if (currentGame.currentPlayer == currentGame.player1) {
			return _instance.player1Pieces;
		}
		else {
			return _instance.player2Pieces;
		}
	}

	public static List<PlayerPiece> GetOpenentPlayerPieces() {
		if (currentGame.currentPlayer == currentGame.player1) {
			return _instance.player2Pieces;
		}
		else {
			return _instance.player1Pieces;
		}
	}

	public static PlayerPiece GetPlayer1GoalKeeper() {
		return _instance.player1GoalKeeper;
	}

	public static PlayerPiece GetPlayer2GoalKeeper() {
		return _instance.player2GoalKeeper;
	}
	
	public static PlayerPiece GetCurrentGoalKeeper() {
		if (currentGame.currentPlayer == currentGame.player1) {
			return _instance.player1GoalKeeper;
		}
		else {
			return _instance.player2GoalKeeper;
		}
	}

	public static PlayerPiece GetOponentGoalKeeper() {

		if (currentGame.currentPlayer == currentGame.player1) {
			return _instance.player2GoalKeeper;
		}
		else {
			return _instance.player1GoalKeeper;
		}
	}

	/// <summary>
	/// Starts one shootout penalty. The current side's tenth outfield piece takes it, and the
	/// started flag is cleared so SetupPenaltyKick rebuilds its positions on the next frame.
	/// </summary>
	private void SetupPenaltyShootoff() {
		InGameGUI.SplashText(string.Format(Localization.Text("splash-round"), currentGame.round));
		
		_victim = (currentGame.currentPlayer == currentGame.player1) ? player1Pieces[9] : player2Pieces[9];
		currentGame.playerPieceWithBall = _victim;
		_instance.LetGoOfSelectedPlayerPiece();
		_instance.pieceMovingInterface.Reset();
		
		_instance._setupPenaltyKickStarted = false;
		currentGame.state = Game.State.PenaltyKickSetup;
	}

	#endregion

	#region RemoteMethods
	
	/// <summary>
	/// Run on remote peers when RemoteFlickoff is called there. It triggers the flick-off locally.
	/// </summary>
	[RPC]
	private void DoRemoteFlickoff() {
		FlickoffController.Flickoff();
	}
	
	#endregion
	
}
