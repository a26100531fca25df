/*
 * Tracks the client's login session as a small state machine driven by connection events and by
 * the server's login, logout and reconnect replies. Invalid means there is no connection; Login
 * and Logout are settled states, and LoggingIn and LoggingOut are waiting for a reply. Each
 * request starts a single timeout through TimeService that reverts the state if no reply arrives,
 * and each reply stops that timeout. A successful login or reconnect raises LoggedIn, while a
 * successful logout or a disconnect raises LoggedOut.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Gravity;
using Gravity.Chicken;

public class SessionController : MonoBehaviour
{
	public enum SessionState
	{
		Invalid,
		Logout,
		Login,
		LoggingIn,
		LoggingOut
	}

	private static readonly Gravity.ILogger logger = new UnityLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

	private ConnectionController connectionController = null;
	private SessionState currentState = SessionState.Invalid;

	private IEnumerator timeoutTask = null;
	/// <summary>
	/// Set on a successful login or reconnect and cleared only by a successful logout.
	/// OnReconnected uses it to decide between reconnecting and staying logged out.
	/// </summary>
	private bool hasLoggedIn = false;
	/// <summary>
	/// Set only by a successful full login and never cleared, so DoReconnect sends a request only
	/// after at least one real login has supplied a token.
	/// </summary>
	private bool startGameLoggedIn = false;
	/// <summary>
	/// Seconds to wait for any reply. With the default of 10, a login sent at t=0 that gets no
	/// answer reverts to Logout at about t=10.
	/// </summary>
	public float timeout = 10;

	/// <summary>
	/// Token from the last successful login reply, which DoReconnect sends back to the server.
	/// </summary>
	private string loginToken = null;

	private LoginType currentLoginType;

	public event System.Action LoggedIn;
	public event System.Action LoggedOut;

	public SessionState CurrentState {
		get { return currentState; }
	}

	public LoginType CurrentLoginType {
		get { return currentLoginType; }
		set { currentLoginType = value; }
	}

	public string LoginToken {
		get { return loginToken; }
	}

	void Awake ()
	{
		connectionController = GetComponent<ConnectionController> ();
		connectionController.Connected += OnConnected;
		connectionController.Disconnected += OnDisconnected;
		connectionController.Reconnected += OnReconnected;
		ClientNetworkService.Instance.ReplyLoginEvent += OnReplyLoginEvent;
		ClientNetworkService.Instance.ReplyLogoutEvent += OnReplyLogoutEvent;
		ClientNetworkService.Instance.ReplyReconnectEvent += OnReplyReconnectEvent;
	}

	void OnDestroy ()
	{
		connectionController.Connected -= OnConnected;
		connectionController.Disconnected -= OnDisconnected;
		connectionController.Reconnected -= OnReconnected;
		ClientNetworkService.Instance.ReplyLoginEvent -= OnReplyLoginEvent;
		ClientNetworkService.Instance.ReplyLogoutEvent -= OnReplyLogoutEvent;
		ClientNetworkService.Instance.ReplyReconnectEvent -= OnReplyReconnectEvent;
	}

	/*
	 * Login.
	 */
	public void Login ()
	{
		if (currentState == SessionState.Invalid) {
			logger.Warn ("Login failed. invalid state {0}", currentState);
			return;
		}

		// LoggingIn counts as logged in here, so a second call made while a request is pending
		// sends nothing.
		if (currentState == SessionState.Login || currentState == SessionState.LoggingIn) {
			logger.Warn ("Already login");
			return;
		}

		DoLogin ();
	}

	/*
	 * Logout.
	 */
	public void Logout ()
	{
		if (currentState == SessionState.Invalid) {
			logger.Warn ("Logout failed. invalid state {0}", currentState);
			return;
		}

		if (currentState == SessionState.Logout || currentState == SessionState.LoggingOut) {
			logger.Warn ("Already logout");
			return;
		}

		DoLogout ();
	}

	void DoReconnect ()
	{
		logger.Info ("DoReconnect");

		// Unlike DoLogin, this method does not change currentState; the reply or
		// OnReconnectTimeout sets it.
		if (!startGameLoggedIn) {
			return;
		}

		ReconnectArgs reconnectArgs = new ReconnectArgs ();
		reconnectArgs.loginToken = connectionController.SessionController.LoginToken;
		reconnectArgs.loginType = LoginType.DeviceID;
		reconnectArgs.deviceID = SystemInfo.deviceUniqueIdentifier;

		ClientNetworkService.Instance.ServerService.Reconnect (reconnectArgs);

		StartTimeout (() => {
			OnReconnectTimeout ();
		});
	}

	void DoLogin ()
	{
		logger.Info ("DoLogin");

		AccountArgs loginArgs = new AccountArgs ();
		loginArgs.loginType = LoginType.DeviceID;
		loginArgs.deviceID = SystemInfo.deviceUniqueIdentifier;

		currentState = SessionState.LoggingIn;
		ClientNetworkService.Instance.ServerService.Login (loginArgs);

		StartTimeout (() => {
			OnLoginTimeout ();
		});
	}

	void DoLogout ()
	{
		logger.Info ("DoLogout");

		currentState = SessionState.LoggingOut;
		ClientNetworkService.Instance.ServerService.Logout ();

		StartTimeout (() => {
			OnLogoutTimeout ();
		});
	}

	/*
	 * Handle the timeout event.
	 */
	void OnReconnectTimeout ()
	{
		logger.Info ("OnReconnectTimeout");
		currentState = SessionState.Logout;
		timeoutTask = null;
	}

	void OnLoginTimeout ()
	{
		logger.Info ("OnLoginTimeout");
		currentState = SessionState.Logout;
		timeoutTask = null;
	}

	/// <summary>
	/// When a logout gets no reply, the session is treated as still open.
	/// </summary>
	void OnLogoutTimeout ()
	{
		logger.Info ("OnLogoutTimeout");
		currentState = SessionState.Login;
		timeoutTask = null;
	}

	/*
	 * Network event handlers.
	 */
	void OnDisconnected ()
	{
		logger.Info ("OnDisconnected");
		// Invalid blocks Login and Logout until OnConnected. hasLoggedIn is kept so OnReconnected
		// can restore the session; a pending request's timeout is cancelled so it cannot leave Invalid.
		currentState = SessionState.Invalid;
		StopTimeout ();
		if (LoggedOut != null) {
			LoggedOut ();
		}
	}

	void OnConnected ()
	{
		logger.Info ("OnConnected");
		// The state must move to Logout first, because Login refuses to run from Invalid.
		currentState = SessionState.Logout;
		// The game logs in with the device id as soon as it first reaches the server.
		Login ();
	}

	void OnReconnected ()
	{
		logger.Info ("OnReconnected");
		if (hasLoggedIn) {
			logger.Info ("Re-Reconnect");
			DoReconnect ();
		} else {				
			// With no earlier login there is nothing to restore, so the session is left logged
			// out.
			currentState = SessionState.Logout;
		}
	}

	/*
	 * Message event handlers.
	 */
	void OnReplyReconnectEvent (LoginResult result)
	{
		logger.Info ("Onreconnect: {0}", result);
		if (result == LoginResult.Success) {
			currentState = SessionState.Login;
			hasLoggedIn = true;
			if (LoggedIn != null) {
				LoggedIn ();
			}
		} else {
			currentState = SessionState.Logout;
		}
		StopTimeout ();
	}

	/// <summary>
	/// Replies are applied whatever the current state, so a success that arrives after the timeout
	/// still moves the session to Login.
	/// </summary>
	void OnReplyLoginEvent (LoginResult result, LoginReplyMessage replyMsg)
	{
		logger.Info ("OnLogin: {0}", result);
		if (result == LoginResult.Success) {
			currentState = SessionState.Login;
			hasLoggedIn = true;
			startGameLoggedIn = true;
			loginToken = replyMsg.loginToken;
			if (LoggedIn != null) {
				LoggedIn ();
			}
		} else {
			currentState = SessionState.Logout;
		}
		StopTimeout ();
	}

	void OnReplyLogoutEvent (LoginResult result)
	{
		logger.Info ("OnLogout: {0}", result);
		if (result == LoginResult.Success) {
			currentState = SessionState.Logout;
			hasLoggedIn = false;
			if (LoggedOut != null) {
				LoggedOut ();
			}
		} else {
			currentState = SessionState.Login;
		}
		StopTimeout ();
	}

	void StartTimeout (System.Action action)
	{
		logger.Info ("StartTimeout");
		// Only one timeout can be pending; a timeout that is still running is stopped before the
		// new one replaces it.
		if (timeoutTask != null) {
			logger.Error ("Task is already started");
			TimeService.Instance.StopTask (timeoutTask);
		}
		timeoutTask = TimeService.Instance.CreateScheduledAction (action, System.TimeSpan.FromSeconds (timeout));
		TimeService.Instance.StartTask (timeoutTask);
	}

	void StopTimeout ()
	{
		logger.Info ("StopTimeout");
		// The timeout handlers set timeoutTask to null themselves, so once a timeout has fired
		// this call does nothing.
		if (timeoutTask != null) {
			TimeService.Instance.StopTask (timeoutTask);
			timeoutTask = null;
		}
	}
}
