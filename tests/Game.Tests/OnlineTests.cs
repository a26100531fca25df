/*
 * Runs the game host against a live local GameServer, or against a listener that never answers,
 * and checks the session, remote request and cloud save flows through the host's text commands.
 * Each test builds its own server and host in using blocks, so both are disposed at its end. The
 * server is always started before the host that points at its Port. Answers are compared as
 * strings, so the exact wording and order of the connection, session and local server states are
 * part of what is checked.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

public class OnlineTests
{
    private static GameServer StartServer()
    {
        // The port is not fixed here; hosts are pointed at the server through its Port property
        // after Start.
        var server = new GameServer(0);
        server.Start();
        return server;
    }

    private static GameHost Start(int port, bool remote = false, string data = null)
    {
        // Each host gets a fresh data path unless one is passed in, which is how a test reuses one
        // save across two hosts; Remote is passed through as given.
        return new GameHost(new HostSettings { DataPath = data ?? TestHost.NewDataPath(), Server = "127.0.0.1:" + port, Remote = remote });
    }

    [Fact]
    public void SessionLogsInWithTheDeviceIdLogsOutAndIsRestoredWhenTheConnectionComesBack()
    {
        using (var server = StartServer())
        using (var host = Start(server.Port))
        {
            // The first login answers with all three states at once: connected, logged in, and the
            // local server online.
            Assert.EndsWith("connection Connected, session Login, local server Online", host.Execute("login"));
            Assert.EndsWith("session Logout, local server Offline", host.Execute("logout"));
            // A login may go out before a logout's reply; the logout's timeout must not log in again later.
            var session = ConnectionController.Instance.SessionController;
            host.Execute("login");
            // Logout is called directly on the session controller between two logins, so the
            // second login goes out while that logout's reply is still pending; net then takes in
            // the replies.
            session.Logout();
            host.Execute("login");
            host.Execute("net");
            Assert.EndsWith("session Logout, local server Offline", host.Execute("logout"));
            // Ten seconds pass, so any timeout left from the early logout would have fired; the
            // session must still read Logout.
            host.Execute("wait 10");
            Assert.Contains("session Logout,", host.Execute("show"));
            host.Execute("login");
            // A disconnect answers with two lines: first the drop, where the session turns
            // Invalid, then the reconnect, which logs in again without another login command.
            string[] lines = host.Execute("disconnect").Split('\n');
            Assert.EndsWith("connection Disconnected, session Invalid, local server Offline", lines[0]);
            Assert.EndsWith("connection Connected, session Login, local server Online", lines[1]);
        }
    }

    [Fact]
    public void LoginWithNoReplyTimesOutBackToLogout()
    {
        // Port 0 lets the operating system pick a free port. The listener is started but never
        // accepts or writes, so a login gets no reply.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        try
        {
            using (var host = Start(((IPEndPoint)silent.LocalEndpoint).Port))
            {
                // With no reply the session stays LoggingIn, and after ten seconds it falls back
                // to Logout.
                Assert.Contains("session LoggingIn,", host.Execute("login"));
                host.Execute("wait 10");
                Assert.Contains("session Logout,", host.Execute("show"));

                // The connection is lost while a login waits, and is not made again.
                host.Execute("login");
                // The listener is stopped before the disconnect, so no reconnect can succeed and
                // the host must stay Disconnected with an Invalid session.
                silent.Stop();
                host.Execute("disconnect");
                host.Execute("wait 10");
                Assert.Contains("connection Disconnected, session Invalid,", host.Execute("show"));
            }
        }
        finally
        {
            // Stop runs here as well, so the listener is closed even when an assert throws inside
            // the using block.
            silent.Stop();
        }
    }

    [Fact]
    public void RemoteRequestsGoToTheServerAndItsRepliesReachTheScreens()
    {
        const string ChickenB = "CharacterViewModel.CharacterList[1]";
        const string Level1 = "LevelViewModel.ChapterItemList[0].LevelItemList[0]";
        using (var server = StartServer())
        using (var host = Start(server.Port, true))
        {
            // The remote host is given two seconds before login, and its login answer names the
            // RemoteServer.
            host.Execute("wait 2");
            Assert.Contains("(RemoteServer), connection Connected, session Login", host.Execute("login"));
            host.Execute("press " + ChickenB + ".SelectCommand");
            // With 0 gold the first buy is refused. After 150 gold is collected, the same press
            // buys Chicken_B for 100, leaving 50. A third press on the now owned character equips
            // it.
            Assert.Equal("ReplyBuyCharacterItem Chicken_B NotEnoughGold", host.Execute("net"));
            Assert.Equal("ReplyCollectGold 150 Success", host.Execute("server CollectGold 150"));
            host.Execute("press " + ChickenB + ".SelectCommand");
            Assert.Equal("ReplyBuyCharacterItem Chicken_B Success", host.Execute("net"));
            host.Execute("press " + ChickenB + ".SelectCommand");
            Assert.Equal("ReplyChangeCharacter Chicken_B Success", host.Execute("net"));
            // The first daily claim adds 20, giving 70 gold; a second claim is refused with
            // InvalidPayment, and the ad unlock and remove-ad purchase are expected to fail.
            Assert.Equal("ReplyClaimDailyReward 20 Success", host.Execute("server ClaimDailyReward 20"));
            Assert.Equal("ReplyClaimDailyReward 20 InvalidPayment", host.Execute("server ClaimDailyReward 20"));
            Assert.Equal("ReplyUnlockLevel 2 ViewAdFail", host.Execute("server UnlockLevel 2"));
            Assert.Equal("ReplyBuyRemoveAd Failed", host.Execute("server BuyRemoveAd"));

            host.Execute("press " + Level1 + ".SelectCommand");
            Assert.Equal("ReplyStartGame 1 Success", host.Execute("net"));
            // Level 1 ends with 2 stars. The show output then confirms the game screen, the
            // equipped Chicken_B, the stars, and gold of 70 (150 - 100 + 20).
            Assert.Equal("ReplyEndGame 1 2 Success", host.Execute("server EndGame 1 2"));
            string show = host.Execute("show");
            Assert.Contains("\nscreens: GameMenu\n", show);
            Assert.Contains("IsEquiped=True, AvatarName=Chicken_B, IsLock=False,", show);
            Assert.Contains("LevelItemList[0]: ItemBG=LevelBG_1, IsLock=False, StarNumber=2,", show);
            Assert.Contains("PlayerInfo: PlayerName=Guest, PlayerIcon=Icon_juese_touxiang_1, Gold=70, Diamond=0, CurrentCharacter=Chicken_B", show);
        }
    }

    [Fact]
    public void CloudSaveSyncsFromTheServersCopyAtEachLoginAndStopsAtLogout()
    {
        // One data path is shared by both hosts, so the second starts from the save the first left
        // behind, against the same server.
        string data = TestHost.NewDataPath();
        using (var server = StartServer())
        {
            using (var host = Start(server.Port, false, data))
            {
                // A new account has no copy on the server: the whole save goes up, then diffs.
                host.Execute("login");
                Assert.Equal("ReplyUploadCloudDocument Success", host.Execute("cloud"));
                // Gold is changed and a minute is waited, so the sync has a difference to send.
                host.Execute("server CollectGold 10");
                host.Execute("wait 60");
                Assert.Equal("ReplySyncCloudDocument Success", host.Execute("cloud"));

                host.Execute("logout");
                host.Execute("server CollectGold 10");
                host.Execute("wait 60");
                // After logout a change brings no cloud reply. The next login syncs again rather
                // than uploading, because the server now holds a copy.
                Assert.Equal("no reply", host.Execute("cloud"));
                host.Execute("login");
                Assert.Equal("ReplySyncCloudDocument Success", host.Execute("cloud"));
            }
            using (var host = Start(server.Port, false, data))
            {
                // A new host on the same save and server makes a sync as its first cloud request,
                // not a full upload.
                host.Execute("login");
                host.Execute("server CollectGold 1");
                host.Execute("wait 60");
                Assert.Equal("ReplySyncCloudDocument Success", host.Execute("cloud"));
            }
        }
    }
}
