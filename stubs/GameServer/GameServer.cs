// Stand-in for the game's server, a small program of its own: `GameServer PORT` listens on
// 127.0.0.1:PORT (0: a free port) and answers each request of ServerServiceProxy and
// ServerNetworkServiceProxy with the reply or push, code and fields, that ClientService and
// ClientNetworkService read. Accounts live in memory, one per device id, starting from the game's
// new-user data (Resources/Data/Local/NewUserData.json). The answers follow the requests plainly
// (gold counted, levels opened one after another, best stars kept, prices from CharacterData);
// they are not the game's rules: here no ad is ever watched and no payment made.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gravity;
using Gravity.Chicken;
using Gravity.Network;
using JsonDiffPatchDotNet;
using Lidgren.Network;

/// <summary>
/// Accept and Answer each run on a background thread: Accept wraps every TCP client in a
/// NetConnection that adds its messages to one queue, and Answer takes them one at a time, so no
/// two handlers run at once. For each message, Answer sets the connection and account fields that
/// the handlers, Send, Reply and the Push methods read. It drops the session on a Disconnected
/// status, and only logs a leading UInt16 code that On never registered. Dispose cancels the queue
/// wait and stops the listener, which ends both loops.
/// </summary>
public class GameServer : IDisposable
{
    private class Account
    {
        public string deviceID;
        public string loginToken;
        public PlayerMessage player;
        public InventoryMessage inventory;
        public StateMessage state;
        public GameStateMessage gameState = new GameStateMessage();
        public CloudDocumentPackage cloud;
        public int playingLevel;
    }

    private static readonly string DataPath = Path.Combine(AppContext.BaseDirectory, "Resources", "Data");

    private readonly TcpListener listener;
    private readonly BlockingCollection<NetIncomingMessage> received = new BlockingCollection<NetIncomingMessage>();
    private readonly CancellationTokenSource stopping = new CancellationTokenSource();
    private readonly List<NetConnection> connections = new List<NetConnection>();
    private readonly Dictionary<ushort, Action<NetIncomingMessage>> requests = new Dictionary<ushort, Action<NetIncomingMessage>>();
    private readonly HashSet<ushort> withoutSession = new HashSet<ushort>();
    private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    private readonly Dictionary<NetConnection, Account> sessions = new Dictionary<NetConnection, Account>();
    private readonly Dictionary<string, CharacterItemData> characters;
    private readonly string newUserData;
    private readonly JsonDiffPatch jdp = new JsonDiffPatch();
    // The request being answered: who sent it and the account of its session (null before login).
    private NetConnection connection;
    private Account account;

    /// <summary>One line per request answered.</summary>
    public TextWriter Log = TextWriter.Null;

