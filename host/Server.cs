// The start's game server: the scene's EncryptionService (with its settings), the server object
// (NetworkCore, TimeService, ConnectionController with its SessionController, ServerManager in
// local mode, remote with --remote), started once the game data is preloaded, and the client's
// GameDataManager. The `server CALL ARGS...` verb makes a request through
// ClientService.Instance.ServerService as a screen would and prints the replies it gets; `show`
// prints the player, inventory and level state the client holds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using Gravity;
using Gravity.Chicken;
using UnityEngine;

public partial class GameHost
{
    private readonly List<string> serverReplies = new List<string>();
    private GameObject serverObject;

    partial void BuildServer()
    {
        var encryption = Create("EncryptionService", null, typeof(EncryptionService)).GetComponent<EncryptionService>();
        encryption.password = "ring-game-save";
        encryption.passwordSalt = "ring-game-salt";
        encryption.ivPassword = "ring-game-iv";
        encryption.ivSalt = "ring-game-iv-salt";
        encryption.uidSalt = "ring-game-uid-salt";
        encryption.keySize = 32;
        encryption.ivSize = 16;
        encryption.gameObject.SetActive(true);

        serverObject = Create("ServerManager", null, typeof(NetworkCore), typeof(TimeService), typeof(ConnectionController),
            typeof(SessionController), typeof(ServerManager));
        typeof(ServerManager).GetField("serverMode", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(serverObject.GetComponent<ServerManager>(), Settings.Remote ? ServerMode.RemoteServer : ServerMode.LocalServer);
        // The client side subscribes to the pushes before the server's first one.
        GameDataManager.GetInstance();
        afterDataPreload += () => serverObject.SetActive(true);

        foreach (var reply in typeof(ClientService).GetEvents().Where(e => e.Name.StartsWith("Reply")))
            reply.AddEventHandler(ClientService.Instance, RecordReply(reply, serverReplies));
        AddVerb("server", args =>
        {
            var method = typeof(IServerService).GetMethod(args[0]);
            if (method == null)
                return "no server call " + args[0];
            var values = method.GetParameters().Select((p, i) => p.ParameterType.IsEnum
                ? Enum.Parse(p.ParameterType, args[i + 1], true)
                : Convert.ChangeType(args[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            serverReplies.Clear();
            method.Invoke(ClientService.Instance.ServerService, values);
            RunFrames(1);
            return serverReplies.Count == 0 ? null : string.Join("\n", serverReplies);
        });
        AddShow(ShowClientState);
    }

    /// <summary>A handler for the reply event that adds "ReplyName value..." to the replies.</summary>
    private static Delegate RecordReply(EventInfo reply, List<string> replies)
    {
        var parameters = reply.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
        Action<object[]> record = values => replies.Add(reply.Name.Replace("Event", "") + " " + string.Join(" ", values));
        var body = Expression.Invoke(Expression.Constant(record),
            Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
        return Expression.Lambda(reply.EventHandlerType, body, parameters).Compile();
    }

    private static void ShowClientState(StringBuilder text)
    {
        var player = PlayerCharacter.Instance.PlayerMsg;
        text.AppendFormat(CultureInfo.InvariantCulture, "player: {0} ({1}), icon {2}, gold {3}, diamond {4}, character {5}, reward claimed {6:yyyy-MM-dd HH:mm}, remove ads {7}\n",
            player.Username, player.UserID, player.UserIcon, player.Gold, player.Diamond, player.CurrentCharacter, player.GotRewardTime, player.RemoveAD);
        var characters = BagManager.Instance.InventoryMsg.CharacterItems.Values.OrderBy(c => c.ItemID)
            .Select(c => c.ItemID + " " + c.State + (c.IsNew ? " new" : "") + (c.ViewAdCount > 0 ? " ads " + c.ViewAdCount : ""));
        text.Append("characters: ").Append(string.Join(", ", characters)).Append('\n');
        var state = BagManager.Instance.StateMsg;
        text.AppendFormat("levels: current {0}, previous {1}, stars {2}\n", state.CurrentLevelID, state.PreviousPlayLevel,
            string.Join(" ", state.LevelItems.Values.OrderBy(l => l.ItemID).Select(l => l.ItemID + ":" + l.StarNumber)));
    }
}
