// Stand-in for the Unity engine's networking (not the engine): it runs no server and opens no
// connection. This side can host (InitializeServer makes it the server), objects made through
// Network.Instantiate are plain copies, and an RPC reaches the peer views that the host connected
// to a view in this process.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -1 }

	public static class Network
	{
		public static bool isServer { get; private set; }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { isServer = false; }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) => Object.Instantiate(prefab, position, rotation);
	}

	public class NetworkView : Behaviour
	{
		/// <summary>The views of the other side that this view's calls reach; the host connects them.</summary>
		[NonSerialized] public readonly List<NetworkView> peers = new List<NetworkView>();

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			List<NetworkView> targets = new List<NetworkView>(peers);
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered) targets.Add(this);
			foreach (NetworkView view in targets)
			{
				foreach (Component c in view.gameObject.components.ToArray())
				{
					if (!(c is MonoBehaviour mb)) continue;
					System.Reflection.MethodInfo method = Engine.FindMethod(mb.GetType(), name);
					if (method != null && method.IsDefined(typeof(RPC), false))
						Engine.Call(() => method.Invoke(mb, args));
				}
			}
		}
	}
}