    public static void Main(string[] args)
    {
        var server = new GameServer(int.Parse(args[0]));
        server.Log = Console.Out;
        server.Start();
        Console.WriteLine("game server listening on 127.0.0.1:{0}", server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    public GameServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        newUserData = File.ReadAllText(Path.Combine(DataPath, "Local", "NewUserData.json"));
        characters = File.ReadAllText(Path.Combine(DataPath, "Common", "CharacterData.json")).FromJson<CharacterDataContainer>()
            .CharacterItems.ToDictionary(item => item.ItemID);

        // Logging in, reconnecting, the version and the cloud (which answers InvalidArgument) need
        // no session; any other request without one gets NotifyError InvalidSession.
        On(ServerNetworkServiceMsgType.Login, Login, false);
        On(ServerNetworkServiceMsgType.Reconnect, Reconnect, false);
        On(ServerNetworkServiceMsgType.GetServerVersion, GetServerVersion, false);
        On(ServerNetworkServiceMsgType.DownloadCloudDocument, DownloadCloudDocument, false);
        On(ServerNetworkServiceMsgType.UploadCloudDocument, UploadCloudDocument, false);
        On(ServerNetworkServiceMsgType.SyncCloudDocument, SyncCloudDocument, false);
        On(ServerNetworkServiceMsgType.Logout, Logout);
        On(ServerNetworkServiceMsgType.GetAccountData, request => Send(ClientNetworkServiceMsgType.PushAccountData,
            new AccountMessage { UserID = account.player.UserID, Username = account.player.Username, Icon = account.player.UserIcon }.Serialize));
        On(ServerNetworkServiceMsgType.GetGameStateData, request =>
        {
            Full(new[] { account.gameState });
            Send(ClientNetworkServiceMsgType.PushGameStateData, account.gameState.Serialize);
        });
        // No mail and no friends are kept here: the pushes come empty. The client has no message
        // for popups, so GetPopup is not answered.
        On(ServerNetworkServiceMsgType.GetMailboxData, request => Reply(ClientNetworkServiceMsgType.PushMailboxData));
        On(ServerNetworkServiceMsgType.GetSocialData, request => Reply(ClientNetworkServiceMsgType.PushSocialData));
        On(ServerNetworkServiceMsgType.GetPopup, request => { });

        On(ServerServiceMsgType.SetUsername, request => SetName(request, ClientServiceMsgType.ReplySetUsername, name => account.player.Username = name));
        On(ServerServiceMsgType.SetUserIcon, request => SetName(request, ClientServiceMsgType.ReplySetUserIcon, icon => account.player.UserIcon = icon));
        On(ServerServiceMsgType.GetPlayerData, request => PushPlayer(true));
        On(ServerServiceMsgType.GetInventoryData, request => PushInventory(true));
        On(ServerServiceMsgType.GetStateData, request => PushState(true));
        On(ServerServiceMsgType.BuyCharacterItem, BuyCharacterItem);
        On(ServerServiceMsgType.StartGame, StartGame);
        On(ServerServiceMsgType.EndGame, EndGame);
        On(ServerServiceMsgType.ChangeCharacter, ChangeCharacter);
        On(ServerServiceMsgType.RemoveItemNewFlag, RemoveItemNewFlag);
        On(ServerServiceMsgType.CollectGold, CollectGold);
        On(ServerServiceMsgType.UnlockLevel, UnlockLevel);
        On(ServerServiceMsgType.ClaimDailyReward, ClaimDailyReward);
        On(ServerServiceMsgType.BuyRemoveAd, request => Reply(ClientServiceMsgType.ReplyBuyRemoveAd, PurchaseResult.Failed));
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public void Start()
    {
        listener.Start();
        Run(Accept);
        Run(Answer);
    }

    /// <summary>Stops listening and answering, and closes every connection.</summary>
    public void Dispose()
    {
        stopping.Cancel();
        listener.Stop();
        lock (connections)
            connections.ForEach(c => c.Disconnect("server stopped"));
    }

    private static void Run(ThreadStart loop)
    {
        var thread = new Thread(loop);
        thread.IsBackground = true;
        thread.Start();
    }

    private void Accept()
    {
        try
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                var accepted = new NetConnection(received.Add);
                lock (connections)
                    connections.Add(accepted);
                accepted.Accept(client);
            }
        }
        catch (SocketException)
        {
        }
    }

