// The start's online part: the connection to the game server named by --server (ConnectionController's
// host and port) and the scene's CloudStorageService.
// Replies come over a real connection, so the verbs below run frames, letting the network answer
// between them, until the answer is there (for at most 2 s, fewer frames than a login's timeout):
// `login`, `logout` (the session), `disconnect` (the connection is lost, then made again),
// `cloud` (waits for the replies to the save package the game sends at login and every syncPeriod
// seconds: a diff against the server's copy, whole when it has none) and `net` (waits for
// the server's answers to what was sent, e.g. by a `press`, and prints the game's replies that
// came since the last `server` or `net`). In remote mode the `server` verb waits for them too.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Gravity;
using Gravity.Chicken;
using UnityEngine;

public partial class GameHost
{
    private readonly List<string> onlineReplies = new List<string>();
    private readonly List<string> cloudReplies = new List<string>();

    partial void BuildOnline()
    {
        var connection = serverObject.GetComponent<ConnectionController>();
        var session = serverObject.GetComponent<SessionController>();
        if (Settings.Server != null)
        {
            var address = Settings.Server.Split(':');
            connection.host = address[0];
            connection.port = int.Parse(address[1]);
        }
        // The cloud save keeps the local server's saves on the game server: a local-mode scene's part.
        if (!Settings.Remote)
            afterDataPreload += () => Create("CloudStorageService", null, typeof(CloudStorageService)).SetActive(true);

        var network = ClientNetworkService.Instance;
        network.ReplyUploadCloudDocumentEvent += result => cloudReplies.Add("ReplyUploadCloudDocument " + result);
        network.ReplySyncCloudDocumentEvent += result => cloudReplies.Add("ReplySyncCloudDocument " + result);
        // The player's data that a login asks for comes as pushes.
        foreach (var service in new object[] { ClientService.Instance, network })
        {
            foreach (var push in service.GetType().GetEvents().Where(e => e.Name.StartsWith("Push")))
                push.AddEventHandler(service, RecordReply(push, onlineReplies));
        }

        AddVerb("login", args =>
        {
            onlineReplies.Clear();
            Await(() => session.CurrentState != SessionController.SessionState.Invalid);
            session.Login();
            Await(() => session.CurrentState != SessionController.SessionState.LoggingIn);
            // Logging in asks for the player's data.
            if (session.CurrentState == SessionController.SessionState.Login)
                Await(() => onlineReplies.Count > 0);
            return OnlineState();
        });
        AddVerb("logout", args =>
        {
            session.Logout();
            Await(() => session.CurrentState != SessionController.SessionState.LoggingOut);
            return OnlineState();
        });
        AddVerb("disconnect", args =>
        {
            NetworkCore.Instance.Client.Disconnect("connection lost");
            Await(() => session.CurrentState == SessionController.SessionState.Invalid);
            string lost = OnlineState();
            Await(() => session.CurrentState != SessionController.SessionState.Invalid);
            return lost + "\n" + OnlineState();
        });
        AddVerb("cloud", args =>
        {
            Await(() => cloudReplies.Count > 0);
            string replies = cloudReplies.Count == 0 ? "no reply" : string.Join("\n", cloudReplies);
            cloudReplies.Clear();
            return replies;
        });
        // The game's replies are printed once: by the `server` verb that asked, or by the next `net`.
        AddVerb("net", args =>
        {
            Await(() => serverReplies.Count > 0);
            return TakeServerReplies(null);
        });
        var request = verbs["server"];
        AddVerb("server", args =>
        {
            string output = request(args);
            // Over the network the reply comes after a round trip.
            if (Settings.Remote)
                Await(() => serverReplies.Count > 0);
            return TakeServerReplies(output);
        });
        afterDataPreload += () => AddShow(text => text.Append(OnlineState()).Append('\n'));
    }

    private string OnlineState()
    {
        var connection = ConnectionController.Instance;
        return string.Format("online: server {0} ({1}), connection {2}, session {3}, local server {4}",
            connection.host == null ? "none" : connection.host + ":" + connection.port, ServerManager.Instance.Mode,
            NetworkCore.Instance.Client.ConnectionStatus, connection.SessionController.CurrentState, LocalServerService.Instance.Mode);
    }

    private string TakeServerReplies(string none)
    {
        string replies = serverReplies.Count == 0 ? none : string.Join("\n", serverReplies);
        serverReplies.Clear();
        return replies;
    }

    /// <summary>Runs frames, each after 15 ms for the network, until done or 2 s have passed.</summary>
    private void Await(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.ElapsedMilliseconds < 2000)
        {
            Thread.Sleep(15);
            RunFrames(1);
        }
    }
}
