using System.Collections;
using Gravity;
using Lidgren.Network;
using UnityEngine;

/// <summary>
/// Owns the connection to the game server and tells when it is made, lost and made again; the
/// SessionController beside it logs in over it. With no host set, no connection is made; a lost or
/// refused connection is tried again after reconnectDelay seconds.
/// </summary>
public class ConnectionController : MonoBehaviour
{
	private static ConnectionController instance;
	private SessionController sessionController;
	private bool connected = false;
	private bool wasConnected = false;

	public string host;
	public int port;
	public float reconnectDelay = 2;

	public event System.Action Connected;
	public event System.Action Disconnected;
	public event System.Action Reconnected;

	public SessionController SessionController {
		get { return sessionController; }
	}

	public static ConnectionController Instance {
		get {
			if (!instance) {
				instance = FindObjectOfType (typeof(ConnectionController)) as ConnectionController;
				if (!instance)
					Debug.Log ("Can not find ConnectionController instance");
			}

			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
		sessionController = GetComponent<SessionController> ();
	}

	void Start ()
	{
		if (string.IsNullOrEmpty (host))
			return;

		NetworkCore.Instance.StatusChanged += OnStatusChanged;
		NetworkCore.Instance.Client.Connect (host, port);
	}

	void OnDisable ()
	{
		instance = null;
	}

	void OnStatusChanged (NetConnectionStatus status)
	{
		if (status == NetConnectionStatus.Connected) {
			connected = true;
			var made = wasConnected ? Reconnected : Connected;
			wasConnected = true;
			if (made != null)
				made ();
		} else if (status == NetConnectionStatus.Disconnected) {
			if (connected && Disconnected != null)
				Disconnected ();
			connected = false;
			StartCoroutine (ConnectLater ());
		}
	}

	IEnumerator ConnectLater ()
	{
		yield return new WaitForSecondsRealtime (reconnectDelay);
		NetworkCore.Instance.Client.Connect (host, port);
	}
}
