/*
 * Drives the game's screens through a test host and checks them by reading bound values, the
 * screen stack and the host's show text. Value resolves a binding path and formats the result with
 * the invariant culture. Stack joins the names of the screen manager's states from bottom to top.
 * Screen finds a screen among the manager's children so a test can read whether it is active. Some
 * tests set controller fields directly to reach a game state quickly, and Wait and RunFrames
 * advance game time, so the wait before each assert decides which step is seen.
 */
using System;
using System.Globalization;
using System.Linq;
using Gravity.Chicken;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ScreensTests
{
    /// <summary>
    /// A plain property that a binding writes into, so a test can see what value a binding
    /// delivers.
    /// </summary>
    private class Target
    {
        public string Text { get; set; }
    }

    private static string Value(string path)
    {
        // The invariant culture prints numbers such as 0.4 with a dot whatever the machine's
        // culture is.
        return Convert.ToString(BindingManager.Instance.GetValue(path), CultureInfo.InvariantCulture);
    }

    private static string Stack()
    {
        return string.Join(" > ", ScreenManagerEx.Instance.States.Select(s => s.name));
    }

    private static Transform Screen(string name)
    {
        return ScreenManagerEx.Instance.transform.Find(name);
    }

    [Fact]
    public void ScreenStackKeepsTheCurrentScreenAndGoesBack()
    {
        using (TestHost.Start())
        {
            var screens = ScreenManagerEx.Instance;
            // After two pushes, the clear leaves only the current screen. A pop with a single
            // state left keeps that state rather than emptying the stack.
            screens.PushState("LevelMenu");
            screens.PushState("GameMenu");
            screens.ClearScreenStack();
            Assert.Equal("GameMenu", Stack());
            screens.PopState();
            Assert.Equal("GameMenu", screens.CurrentState.name);
            // The jump sets the stack to MainMenu then CharacterMenu. The panel opens over it
            // without joining the stack.
            screens.MiniGameJumpState("MainMenu", "CharacterMenu");
            screens.OpenPanel("ReviveMessageBox");
            Assert.Equal("MainMenu > CharacterMenu", Stack());
            Assert.True(Screen("ReviveMessageBox").gameObject.activeSelf);
            // Popping back shows MainMenu again and hides CharacterMenu.
            screens.PopState();
            Assert.True(Screen("MainMenu").gameObject.activeSelf);
            Assert.False(Screen("CharacterMenu").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TimeScalesOfAllKeysMultiply()
    {
        using (TestHost.Start())
        {
            // Each key holds its own scale, and Time.timeScale is their product: 0.4 × 0 = 0 while
            // paused, then 0.4 × 1 = 0.4 once the pause key goes back to 1.
            TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 0.4f);
            TimeController.GetInstance().SetTimeScale("GamePauseViewModel", 0f);
            Assert.Equal(0f, Time.timeScale);
            TimeController.GetInstance().SetTimeScale("GamePauseViewModel", 1f);
            Assert.Equal(0.4f, Time.timeScale);
        }
    }

    [Fact]
    public void MainMenuShowsThePlayerOpensTheMenusAndStartsTheNextLevel()
    {
        using (var host = TestHost.Start())
        {
            // A new player's menu shows Chicken_A and level 0.
            Assert.Contains("MainMenuViewModel: SelectAnimation=, CharacterAsset=Chicken_A, LevelName=关卡: 0", host.Show());
            host.Execute("server CollectGold 20");
            Assert.Equal("20", Value("PlayerInfo.Gold"));
            // Each entry holds the command, the screen it opens and the view model whose
            // BackCommand returns; the settings menu's back command sits on MainMenuViewModel.
            foreach (var menu in new[] { "EnterLevelMenu LevelMenu LevelViewModel", "EnterCharacter CharacterMenu CharacterViewModel",
                "EnterSetting SettingMenu MainMenuViewModel", "EnterDailyMenu DailyRewardMenu DailyRewardViewModel" })
            {
                var parts = menu.Split(' ');
                // The test expects these presses to answer null. Each menu is pushed over
                // MainMenu, and its back command pops it again.
                Assert.Null(host.Execute("press MainMenuViewModel." + parts[0]));
                Assert.Equal("LoadingMenu > MainMenu > " + parts[1], Stack());
                Assert.Null(host.Execute("press " + parts[2] + ".BackCommand"));
                Assert.Equal("LoadingMenu > MainMenu", Stack());
            }
            // Escape on the main menu asks the Java side to exit, but the engine itself is not
            // asked to quit.
            host.Execute("key Escape");
            Assert.Equal("ExitGame()", JavaServiceProvider.GetInstance().Calls.Last());
            Assert.False(Engine.QuitRequested);

            // Tapped twice before the reply: the level starts once.
            int calls = JavaServiceProvider.GetInstance().Calls.Count;
            ((ICommand)BindingManager.Instance.GetValue("MainMenuViewModel.StartGameCommand")).Execute();
            // The command was executed once directly just above, so this press is the second tap;
            // only one start reply and one game screen follow.
            Assert.StartsWith("ReplyStartGame 1 Success", host.Execute("press MainMenuViewModel.StartGameCommand"));
            Assert.Equal("GameMenu", Stack());
            Assert.Equal("关卡: 1", Value("InGameLevelController.LevelName"));
            // Skip drops the calls recorded before the taps, and Single requires exactly one
            // banner opening among the rest.
            Assert.Single(JavaServiceProvider.GetInstance().Calls.Skip(calls), call => call == "OpenAds(MainMenuBanner)");
        }
    }

    [Fact]
    public void LevelMenuStartsOpenLevelsRefusesAdLockedOnesAndShowsStars()
    {
        using (var host = TestHost.Start())
        {
            const string levels = "LevelViewModel.ChapterItemList[0].LevelItemList";
            // A new player sees level 1 open, level 2 behind an ad and level 3 locked.
            host.Execute("press MainMenuViewModel.EnterLevelMenu");
            Assert.Equal("Unlocked ViewAd Lock", string.Join(" ", Enumerable.Range(0, 3).Select(i => Value(levels + "[" + i + "].LevelState"))));
            // The ad-locked level is refused, and the level menu stays on top.
            Assert.Equal("ReplyUnlockLevel 2 InvalidItemID", host.Execute("press " + levels + "[1].SelectCommand"));
            Assert.Equal("LoadingMenu > MainMenu > LevelMenu", Stack());

            Assert.StartsWith("ReplyStartGame 1 Success", host.Execute("press " + levels + "[0].SelectCommand"));
            Assert.Equal("GameMenu", Stack());
            // The stars are set directly and the success handler is called, so no play is needed;
            // three seconds let the success screen push over the game.
            InGameLevelController.Instance.CurrentStar = StarState.Two;
            InGameLevelController.Instance.OnGameSuccess();
            host.Wait(3f);
            Assert.Equal("GameMenu > GameSuccessMenu", Stack());
            // Level 1 keeps its 2 stars and turns Completed. Each later level moves up one step:
            // level 2 to Unlocked and level 3 to ViewAd.
            Assert.Equal("2 Completed Unlocked ViewAd", string.Join(" ", new[] { "[0].StarNumber", "[0].LevelState", "[1].LevelState", "[2].LevelState" }.Select(p => Value(levels + p))));
            // The main menu now names level 1.
            Assert.Equal("关卡: 1", Value("MainMenuViewModel.LevelName"));
        }
    }

    [Fact]
    public void CharacterMenuBuysWithGoldRefusesAdsAndEquipsForTheMainMenu()
    {
        using (var host = TestHost.Start())
        {
            const string characters = "CharacterViewModel.CharacterList";
            host.Execute("press MainMenuViewModel.EnterCharacter");
            // Chicken_A is free and owned; Chicken_B costs 100 and Chicken_C costs 3, and both are
            // locked.
            Assert.Equal("0 False, 100 True, 3 True", string.Join(", ", Enumerable.Range(0, 3).Select(i => Value(characters + "[" + i + "].Price") + " " + Value(characters + "[" + i + "].IsLock"))));
            // At 0 gold both buys are refused with ViewAdFail, the gold-priced one as well as the
            // other.
            Assert.Equal("ReplyBuyCharacterItem Chicken_C ViewAdFail", host.Execute("press " + characters + "[2].SelectCommand"));
            Assert.Equal("ReplyBuyCharacterItem Chicken_B ViewAdFail", host.Execute("press " + characters + "[1].SelectCommand"));
            host.Execute("server CollectGold 150");
            // With 150 gold the buy succeeds and leaves 150 - 100 = 50.
            Assert.StartsWith("ReplyBuyCharacterItem Chicken_B Success", host.Execute("press " + characters + "[1].SelectCommand"));
            Assert.Equal("False 50", Value(characters + "[1].IsLock") + " " + Value("PlayerInfo.Gold"));
            // A second press on an owned character equips it, and Chicken_A is unequipped.
            host.Execute("press " + characters + "[1].SelectCommand");
            Assert.Equal("False True", Value(characters + "[0].IsEquiped") + " " + Value(characters + "[1].IsEquiped"));
            host.Execute("press CharacterViewModel.BackCommand");
            // A short wait lets the main menu take the new character and play its idle animation.
            host.Wait(0.2f);
            Assert.Equal("Chicken_B", Value("MainMenuViewModel.CharacterAsset"));
            Assert.Contains("main menu model: Chicken_B playing Idle", host.Show());
        }
    }

    [Fact]
    public void DailyRewardCountsTapsGivesTheGoldOnceAndCountsDownADay()
    {
        var data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            host.Execute("press MainMenuViewModel.EnterDailyMenu");
            // Before any tap the state is Prepare, and collecting answers null.
            Assert.Equal("Prepare", Value("DailyRewardViewModel.CurrentState"));
            Assert.Null(host.Execute("press DailyRewardViewModel.CollectGold"));
            // Each tap counts one gold, so twelve taps give a GoldCount of 12 in the Clicking
            // state.
            for (int i = 0; i < 12; i++)
                host.Execute("press DailyRewardViewModel.TapToClollectGold");
            Assert.Equal("Clicking 12", Value("DailyRewardViewModel.CurrentState") + " " + Value("DailyRewardViewModel.GoldCount"));
            // Two seconds later the state has moved to GetReward.
            host.Wait(2f);
            Assert.Equal("GetReward", Value("DailyRewardViewModel.CurrentState"));
            Assert.Equal("ReplyClaimDailyReward 12 Success", host.Execute("press DailyRewardViewModel.CollectGold"));
            // The claim pays the 12 counted gold and starts a countdown from 23:59:59.
            Assert.Equal("DownCount 23:59:59 12", Value("DailyRewardViewModel.CurrentState") + " " + Value("DailyRewardViewModel.RemainTime") + " " + Value("PlayerInfo.Gold"));
            // A second claim sent straight to the server leaves gold at 12.
            host.Execute("server ClaimDailyReward 12");
            Assert.Equal("12", Value("PlayerInfo.Gold"));
            host.Execute("quit");
        }
        // The second host reads the same data path. The countdown goes on from under 23:59:59, and
        // while it runs, taps and collecting change nothing.
        using (var host = TestHost.Start(data))
        {
            Assert.Equal("DownCount", Value("DailyRewardViewModel.CurrentState"));
            Assert.StartsWith("23:59:", Value("DailyRewardViewModel.RemainTime"));
            host.Execute("press DailyRewardViewModel.TapToClollectGold");
            Assert.Null(host.Execute("press DailyRewardViewModel.CollectGold"));
            Assert.Equal("DownCount 12", Value("DailyRewardViewModel.CurrentState") + " " + Value("PlayerInfo.Gold"));
        }
    }

    [Fact]
    public void SoundAndEffectSwitchesMuteTheAudioAndAreKeptAcrossARestart()
    {
        var data = TestHost.NewDataPath();
        using (var host = TestHost.Start(data))
        {
            // Each switch mutes its own part: the music keeps playing but muted, and the effects
            // are muted.
            Assert.Contains("audio: music playing, effects on", host.Show());
            host.Execute("press GameAudioManager.SoundSwitchCommand");
            host.Execute("press GameAudioManager.EffectSwitchCommand");
            Assert.Contains("audio: music playing muted, effects muted", host.Show());
            host.Execute("quit");
        }
        using (var host = TestHost.Start(data))
        {
            // Both switches come back off after the restart. Turning the sound back on unmutes the
            // music while the effects stay muted.
            Assert.Contains("GameAudioManager: SoundSwitch=False, EffectSwitch=False", host.Show());
            Assert.Contains("audio: music playing muted, effects muted", host.Show());
            host.Execute("press GameAudioManager.SoundSwitchCommand");
            Assert.Contains("audio: music playing, effects muted", host.Show());
        }
    }

    [Fact]
    public void AdForGoldAndRemoveAdsAreRefusedUnlessPaidAndTheMenuHearsTheChange()
    {
        using (var host = TestHost.Start())
        {
            // ViewAd answers null. RemoveAd fails after a payment is launched, so gold stays 0 and
            // AdRemoved stays False.
            Assert.Null(host.Execute("press MainMenuViewModel.ViewAd"));
            Assert.Equal("ReplyBuyRemoveAd Failed", host.Execute("press MainMenuViewModel.RemoveAd"));
            Assert.StartsWith("LaunchGoodsPay(", JavaServiceProvider.GetInstance().Calls.Last());
            Assert.Equal("0 False", Value("PlayerInfo.Gold") + " " + Value("MainMenuViewModel.AdRemoved"));

            var target = new Target();
            // The binding copies MainMenuViewModel.AdRemoved into Target.Text, so the test sees
            // whether the change reaches a listener and not only the stored value.
            var binding = new Binding("MainMenuViewModel.AdRemoved", target, "Text");
            IDataContext context;
            // The context comes back through the out parameter, and the same context is passed to
            // RemoveBinding at the end.
            BindingUtility.AddBinding(binding, null, out context);
            // The next payment is accepted, so RemoveAd now succeeds and the bound text turns to
            // True.
            JavaServiceProvider.GetInstance().AcceptNextPayment();
            Assert.StartsWith("ReplyBuyRemoveAd Success", host.Execute("press MainMenuViewModel.RemoveAd"));
            Assert.Equal("True", target.Text);
            BindingUtility.RemoveBinding(binding, context);
        }
    }

    [Fact]
    public void PauseStopsTheLevelAndItsThrowAndLeavesToAMenu()
    {
        using (var host = TestHost.Start())
        {
            host.Execute("press MainMenuViewModel.StartGameCommand");
            // Frames run one at a time until the show text says a tap hits, so the pause comes at
            // a moment when a throw would land.
            while (!host.Show().Contains("a tap hits it"))
                host.RunFrames(1);
            host.Execute("press GamePauseViewModel.PauseGame");
            // Pausing pushes PauseMenu and brings the time scale to 0.
            Assert.Equal("GameMenu > PauseMenu 0", Stack() + " " + Time.timeScale);
            // The throw is the game screen's button, out of reach under the pause menu.
            host.Execute("tap");
            // Every piece stays in its Default state, which shows the tap did not reach the game.
            Assert.All(Object.FindObjectsOfType<LevelElement>(), piece => Assert.Equal(LevelItemState.Default, piece.state));
            host.Execute("press GamePauseViewModel.ResumeGame");
            // Resume pops the pause menu and sets the time scale back to 1.
            Assert.Equal("GameMenu 1", Stack() + " " + Time.timeScale);
            host.Execute("press GamePauseViewModel.PauseGame");
            host.Execute("press GamePauseViewModel.EnterLevelMenu");
            // Leaving to the level menu from pause sets the stack to MainMenu > LevelMenu,
            // restores time to 1 and marks the level paused.
            Assert.Equal("MainMenu > LevelMenu 1 True", Stack() + " " + Time.timeScale + " " + Value("InGameLevelController.PauseLevel"));
        }
    }

    [Fact]
    public void ReviveOfferGivesUpWithoutAnAdAndTheGameOverScreenFollows()
    {
        using (var host = TestHost.Start())
        {
            host.Execute("press MainMenuViewModel.StartGameCommand");
            // Offered while fewer good pieces are left than this share: here whatever is left.
            InGameLevelController.Instance.reviveThreshold = 1.1f;
            InGameLevelController.Instance.OnGameFail();
            // One frame after the failure, the revive box must be open.
            host.RunFrames(1);
            Assert.True(Screen("ReviveMessageBox").gameObject.activeSelf);
            // ReviveCommand with no ad shown gives up: the game over screen is pushed, the bag
            // holds no level items and the revive box closes.
            host.Execute("press ReviveViewModel.ReviveCommand");
            Assert.Equal("GameMenu > GameOverMenu 0", Stack() + " " + BagManager.Instance.StateMsg.LevelItems.Count);
            Assert.False(Screen("ReviveMessageBox").gameObject.activeSelf);
        }
    }

    [Fact]
    public void MainMenuModelPlaysTheChosenAnimationAndTheGachaAttack()
    {
        using (var host = TestHost.Start())
        {
            // After a short wait the model plays Idle beside the gacha's idle.
            host.Wait(0.1f);
            Assert.Contains("main menu model: Chicken_A playing Idle; gacha idle", host.Show());
            host.Execute("press MainMenuViewModel.ClickCharacter");
            // Clicking the character plays the animation named by SelectAnimation.
            Assert.Contains("main menu model: Chicken_A playing " + Value("MainMenuViewModel.SelectAnimation") + ";", host.Show());
            host.Execute("click");
            // A click adds the attack on the model and plays the gacha's attack.
            Assert.Matches("main menu model: Chicken_A playing \\w+, ATK; gacha ATK", host.Show());
        }
    }

    [Fact]
    public void FrozenEffectAndSuccessStarsFollowTheLevel()
    {
        using (var host = TestHost.Start())
        {
            host.Execute("press MainMenuViewModel.StartGameCommand");
            var game = InGameLevelController.Instance;
            game.CurrentProp = InGameLevelController.PropType.Frozen;
            // The prop is set on the controller, and one frame lets the frozen effect show.
            host.RunFrames(1);
            Assert.Contains("views: frozen effect shown", host.Show());
            // A restart sets every bound value again, the prop still Frozen: the effect stays in.
            host.Execute("press InGameLevelController.RestartGameCommand");
            // Right after the restart, the effect's animator is still in its In state.
            Assert.True(Object.FindObjectOfType<FadeInoutBinder>().animator.GetCurrentAnimatorStateInfo(0).IsName("In"));
            game.CurrentProp = InGameLevelController.PropType.None;
            // With the prop cleared, 0.6 seconds are enough for the effect to be hidden.
            host.Wait(0.6f);
            Assert.Contains("views: frozen effect hidden", host.Show());

            game.CurrentStar = StarState.Two;
            game.OnGameSuccess();
            // With StarState.Two, the count steps in time: 0 after 1.2 seconds, 1 after 0.5 more,
            // 2 after 0.3 more, and a further second later it is still 2.
            host.Wait(1.2f);
            Assert.Contains("success stars 0", host.Show());
            host.Wait(0.5f);
            Assert.Contains("success stars 1", host.Show());
            host.Wait(0.3f);
            Assert.Contains("success stars 2", host.Show());
            host.Wait(1f);
            Assert.Contains("success stars 2", host.Show());
        }
    }

    [Fact]
    public void PriceTextShowsItsCurrencyIconAndTheSortedFitterGroupSizesTheButtonAtOnce()
    {
        using (var host = TestHost.Start())
        {
            host.Execute("press MainMenuViewModel.EnterCharacter");
            host.RunFrames(1);
            // One frame is enough for each button to be sized. Each button is 30 wider than the
            // position of its icon: 120 for a one-digit price with the icon at 90, and 160 for the
            // three-digit 100 with the icon at 130.
            Assert.Contains("character prices: 0 +Icon_jinbi at 90 (button 120 wide), 100 +Icon_jinbi at 130 (button 160 wide), 3 +Icon_guanggao at 90 (button 120 wide)", host.Show());
        }
    }

    [Fact]
    public void LevelMenuPinsTheTitleOfTheChapterAtTheTop()
    {
        using (var host = TestHost.Start())
        {
            host.Execute("press MainMenuViewModel.EnterLevelMenu");
            // Two frames let the level list lay out before any scrolling.
            host.RunFrames(2);
            host.Execute("scroll 0.55");
            // Each check lists every chapter title with its position and marks the one pinned at
            // the top; the pinned chapter changes with the scroll position.
            Assert.Contains("titles 第二章 at 110, 第三章 at -290, 第一章 at 210 pinned", host.Show());
            host.Execute("scroll 0.4");
            Assert.Contains("titles 第一章 at 630, 第三章 at -170, 第二章 at 158 pinned", host.Show());
            host.Execute("scroll 0.9");
            Assert.Contains("titles 第一章 at 230, 第三章 at -570, 第二章 at 130 pinned", host.Show());
            host.Execute("scroll 1");
            Assert.Contains("titles 第二章 at -250, 第三章 at -650, 第一章 at 150 pinned", host.Show());
        }
    }
}
