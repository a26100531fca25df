using UnityEngine;

/// <summary>
/// Owns the connection to the game server and tells when it is made, lost and made again; the
/// SessionController beside it logs in over it.
/// </summary>
public class ConnectionController : MonoBehaviour
{
	private static ConnectionController instance;
	private SessionController sessionController;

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

	void OnDisable ()
	{
		instance = null;
	}
}
