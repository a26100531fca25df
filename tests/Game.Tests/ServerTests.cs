using System.IO;
using Gravity.Chicken;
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
            Assert.Contains("player: Guest (Guest), icon Icon_juese_touxiang_1, gold 0, diamond 0, character Chicken_A,", show);
            Assert.Contains("characters: Chicken_A Completed\n", show);
            host.Execute("server CollectGold 30");
        }
        using (var host = TestHost.Start(data))
            Assert.Contains("gold 30,", host.Execute("show"));

        File.WriteAllText(Path.Combine(data, "Player.json"), "damaged");
        using (var host = TestHost.Start(data))
            Assert.Contains("player: Guest (Guest), icon Icon_juese_touxiang_1, gold 30,", host.Execute("show"));
    }

    [Fact]
    public void CharacterIsBoughtWithGoldAndRefusedWhenGoldIsShortOrNoAdIsReady()
    {
        using (var host = TestHost.Start())
        {
            Assert.Equal("ReplyBuyCharacterItem Chicken_B ViewAdFail", host.Execute("server BuyCharacterItem Chicken_B"));
            host.Execute("server CollectGold 120");
            Assert.Equal("ReplyBuyCharacterItem Chicken_B Success", host.Execute("server BuyCharacterItem Chicken_B"));
            Assert.Equal("ReplyBuyCharacterItem Chicken_C ViewAdFail", host.Execute("server BuyCharacterItem Chicken_C"));
            Assert.Equal("ReplyBuyCharacterItem Nobody InvalidItemID", host.Execute("server BuyCharacterItem Nobody"));
            string show = host.Execute("show");
            Assert.Contains("gold 20,", show);
            Assert.Contains("characters: Chicken_A Completed, Chicken_B Completed new\n", show);
        }
    }

    [Fact]
    public void OnlyAnOwnedCharacterIsEquipped()
    {
        using (var host = TestHost.Start())
        {
            Assert.Equal("ReplyBuyCharacterItem Chicken_B InvalidItemID", host.Execute("server ChangeCharacter Chicken_B"));
            host.Execute("server CollectGold 100");
            host.Execute("server BuyCharacterItem Chicken_B");
            Assert.Equal("ReplyBuyCharacterItem Chicken_B Success", host.Execute("server ChangeCharacter Chicken_B"));
            Assert.Contains("character Chicken_B,", host.Execute("show"));
        }
    }

    [Fact]
    public void EndedLevelKeepsItsBestStarsOpensTheNextAndIsSaved()
    {
        string data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            Assert.Equal("ReplyStartGame 3 InvalidLevelID", host.Execute("server StartGame 3"));
            host.Execute("server StartGame 1");
            host.Execute("server EndGame 1 3");
            host.Execute("server StartGame 1");
            host.Execute("server EndGame 1 1");
            Assert.Equal("ReplyStartGame 2 Success", host.Execute("server StartGame 2"));
            Assert.Equal("ReplyStartGame 1 InvalidLevelID", host.Execute("server EndGame 1 2"));
        }
        using (var host = TestHost.Start(data))
            Assert.Contains("levels: current 1, previous 2, stars 1:3\n", host.Execute("show"));
    }

    [Fact]
    public void GoldIsCollectedAndTheDailyRewardIsPaidOncePerDay()
    {
        using (var host = TestHost.Start())
        {
            Assert.Equal("ReplyCollectGold 5 Success", host.Execute("server CollectGold 5"));
            Assert.Equal("ReplyClaimDailyReward 20 Success", host.Execute("server ClaimDailyReward 20"));
            Assert.Equal("ReplyClaimDailyReward 20 InvalidPayment", host.Execute("server ClaimDailyReward 20"));
            Assert.Contains("gold 25,", host.Execute("show"));
        }
    }

    [Fact]
    public void LevelIsNotUnlockedWhileNoAdIsReady()
    {
        using (var host = TestHost.Start())
        {
            Assert.Equal("ReplyUnlockLevel 2 InvalidItemID", host.Execute("server UnlockLevel 2"));
            Assert.Contains("levels: current 0, previous 0, stars \n", host.Execute("show"));
        }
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
            Assert.Null(host.Execute("server RemoveItemNewFlag Chicken_B Character"));
        }
        using (var host = TestHost.Start(data))
        {
            string show = host.Execute("show");
            Assert.Contains("player: Ann (Guest), icon Icon_2,", show);
            Assert.Contains("characters: Chicken_A Completed, Chicken_B Completed\n", show);
        }
    }

    private class MissionMessage : IMissionMessage
    {
        public int MissionID { get; set; }
        public int CurrentValue { get; set; }
        public MissionState State { get; set; }
    }

    [Fact]
    public void ObjectivesProgressOnPostedEventsAndCompleteOnce()
    {
        var manager = new ObjectiveManager();
        var mission = new Mission(new MissionMessage(), KPIType.LevelStarCount, KPIValueOperation.Add, KPICompleteFunction.GreaterEqual, 3);
        var stages = new LevelMission(new MissionMessage(), KPIType.LevelStarCount, KPIValueOperation.Add, KPICompleteFunction.GreaterEqual, 6, 3);
        int missionDone = 0, stageDone = 0, stagesDone = 0;
        mission.MissionCompleted += () => missionDone++;
        stages.CurrentLevelMissionCompleted += () => stageDone++;
        stages.MissionCompleted += () => stagesDone++;
        manager.AddObjective(mission);
        manager.AddObjective(stages);

        manager.PostEvent(KPIType.BuyRubleCount, 5);
        manager.PostEvent(KPIType.LevelStarCount, 2);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { missionDone, stageDone, stagesDone });
        manager.PostEvent(KPIType.LevelStarCount, 1);
        Assert.Equal(new[] { 1, 1, 0 }, new[] { missionDone, stageDone, stagesDone });
        Assert.Equal(MissionState.Completed, mission.State);
        manager.PostEvent(KPIType.LevelStarCount, 3);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { missionDone, stageDone, stagesDone });
        Assert.Equal(3, mission.CurrentValue);
        Assert.Equal(6, stages.CurrentValue);
    }
}
