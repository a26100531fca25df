/*
 * Connects the game to a real server through the network core and keeps that server running across
 * scenes. ServerManager waits for NetworkCore's Initialized event, then creates a RemoteServer or
 * LocalServer according to the inspector mode and calls Init. After that it polls the server each
 * frame and shuts it down when the application quits. RemoteServer.Init wires up the proxies and
 * message handlers, and after each login it requests the player, inventory and state pushes.
 */
using Lidgren.Network;
using UnityEngine;

namespace Gravity.Chicken
{
	public class RemoteServer : IServer
	{
		NetworkCore networkClient;
		ServerServiceProxy serverServiceProxy;
		public RemoteServer ()
		{
		}

		public void Init ()
		{
			networkClient = NetworkCore.Instance;

			// Both proxies write to the same network client, so session requests and game requests
			// share one connection.
			serverServiceProxy = new ServerServiceProxy (networkClient.Client);

			var clientService = ClientService.Instance;
			clientService.ServerService = serverServiceProxy;
			ClientNetworkService.Instance.ServerService = new ServerNetworkServiceProxy (networkClient.Client);

			// The session's replies first; the game's replies take the codes left.
			networkClient.Handlers.ClearHandler ();
			networkClient.Handlers.AddHandlers (ClientNetworkService.Instance.handlers);
			foreach (ClientServiceMsgType msgType in System.Enum.GetValues (typeof(ClientServiceMsgType))) {
				// A code already claimed by a ClientNetworkService handler is kept;
				// ClientService's handler is used only when the slot is empty.
				if (networkClient.Handlers.GetHandler ((ushort)msgType) == null)
					networkClient.Handlers.RegisterHandler ((ushort)msgType, clientService.handlers.GetHandler ((ushort)msgType));
			}

			// SessionController raises LoggedIn after a successful login and after a successful
			// reconnect, so these three data requests are sent again each time.
			ConnectionController.Instance.SessionController.LoggedIn += OnLoggedIn;
		}

		void OnLoggedIn ()
		{
			// The player, inventory and state come as pushes once the session is open.
			serverServiceProxy.GetPlayerData ();
			serverServiceProxy.GetInventoryData ();
			serverServiceProxy.GetStateData ();
		}

		public void Update ()
		{
			// Called once per frame from ServerManager.Update.
			networkClient.GetMessage ();
		}

		public void Shutdown ()
		{
			var connection = ConnectionController.Instance;
			// Skips unsubscribing when the controller or its SessionController is null.
			if (connection != null && connection.SessionController != null)
				connection.SessionController.LoggedIn -= OnLoggedIn;
			networkClient.Shutdown ();
		}
	}

	/*
	 * This class should be persistent  across scenes.
	 * Because the server should be running even if scenes are switched.
	 */
	public class ServerManager : MonoBehaviour
	{	
		[SerializeField]
		private ServerMode serverMode;
		private IServer serverInstance = null;

		public ServerMode Mode {
			get { return serverMode; }
		}

		public IServer ServerInstance {
			get { return serverInstance; }
			set { serverInstance = value; }
		}

		//Singleton
		private static ServerManager instance = null;

		public static ServerManager Instance {
			get {
				if (!instance) {
					// The search result is cached; OnDisable clears the cache so the next access
					// searches the scene again.
					instance = FindObjectOfType (typeof(ServerManager)) as ServerManager;
					if (!instance)
						Debug.Log ("Can not find ServerManager instance"); 
				}

				return instance;
			}
		}

		void OnDisable ()
		{
			instance = null;
		}

		void Awake ()
		{
			// Init runs only once the network core reports that it is ready, so Update does
			// nothing until then.
			NetworkCore.Instance.Initialized += OnNetworkInitialized;

			DontDestroyOnLoad (transform.gameObject);
		}

		void OnNetworkInitialized ()
		{
			Init ();
		}

		void Init ()
		{	
			if (serverMode == ServerMode.RemoteServer) {
				serverInstance = new RemoteServer ();
			} else if (serverMode == ServerMode.LocalServer) {
				serverInstance = new LocalServer ();
			} else {
				Debug.LogError ("Unknown server mode");
			}

			serverInstance.Init ();
		}
		/*
		 * Poll the network message.
		 */
		void Update ()
		{
			if (serverInstance == null) {
				return;
			}

			serverInstance.Update ();
		}

		void OnApplicationQuit ()
		{
			if (serverInstance == null) {
				return;
			}

			serverInstance.Shutdown ();
		}
	}
}
