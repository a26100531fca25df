/*
 * Sends game requests straight to the local server through the host's server command, then checks
 * the replies and what the player save holds after a restart on the same data path. Tests run
 * hosts one after another on a shared path, so a later host reads what an earlier one saved. The
 * longest test records any logged exception while many levels end and are saved in quick
 * succession.
 */
using System.Collections.Concurrent;
using System.IO;
using UnityEngine;
using Xunit;

public class ServerTests
{
    [Fact]
    public void NewPlayerIsSavedLoadedOnTheNextStartAndADamagedSaveFallsBackToItsBackup()
    {
        string data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            string show = host.Execute("show");
            // A new player starts as Guest with 0 gold and only Chicken_A, which is completed.
            Assert.Contains("player: Guest (Guest), icon Icon_juese_touxiang_1, gold 0, diamond 0, character Chicken_A,", show);
            Assert.Contains("characters: Chicken_A Completed\n", show);
            host.Execute("server CollectGold 30");
        }
        using (var host = TestHost.Start(data))
            Assert.Contains("gold 30,", host.Execute("show"));

        // Player.json is overwritten with text that is not a save, and the next start must still
        // show the 30 gold from the backup.
        File.WriteAllText(Path.Combine(data, "Player.json"), "damaged");
        using (var host = TestHost.Start(data))
            Assert.Contains("player: Guest (Guest), icon Icon_juese_touxiang_1, gold 30,", host.Execute("show"));
    }

    [Fact]
    public void UnknownOrUnownedCharacterIsNeitherBoughtNorEquipped()
    {
        using (var host = TestHost.Start())
        {
            // An unknown name and a character that is not owned are both refused with
            // InvalidItemID, and the player keeps Chicken_A as the only character.
            Assert.Equal("ReplyBuyCharacterItem Nobody InvalidItemID", host.Execute("server BuyCharacterItem Nobody"));
            Assert.Equal("ReplyBuyCharacterItem Chicken_B InvalidItemID", host.Execute("server ChangeCharacter Chicken_B"));
            string show = host.Execute("show");
            Assert.Contains("character Chicken_A,", show);
            Assert.Contains("characters: Chicken_A Completed\n", show);
        }
    }

    [Fact]
    public void EndedLevelKeepsItsBestStarsOpensTheNextAndIsSaved()
    {
        string data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            // Only level 1 is open at this point, so level 3 is refused.
            Assert.Equal("ReplyStartGame 3 InvalidLevelID", host.Execute("server StartGame 3"));
            host.Execute("server StartGame 1");
            host.Execute("server EndGame 1 3");
            host.Execute("server StartGame 1");
            // Ending level 1 again with 1 star keeps its best of 3, and level 2 is open after the
            // first end.
            host.Execute("server EndGame 1 1");
            Assert.Equal("ReplyStartGame 2 Success", host.Execute("server StartGame 2"));
            // Ending level 1 while level 2 is the started level is refused.
            Assert.Equal("ReplyStartGame 1 InvalidLevelID", host.Execute("server EndGame 1 2"));
        }
        var exceptions = new ConcurrentQueue<string>();
        // Only entries of type Exception are queued; any other log type is ignored.
        Application.LogCallback record = (message, stackTrace, type) =>
        {
            if (type == LogType.Exception)
                exceptions.Enqueue(message);
        };
        using (var host = TestHost.Start(data))
        {
            Assert.Contains("levels: current 1, previous 2, stars 1:3\n", host.Execute("show"));
            // Levels ended one after another, each while the last one's save is written.
            Application.logMessageReceived += record;
            // Each level is started and then ended with 3 stars, which opens the next one, so the
            // loop climbs to level 1000.
            for (int level = 2; level <= 1000; level++)
            {
                host.Execute("server StartGame " + level);
                host.Execute("server EndGame " + level + " 3");
            }
        }
        // The handler is removed only after the host is disposed, so exceptions raised while it
        // closes are recorded as well.
        Application.logMessageReceived -= record;
        Assert.Empty(exceptions);
        using (var host = TestHost.Start(data))
            Assert.Contains("levels: current 1000, previous 1000, stars 1:3 2:3 ", host.Execute("show"));
    }

    [Fact]
    public void NameIconAndNewFlagChangesAreKept()
    {
        string data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            Assert.Equal("ReplySetUsername Success", host.Execute("server SetUsername Ann"));
            Assert.Equal("ReplySetUserIcon Success", host.Execute("server SetUserIcon Icon_2"));
            host.Execute("server CollectGold 100");
            host.Execute("server BuyCharacterItem Chicken_B");
            // Clearing the new flag of the bought character answers null.
            Assert.Null(host.Execute("server RemoveItemNewFlag Chicken_B Character"));
        }
        using (var host = TestHost.Start(data))
        {
            string show = host.Execute("show");
            // The name changes to Ann while the part in brackets stays Guest, and the icon and the
            // bought character are kept.
            Assert.Contains("player: Ann (Guest), icon Icon_2,", show);
            Assert.Contains("characters: Chicken_A Completed, Chicken_B Completed\n", show);
        }
    }
}
