/*
 * Checks the ad, analytics and exit bridges against the stubbed Java service, whose recorded calls
 * show up as java lines after each answer.
 */
using Xunit;

public class PlatformTests
{
    [Fact]
    public void RewardedAdIsNotReadyWithoutAnAdNetworkUntilATestLoadsIt()
    {
        using (var start = new FreshStart("--data", TestHost.NewDataPath()))
        {
            Assert.Equal("ad Reward: NotReady", start.Execute("ad Reward"));
            // FreshStart reaches JavaServiceProvider only by type name, so GetInstance and LoadAd
            // are called through it to load the rewarded ad.
            start.Call(start.Call(start.Type("Stubs", "JavaServiceProvider"), "GetInstance"), "LoadAd", "Reward");
            // Once loaded, the rewarded ad finishes and the Java side records OpenAds(Reward).
            Assert.Equal("ad Reward: Finished\njava: OpenAds(Reward)", start.Execute("ad Reward"));
        }
    }

    [Fact]
    public void RewardedAdAnswersNetworkNotReachableOffline()
    {
        using (var host = new GameHost(new HostSettings { DataPath = TestHost.NewDataPath(), Offline = true }))
        {
            // The ad is loaded before asking, so the NetworkNotReachable answer comes from the
            // offline setting and not from a missing ad.
            JavaServiceProvider.GetInstance().LoadAd("Reward");
            Assert.Equal("ad Reward: NetworkNotReachable", host.Execute("ad Reward"));
        }
    }

    [Fact]
    public void BannerOpensAndClosesByAdSceneID()
    {
        using (var host = TestHost.Start())
        {
            Assert.Equal("open-ad Banner: no answer\njava: OpenAds(Banner)", host.Execute("open-ad Banner"));
            Assert.Equal("close-ad Banner: no answer\njava: CloseAds(Banner)", host.Execute("close-ad Banner"));
        }
    }

    [Fact]
    public void AnalyticsEventSendsItsTypeNameAndPublicFields()
    {
        using (var host = TestHost.Start())
        {
            Assert.Equal("event LevelSuccess: no answer\njava: SendEvent({\"eventId\":\"LevelSuccess\",\"attributes\":{\"levelID\":\"3\"}})",
                host.Execute("event LevelSuccess levelID=3"));
            // A field left out of the command is still sent, as an empty string.
            Assert.Equal("event LevelSuccess: no answer\njava: SendEvent({\"eventId\":\"LevelSuccess\",\"attributes\":{\"levelID\":\"\"}})",
                host.Execute("event LevelSuccess"));
        }
    }

    [Fact]
    public void ExitDialogAnswersNoExit()
    {
        using (var host = TestHost.Start())
        {
            // The exit dialog answers no exit, while the ExitGame call is still recorded.
            Assert.Equal("exit: no exit\njava: ExitGame()", host.Execute("exit"));
        }
    }
}
