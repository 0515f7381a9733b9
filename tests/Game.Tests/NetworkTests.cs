using Flickball.DataModel;
using UnityEngine;
using Xunit;

/// <summary>Stands for the other side of the network game: it notes the calls that reach it.</summary>
public class RemoteSide : MonoBehaviour {
	public int flickoffs;

	[RPC]
	private void DoRemoteFlickoff() {
		flickoffs++;
	}
}

public class NetworkTests {
	static Game game { get { return GameController.currentGame; } }

	[Fact]
	public void HostedGameMakesItsBallOnTheNetworkAndFlicksOff() {
		Play.Menu();
		Play.Do("click Two players", "wait 1", "click Network game", "wait 1");
		Assert.True(Network.isServer);
		Assert.Equal(Game.Type.MultiPlayerNetwork, game.type);
		Human.ChooseFormation();
		// Only this side's player chooses here.
		Play.NotShowing("Player 2: choose a formation");
		Play.Do("click " + Localization.Text("splash-flickoff"), "wait 0.2");
		Assert.True(GameController.GetBall().rigidbody.velocity.y != 0);
		Play.WaitFor(Game.State.Moving);
		Play.NoErrors();
	}

	[Fact]
	public void ClientsFlickOffReachesThePeersAndTheServerFlicksTheBall() {
		Play.Menu();
		Play.Do("click Two players", "wait 1", "click Network game", "wait 1");
		Human.ChooseFormation();
		NetworkView local = Object.FindObjectOfType<GameController>().networkView;
		GameObject remote = new GameObject("RemoteSide");
		NetworkView remoteView = remote.AddComponent<NetworkView>();
		RemoteSide side = remote.AddComponent<RemoteSide>();

		// As a client, the flick-off only goes to the server.
		Network.Disconnect();
		local.peers.Add(remoteView);
		Vector3 held = GameController.GetBall().transform.position;
		Play.Do("click " + Localization.Text("splash-flickoff"), "wait 0.2");
		Assert.Equal(1, side.flickoffs);
		Assert.Equal(held, GameController.GetBall().transform.position);

		// As the server, a client's call flicks the ball.
		Network.InitializeServer(1, 25000, false);
		remoteView.peers.Add(local);
		remoteView.RPC("DoRemoteFlickoff", RPCMode.Others);
		Play.Do("wait 0.2");
		Assert.NotEqual(held, GameController.GetBall().transform.position);
		Play.WaitFor(Game.State.Moving);
		Play.NoErrors();
	}
}