    private void Answer()
    {
        try
        {
            while (true)
            {
                var message = received.Take(stopping.Token);
                connection = message.SenderConnection;
                sessions.TryGetValue(connection, out account);
                if (message.MessageType == NetIncomingMessageType.StatusChanged)
                {
                    if ((NetConnectionStatus)message.ReadByte() == NetConnectionStatus.Disconnected)
                        sessions.Remove(connection);
                    continue;
                }

                ushort code = message.ReadUInt16();
                string name = Enum.GetName(typeof(ServerNetworkServiceMsgType), (int)code) ?? Enum.GetName(typeof(ServerServiceMsgType), (int)code);
                Log.WriteLine("{0}: {1}", account == null ? "no session" : account.deviceID, name ?? "unknown request " + code);
                Action<NetIncomingMessage> answer;
                if (!requests.TryGetValue(code, out answer))
                    continue;
                if (account == null && !withoutSession.Contains(code))
                    Reply(ClientServiceMsgType.NotifyError, ServerError.InvalidSession);
                else
                    answer(message);
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    private void On(Enum request, Action<NetIncomingMessage> answer, bool needsSession = true)
    {
        requests.Add(Convert.ToUInt16(request), answer);
        if (!needsSession)
            withoutSession.Add(Convert.ToUInt16(request));
    }

    private void Send(Enum reply, Action<NetOutgoingMessage> write)
    {
        var message = new NetOutgoingMessage();
        message.Write(Convert.ToUInt16(reply));
        write(message);
        connection.SendMessage(message, NetDeliveryMethod.ReliableOrdered, 0);
    }

    /// <summary>A reply of strings and Int32 values (enums as their number), in the order given.</summary>
    private void Reply(Enum reply, params object[] fields)
    {
        Send(reply, buffer =>
        {
            foreach (var field in fields)
            {
                if (field is string)
                    buffer.Write((string)field);
                else
                    buffer.Write(Convert.ToInt32(field));
            }
        });
    }

    /// <summary>Marks every field changed, so the next push sends the whole message.</summary>
    private static void Full(IEnumerable<IMarkable> messages)
    {
        foreach (var message in messages)
            message.DirtyFlags = 0xFF;
    }

    /// <summary>A push sends what changed since the last one, or the whole message.</summary>
    private void PushPlayer(bool whole = false)
    {
        if (whole)
            Full(new[] { account.player });
        Send(ClientServiceMsgType.PushPlayerData, account.player.Serialize);
    }

    private void PushInventory(bool whole = false)
    {
        if (whole)
            Full(account.inventory.CharacterItems.Values);
        Send(ClientServiceMsgType.PushInventoryData, account.inventory.Serialize);
    }

    private void PushState(bool whole = false)
    {
        if (whole)
            Full(account.state.LevelItems.Values.Concat(new IMarkable[] { account.state }));
        Send(ClientServiceMsgType.PushStateData, account.state.Serialize);
    }

    private void Login(NetIncomingMessage request)
    {
        var args = (AccountArgs)request.ReadObject(typeof(AccountArgs));
        var result = args == null || string.IsNullOrEmpty(args.deviceID) ? LoginResult.InvalidArgument
            : args.loginType != LoginType.DeviceID ? LoginResult.AccountNotExists : LoginResult.Success;
        LoginReplyMessage reply = null;
        if (result == LoginResult.Success)
        {
            if (!accounts.TryGetValue(args.deviceID, out account))
            {
                account = newUserData.FromJson<Account>();
                account.deviceID = args.deviceID;
                account.player.UserID = (accounts.Count + 1).ToString();
                accounts.Add(args.deviceID, account);
            }
            account.loginToken = Guid.NewGuid().ToString("N");
            sessions[connection] = account;
            reply = new LoginReplyMessage { loginToken = account.loginToken };
        }
        Send(ClientNetworkServiceMsgType.ReplyLogin, buffer =>
        {
            buffer.Write((int)result);
            buffer.WriteObject(reply);
        });
    }

    private void Logout(NetIncomingMessage request)
    {
        account.loginToken = null;
        sessions.Remove(connection);
        Reply(ClientNetworkServiceMsgType.ReplyLogout, LoginResult.Success);
    }

    private void Reconnect(NetIncomingMessage request)
    {
        var args = (ReconnectArgs)request.ReadObject(typeof(ReconnectArgs));
        Account known = null;
        var result = args == null || args.deviceID == null || !accounts.TryGetValue(args.deviceID, out known) ? LoginResult.AccountNotExists
            : known.loginToken == null || known.loginToken != args.loginToken ? LoginResult.InvalidLoginToken : LoginResult.Success;
        if (result == LoginResult.Success)
            sessions[connection] = known;
        Reply(ClientNetworkServiceMsgType.ReplyReconnect, result);
    }

    /// <summary>The game's version as a number: 1.2.3 is 10203.</summary>
    private void GetServerVersion(NetIncomingMessage request)
    {
        var version = new System.Version(Gravity.Chicken.Version.CurrentVersion);
        Reply(ClientNetworkServiceMsgType.ReplyGetServerVersion, version.Major * 10000 + version.Minor * 100 + version.Build);
    }

    private void SetName(NetIncomingMessage request, ClientServiceMsgType reply, Action<string> set)
    {
        var name = request.ReadString();
        var result = name.Length == 0 ? AccountResult.InvalidArgument : AccountResult.Success;
        if (result == AccountResult.Success)
        {
            set(name);
            PushPlayer();
        }
        Reply(reply, result);
    }

    private void BuyCharacterItem(NetIncomingMessage request)
    {
        var itemID = request.ReadString();
        CharacterItemData data;
        CharacterItem item;
        characters.TryGetValue(itemID, out data);
        account.inventory.CharacterItems.TryGetValue(itemID, out item);
        var result = data == null || item != null && item.State == MissionState.Completed ? InventoryResult.InvalidItemID
            : data.PurchaseType != PurchaseType.Gold ? InventoryResult.ViewAdFail
            : data.Price > account.player.Gold ? InventoryResult.NotEnoughGold : InventoryResult.Success;
        if (result == InventoryResult.Success)
        {
            if (item == null)
            {
                item = new CharacterItem { ItemID = itemID, IsNew = true };
                account.inventory.CharacterItems.Add(itemID, item);
            }
            item.State = MissionState.Completed;
            account.player.Gold -= data.Price;
            PushInventory();
            PushPlayer();
        }
        Reply(ClientServiceMsgType.ReplyBuyCharacterItem, itemID, result);
    }

    private void StartGame(NetIncomingMessage request)
    {
        var levelID = request.ReadInt32();
        var result = levelID < 1 ? LevelResult.InvalidLevelID
            : levelID > account.state.CurrentLevelID + 1 ? LevelResult.LockedLevel : LevelResult.Success;
        if (result == LevelResult.Success)
        {
            account.playingLevel = levelID;
            account.state.PreviousPlayLevel = levelID;
            PushState();
        }
        Reply(ClientServiceMsgType.ReplyStartGame, levelID, result);
    }

    /// <summary>Ends the level started last; stars above zero keep the best count and open the next level.</summary>
    private void EndGame(NetIncomingMessage request)
    {
        var levelID = request.ReadInt32();
        var starNumber = request.ReadInt32();
        var result = levelID != account.playingLevel ? LevelResult.InvalidLevelID
            : starNumber < 0 ? LevelResult.InvalidCount : LevelResult.Success;
        if (result == LevelResult.Success)
        {
            account.playingLevel = 0;
            if (starNumber > 0)
            {
                LevelItem level;
                if (!account.state.LevelItems.TryGetValue(levelID, out level))
                    account.state.LevelItems.Add(levelID, new LevelItem { ItemID = levelID, StarNumber = starNumber });
                else
                    level.StarNumber = Math.Max(level.StarNumber, starNumber);
                account.state.CurrentLevelID = Math.Max(account.state.CurrentLevelID, levelID);
                PushState();
            }
        }
        Reply(ClientServiceMsgType.ReplyEndGame, levelID, starNumber, result);
    }

    private void ChangeCharacter(NetIncomingMessage request)
    {
        var itemID = request.ReadString();
        CharacterItem item;
        var result = account.inventory.CharacterItems.TryGetValue(itemID, out item) && item.State == MissionState.Completed
            ? InventoryResult.Success : InventoryResult.InvalidItemID;
        if (result == InventoryResult.Success)
        {
            account.player.CurrentCharacter = itemID;
            PushPlayer();
        }
        Reply(ClientServiceMsgType.ReplyChangeCharacter, itemID, result);
    }

    private void RemoveItemNewFlag(NetIncomingMessage request)
    {
        var itemID = request.ReadString();
        var itemType = (ItemType)request.ReadInt32();
        CharacterItem item;
        if (itemType == ItemType.Character && account.inventory.CharacterItems.TryGetValue(itemID, out item))
        {
            item.IsNew = false;
            PushInventory();
        }
        Reply(ClientServiceMsgType.ReplyRemoveItemNewFlag, itemID, itemType);
    }

    private void CollectGold(NetIncomingMessage request)
    {
        var gold = request.ReadInt32();
        account.player.Gold += gold;
        PushPlayer();
        Reply(ClientServiceMsgType.ReplyCollectGold, gold, InventoryResult.Success);
    }

    /// <summary>Only the level after the next one can be unlocked, by an ad, and none is watched here.</summary>
    private void UnlockLevel(NetIncomingMessage request)
    {
        var levelID = request.ReadInt32();
        var result = levelID == account.state.CurrentLevelID + 2 ? InventoryResult.ViewAdFail : InventoryResult.InvalidItemID;
        Reply(ClientServiceMsgType.ReplyUnlockLevel, levelID, result);
    }

    /// <summary>One claim each 24 hours; the count comes with the request.</summary>
    private void ClaimDailyReward(NetIncomingMessage request)
    {
        var count = request.ReadInt32();
        var now = TimeUtility.Now();
        var result = now - account.player.GotRewardTime < TimeSpan.FromHours(24) ? InventoryResult.InvalidPayment : InventoryResult.Success;
        if (result == InventoryResult.Success)
        {
            account.player.Gold += count;
            account.player.GotRewardTime = now;
            PushPlayer();
        }
        Reply(ClientServiceMsgType.ReplyClaimDailyReward, count, result);
    }

    private static CloudDocument[] Documents(CloudDocumentPackage package)
    {
        return new[] { package.player, package.inventory, package.state, package.version };
    }

    /// <summary>Answers with the package kept for the session's account; a new account has none.</summary>
    private void DownloadCloudDocument(NetIncomingMessage request)
    {
        var kept = account == null ? null : account.cloud;
        Send(ClientNetworkServiceMsgType.ReplyDownloadCloudDocument, buffer =>
        {
            buffer.Write((int)(kept == null ? CloudStorageResult.InvalidArgument : CloudStorageResult.Success));
            buffer.WriteObject(kept);
        });
    }

    /// <summary>Keeps the whole package of a session when each document's hash is that of its data.</summary>
    private void UploadCloudDocument(NetIncomingMessage request)
    {
        var package = (CloudDocumentPackage)request.ReadObject(typeof(CloudDocumentPackage));
        var result = account == null ? CloudStorageResult.InvalidArgument
            : Documents(package).All(doc => doc.data != null && HashUtility.GetMD5Hash(doc.data) == doc.hash) ? CloudStorageResult.Success : CloudStorageResult.InvalidHash;
        if (result == CloudStorageResult.Success)
            account.cloud = package;
        Reply(ClientNetworkServiceMsgType.ReplyUploadCloudDocument, result);
    }

    /// <summary>
    /// Applies each document's diff to the kept package: the patch must start from the kept version
    /// and give the data whose hash it carries. Nothing is kept unless every document fits.
    /// </summary>
    private void SyncCloudDocument(NetIncomingMessage request)
    {
        var package = (CloudPatchPackage)request.ReadObject(typeof(CloudPatchPackage));
        var patches = new[] { package.player, package.inventory, package.state, package.version };
        var synced = new CloudDocumentPackage();
        var documents = Documents(synced);
        var result = account == null || account.cloud == null ? CloudStorageResult.InvalidArgument : CloudStorageResult.Success;
        for (int i = 0; i < patches.Length && result == CloudStorageResult.Success; i++)
        {
            var kept = Documents(account.cloud)[i];
            var patch = patches[i];
            if (patch.sourceDocVersion != kept.docVersion)
            {
                result = CloudStorageResult.InvalidVersion;
                continue;
            }
            documents[i].docVersion = patch.targetDocVersion;
            documents[i].data = patch.diff == null ? kept.data : CloudStorageService.FormatString(jdp.Patch(kept.data, patch.diff));
            documents[i].hash = patch.diff == null ? kept.hash : patch.hash;
            if (HashUtility.GetMD5Hash(documents[i].data) != documents[i].hash)
                result = CloudStorageResult.InvalidPatch;
        }
        if (result == CloudStorageResult.Success)
            account.cloud = synced;
        Reply(ClientNetworkServiceMsgType.ReplySyncCloudDocument, result);
    }
}
