using System.Linq;
using Gravity.DataBinding;
using UnityEngine;
using Xunit;

public class ScreensTests
{
    private class Source : BindableObject
    {
        private StarState star;
        public StarState Star { get { return star; } set { SetProperty(ref star, value); } }
        public ICommand Next { get; set; }
    }

    private class Target
    {
        public int Count { get; set; }
    }

    [Fact]
    public void ScreenStackKeepsTheCurrentScreenAndGoesBack()
    {
        using (var host = TestHost.Start())
        {
            var screens = ScreenManagerEx.Instance;
            screens.PushState("LevelMenu");
            screens.PushState("GameMenu");
            screens.ClearScreenStack();
            Assert.Equal(new[] { "GameMenu" }, screens.States.Select(s => s.name));
            screens.PopState();
            Assert.Equal("GameMenu", screens.CurrentState.name);
            screens.MiniGameJumpState("MainMenu", "CharacterMenu");
            screens.OpenPanel("ReviveMessageBox");
            Assert.Contains("screens: MainMenu > CharacterMenu + ReviveMessageBox", host.Show());
            screens.PopState();
            Assert.True(screens.CurrentState.activeSelf);
            Assert.False(screens.transform.Find("CharacterMenu").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TimeScalesOfAllKeysMultiply()
    {
        using (TestHost.Start())
        {
            TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 0.4f);
            TimeController.GetInstance().SetTimeScale("GamePauseViewModel", 0f);
            Assert.Equal(0f, Time.timeScale);
            TimeController.GetInstance().SetTimeScale("GamePauseViewModel", 1f);
            Assert.Equal(0.4f, Time.timeScale);
        }
    }

    [Fact]
    public void BindingFollowsTheSourceAndPressRunsItsCommand()
    {
        using (var host = TestHost.Start())
        {
            var source = new Source { Star = StarState.Two };
            source.Next = new RelayCommand(() => source.Star = StarState.Three);
            var target = new Target();
            IDataContext context;
            BindingUtility.AddBinding(new Binding("TestSource.Star", target, "Count"), null, out context);
            BindingManager.Instance.AddSource(source, "TestSource");
            Assert.Equal(2, target.Count);
            Assert.Null(host.Execute("press TestSource.Next"));
            Assert.Equal(3, target.Count);
            Assert.Contains("TestSource: Star=Three; commands Next", host.Show());
            BindingManager.Instance.RemoveSource(source);
        }
    }

    [Fact]
    public void SoundAndEffectSwitchesMuteTheAudioAndAreKeptAcrossARestart()
    {
        var data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            Assert.Contains("audio: music playing, effects on", host.Show());
            host.Execute("press GameAudioManager.SoundSwitchCommand");
            host.Execute("press GameAudioManager.EffectSwitchCommand");
            Assert.Contains("audio: music playing muted, effects muted", host.Show());
            host.Execute("quit");
        }
        using (var host = TestHost.Start(data))
        {
            Assert.Contains("GameAudioManager: SoundSwitch=False, EffectSwitch=False", host.Show());
            Assert.Contains("audio: music playing muted, effects muted", host.Show());
            host.Execute("press GameAudioManager.SoundSwitchCommand");
            Assert.Contains("audio: music playing, effects muted", host.Show());
        }
    }
}
