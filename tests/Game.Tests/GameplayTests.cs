/*
 * Plays the game's levels and special pieces end to end through a test host, then checks the
 * resulting state on game singletons such as InGameLevelController.Instance, ScreenManagerEx,
 * BagManager and PlayerCharacter. Each test opens its own host in a using block, starts a level
 * with Play, and drives it with RunFrames, Wait and text commands such as "tap", "press …",
 * "export …" and "menu …". Taps go through TapWhen, which advances frame by frame until Aimed, the
 * nearest valid piece in reach of the player, passes a condition. PlayToSuccess repeats such taps
 * until the level is won. Several tests play more than one level in the same host by calling Play
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gravity.Chicken;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameplayTests
{
    private static InGameLevelController Game
    {
        get { return InGameLevelController.Instance; }
    }

    /// <summary>Starts the level of that kind from the level data as ContinueNextLevel does: server first, then the level and its screen.</summary>
    private static int Play(GameHost host, string kind)
    {
        // The level is found by its config path, the asset prefix joined with the kind, such as
        // "Pieces/Bomb". First throws if no level data has that config, so a misspelt kind fails
        // here rather than starting the wrong level.
        int id = GameDataSet.Instance.levelDataDictionary.Values.First(d => d.LevelConfig == GameHost.LevelAssets + kind).ItemID;
        ClientService.Instance.ServerService.StartGame(id);
        Game.StartGame(id);
        ScreenManagerEx.Instance.PushState("GameMenu");
        // One frame runs before returning, so every test begins after the level's first frame
        // instead of directly after StartGame.
        host.RunFrames(1);
        return id;
    }

    /// <summary>The piece a tap would hit now: the nearest one in reach.</summary>
    private static LevelElement Aimed()
    {
        // HowIsPointIn scores each piece against the player position using the level's itemWidth.
        // A score of 1 or less counts as in reach, and the lowest score wins.
        var level = Object.FindObjectOfType<BaseLevel>();
        var player = PlayerController.Instance.transform.position;
        // Pieces that fail ValidState are skipped. FirstOrDefault gives null when nothing is in
        // reach, and TapWhen treats that as "not yet".
        return Object.FindObjectsOfType<LevelElement>().Where(p => p.ValidState())
            .Select(p => new { piece = p, distance = level.HowIsPointIn(p.transform, player, level.itemWidth) })
            .Where(p => p.distance <= 1f).OrderBy(p => p.distance).Select(p => p.piece).FirstOrDefault();
    }

    /// <summary>Runs frames until the piece a tap would hit matches, then taps it.</summary>
    private static LevelElement TapWhen(GameHost host, Func<LevelElement, bool> match)
    {
        // The piece is chosen again every frame, because the level moves pieces in and out of
        // reach. After 3000 frames the test fails with a message instead of hanging.
        for (int frame = 0; frame < 3000; frame++)
        {
            var piece = Aimed();
            if (piece != null && match(piece))
            {
                // The tap command must return null. The returned piece is the one aimed at just
                // before the tap, so callers can follow what happened to it.
                Assert.Null(host.Execute("tap"));
                return piece;
            }
            host.RunFrames(1);
        }
        throw new Xunit.Sdk.XunitException("no such piece came in reach");
    }

    private static void TapInsect(GameHost host)
    {
        var level = Object.FindObjectOfType<BaseLevel>();
        // The insect root is measured the same way as pieces in Aimed. This loop has no frame
        // limit, and the tap's result is not checked.
        while (level.HowIsPointIn(Game.insectRoot, PlayerController.Instance.transform.position, level.itemWidth) > 1f)
            host.RunFrames(1);
        host.Execute("tap");
    }

    /// <summary>Taps pieces that are not bad until the level is won; gives how many good pieces were left before the winning tap.</summary>
    private static int PlayToSuccess(GameHost host)
    {
        // The good pieces are counted before each tap, so after the winning tap this holds the
        // count from before it. For example, if the last round had one valid good piece left, the
        // result is 1, meaning the level was won by its last good piece.
        int left = 0;
        while (!Game.MissionSuccess)
        {
            left = Count<LevelElement>(p => p.category == LevelItemCategory.Good && p.ValidState());
            // Any unlocked piece that is not bad may be tapped, including bombs and other
            // specials. The loop relies on TapWhen's frame limit to stop.
            TapWhen(host, p => p.category != LevelItemCategory.Bad && !p.IsLocked());
        }
        return left;
    }

    private static int Count<T>(Func<T, bool> match) where T : Object
    {
        return Object.FindObjectsOfType<T>().Count(match);
    }

    [Theory]
    [InlineData("CircleLevel")]
    [InlineData("MovingCircleLevel")]
    [InlineData("RotatorLevel")]
    [InlineData("PitachioLevel")]
    [InlineData("MultipleCircleLevel")]
    [InlineData("SectorLevel")]
    [InlineData("PolygonLevel")]
    [InlineData("ShrinkLevel")]
    [InlineData("DurianLevel")]
    public void EachLevelKindIsWonByHittingAllGoodPieces(string kind)
    {
        // The level is won by tapping every piece that is not bad. The success screen is expected
        // after a 1.5 s wait.
        using (var host = TestHost.Start())
        {
            int id = Play(host, kind);
            Assert.Contains("level " + kind, host.Show());
            PlayToSuccess(host);
            host.Wait(1.5f);
            Assert.Equal("GameSuccessMenu", ScreenManagerEx.Instance.CurrentState.name);
            // The star number saved in the bag must equal the numeric value of CurrentStar for
            // that level id.
            Assert.Equal((int)Game.CurrentStar, BagManager.Instance.StateMsg.LevelItems[id].StarNumber);
        }
    }

    [Fact]
    public void WonLevelRestartsAndIsLostOnABadPiece()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "CircleLevel");
            PlayToSuccess(host);
            host.Wait(1.5f);
            // After a win, the restart command must start the same level again. Bad pieces are
            // then tapped until it is lost, and after 1.5 s the game-over screen is expected.
            Assert.Null(host.Execute("press InGameLevelController.RestartGameCommand"));
            while (!Game.MissionFail)
                TapWhen(host, p => p.category == LevelItemCategory.Bad);
            host.Wait(1.5f);
            Assert.Equal("GameOverMenu", ScreenManagerEx.Instance.CurrentState.name);
        }
    }

    [Fact]
    public void StarsFallWithTimeAndTheNextLevelFollows()
    {
        using (var host = TestHost.Start())
        {
            int id = Play(host, "CircleLevel");
            var data = GameDataSet.Instance.GetLevelData(id);
            // Waiting just past ThreeStarTime must drop the level to two stars.
            host.Wait(data.ThreeStarTime + 0.1f);
            Assert.Equal(StarState.Two, Game.CurrentStar);
            // The second wait brings the total to TwoStarTime + 0.1 s. For example, with times of
            // 10 and 20 s the waits are 10.1 s and then 10 s, so the level must be down to one
            // star.
            host.Wait(data.TwoStarTime - data.ThreeStarTime);
            Assert.Equal(StarState.One, Game.CurrentStar);
            host.Wait(1f);
            // ViewStar is only checked a second later, after the shown star has had time to follow
            // CurrentStar.
            Assert.Equal(StarState.One, Game.ViewStar);
            PlayToSuccess(host);
            // A level won on one star must save 1 as its star number.
            Assert.Equal(1, BagManager.Instance.StateMsg.LevelItems[id].StarNumber);

            host.Execute("press InGameLevelController.ContinueGameCommand");
            // Continuing must open the level whose id is one greater, named by the same format
            // string. It must start again on three stars, on the game screen.
            Assert.Equal(string.Format("关卡: {0}", id + 1), Game.LevelName);
            Assert.Equal(StarState.Three, Game.CurrentStar);
            Assert.Equal("GameMenu", ScreenManagerEx.Instance.CurrentState.name);
        }
    }

    [Fact]
    public void TutorialPausesTheLevelUntilItEnds()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Tutorial");
            // The tutorial level starts paused with Time.timeScale at 0, showing the "Tap" skin
            // and playing "Open" on track 0.
            Assert.True(Game.PauseLevel);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Tap", Game.tutorial.Skeleton.Skin);
            Assert.Equal("Open", Game.tutorial.AnimationState.GetCurrent(0).Animation);
            var before = Object.FindObjectOfType<BaseLevel>().transform.rotation;
            // A tap during the tutorial must neither turn the level nor change any piece's state.
            host.Execute("tap");
            host.Wait(1f);
            Assert.Equal(before, Object.FindObjectOfType<BaseLevel>().transform.rotation);
            Assert.Equal(0, Count<LevelElement>(p => p.state != LevelItemState.Default));
            // The two waits add up to 2.1 s. After them the pause is over, the tutorial is hidden
            // and time runs at normal speed again.
            host.Wait(1.1f);
            Assert.False(Game.PauseLevel);
            Assert.False(Game.tutorial.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    [Theory]
    [InlineData("Bomb")]
    [InlineData("AcornBomb")]
    [InlineData("PitachioBomb")]
    public void BombKnocksOffTheNearestPiecesAndShakesTheCamera(string pieces)
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/" + pieces);
            var effects = CameraEffectController.Instance;
            // An acorn bomb's first hit only breaks its shell.
            var bomb = Object.FindObjectsOfType<LevelElement>().Single(p => p.category == LevelItemCategory.Bomb);
            // The bomb is tapped until it is Empty, so the acorn bomb takes two taps.
            while (bomb.state != LevelItemState.Empty)
                TapWhen(host, p => p == bomb);
            // Exactly two pieces, the nearest ones, must be exploding.
            Assert.Equal(2, Count<LevelElement>(p => p.state == LevelItemState.Explosion));
            // The second effect container is shown and the camera is offset while it shakes. Both
            // must be back to normal within 0.5 s.
            Assert.True(effects.effectContainer[1].activeSelf);
            Assert.NotEqual(Vector3.zero, effects.targetCamera.localPosition);
            host.Wait(0.5f);
            Assert.False(effects.effectContainer[1].activeSelf);
            Assert.Equal(Vector3.zero, effects.targetCamera.localPosition);
        }
    }

    [Fact]
    public void LaserBreaksFourOrFivePieces()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Laser");
            TapWhen(host, p => p is LaserLevelItem);
            // Right after the laser is tapped, the pieces it hit are Empty. The laser itself is
            // excluded from the count.
            var struck = Object.FindObjectsOfType<LevelElement>().Where(p => p.state == LevelItemState.Empty && !(p is LaserLevelItem)).ToList();
            Assert.InRange(struck.Count, 4, 5);
            host.Wait(1f);
            // A second later each struck piece must be gone or in its Explosion state.
            Assert.All(struck, p => Assert.True(p == null || p.state == LevelItemState.Explosion));
        }
    }

    [Fact]
    public void FreezeSlowsTimeForAWhile()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Freeze");
            TapWhen(host, p => p.category == LevelItemCategory.Freeze);
            // A freeze slows time to 0.4 and sets the Frozen prop. After 5.5 s both must be back
            // to 1 and None.
            Assert.Equal(0.4f, Time.timeScale);
            Assert.Equal(InGameLevelController.PropType.Frozen, Game.CurrentProp);
            host.Wait(5.5f);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(InGameLevelController.PropType.None, Game.CurrentProp);
        }
    }

    [Theory]
    [InlineData("Fire", InGameLevelController.PropType.Acceleration)]
    [InlineData("Thunder", InGameLevelController.PropType.UFOLaunch)]
    [InlineData("AcornThunder", InGameLevelController.PropType.UFOLaunch)]
    [InlineData("CheeryUFO", InGameLevelController.PropType.UFOLaunch)]
    [InlineData("PitachioThunder", InGameLevelController.PropType.UFOLaunch)]
    [InlineData("PitayaThunder", InGameLevelController.PropType.UFOLaunch)]
    [InlineData("WalnutThunder", InGameLevelController.PropType.UFOLaunch)]
    public void FireAndThunderClearTheGoodPiecesWithoutTaps(string pieces, InGameLevelController.PropType prop)
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/" + pieces);
            // Only an unlocked fire or UFO piece is tapped. After that, no more taps are made, and
            // the prop decides what clears the level.
            TapWhen(host, p => (p.category == LevelItemCategory.Fire || p.category == LevelItemCategory.UFO) && !p.IsLocked());
            Assert.Equal(prop, Game.CurrentProp);
            var exceptions = new List<string>();
            // Exceptions logged while the prop plays out are collected, so a failure inside the
            // game's own callbacks fails the test even when the level is still won.
            Application.LogCallback record = (message, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                    exceptions.Add(message);
            };
            Application.logMessageReceived += record;
            // A cloud passes over closed shells, so a pistachio level takes longer.
            for (int second = 0; second < 60 && !Game.MissionSuccess; second++)
                host.Wait(1f);
            Application.logMessageReceived -= record;
            Assert.Empty(exceptions);
            Assert.True(Game.MissionSuccess);
            Assert.False(Game.MissionFail);
        }
    }

    [Theory]
    [InlineData("Color")]
    [InlineData("PitayaColor")]
    [InlineData("WalnutColor")]
    public void RainbowMakesBadPiecesCountAsGood(string pieces)
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/" + pieces);
            TapWhen(host, p => p.category == LevelItemCategory.Color && !p.IsLocked());
            var multiple = Object.FindObjectOfType<MultipleCircleLevel>();
            // On a single-circle level, tapping the bad piece under the rainbow must not fail the
            // level.
            if (multiple == null)
            {
                TapWhen(host, p => p.category == LevelItemCategory.Bad);
            }
            else
            {
                // The layer in play (the only one in reach) is cleared, good and rotten pieces
                // alike, while the rainbow lasts; the next layer is won after it ends, by its last
                // good piece.
                int layer = multiple.currentLayer;
                while (multiple.currentLayer == layer)
                    TapWhen(host, p => !p.IsLocked());
                // The cleared layer's background goes; the one in play stays.
                Assert.False(multiple.splitBg[layer].gameObject.activeSelf);
                Assert.True(multiple.splitBg[multiple.currentLayer].gameObject.activeSelf);
                Assert.Equal(InGameLevelController.PropType.Color, Game.CurrentProp);
                // Frames run until the rainbow prop ends. The rest of the level is then played
                // normally.
                while (Game.CurrentProp == InGameLevelController.PropType.Color)
                    host.RunFrames(1);
            }
            Assert.False(Game.MissionFail);
            // The level must be won, and by its last good piece, so the bad pieces tapped under
            // the rainbow never counted as a loss.
            Assert.Equal(1, PlayToSuccess(host));
        }
    }

    [Fact]
    public void RainbowThenLaserCountsTheStruckBadPieceAsGood()
    {
        using (var host = TestHost.Start())
        {
            // The laser strikes at random (a level seeds it by the clock's second): the worm level is
            // played again, seeded anew, until the laser has struck the rotten piece (under the
            // rainbow, with no worm on it) and left a fruit standing.
            LevelElement rotten;
            List<LevelElement> struck;
            int tries = 0;
            do
            {
                // At most 40 tries are made. Each replays the level with Random seeded by the try
                // number, set after Play so that it replaces the level's own seed.
                Assert.InRange(++tries, 1, 40);
                Play(host, "Pieces/Worm");
                UnityEngine.Random.InitState(tries);
                rotten = Object.FindObjectOfType<BaseLevel>().itemHolder.GetComponentsInChildren<LevelElement>().Single(p => p.category == LevelItemCategory.Bad);
                // The rainbow is tapped only while the rotten piece is in its Default state, with
                // no worm on it.
                TapWhen(host, p => p.category == LevelItemCategory.Color && rotten.state == LevelItemState.Default);
                TapWhen(host, p => p is LaserLevelItem);
                // The rainbow must still be active when the laser strikes.
                Assert.Equal(InGameLevelController.PropType.Color, Game.CurrentProp);
                host.Wait(1f);
                struck = Object.FindObjectsOfType<LevelElement>().Where(p => p.state == LevelItemState.Explosion).ToList();
            }
            while (!struck.Contains(rotten) || Count<LevelElement>(p => p.category == LevelItemCategory.Good && p.ValidState()) == 0);
            // A whole round of the worm (1 + 3 + 0.5 + 4 s) passes over the exploded piece.
            host.Wait(9f);
            // The worm passing over the exploded piece must not end the level. The remaining good
            // piece must then win it, and the struck pieces must stay exploded.
            Assert.False(Game.MissionSuccess);
            Assert.Equal(1, PlayToSuccess(host));
            Assert.All(struck, p => Assert.Equal(LevelItemState.Explosion, p.state));
        }
    }

    [Fact]
    public void AcornAndWalnutShellsBreakBeforeThePiece()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Acorn");
            var acorn = Object.FindObjectOfType<AcornElement>();
            // An acorn starts hidden in its shell. The first tap only opens it, back to Default
            // with its mask hidden.
            Assert.Equal(LevelItemState.Hide, acorn.state);
            TapWhen(host, p => p == acorn);
            Assert.Equal(LevelItemState.Default, acorn.state);
            Assert.False(acorn.mask.activeSelf);
            // Thirty frames pass before the second tap, which must empty the acorn.
            host.RunFrames(30);
            TapWhen(host, p => p == acorn);
            Assert.Equal(LevelItemState.Empty, acorn.state);

            Play(host, "Pieces/Walnut");
            var walnut = Object.FindObjectOfType<WalnutTartgetItem>();
            // A walnut is tapped only once it is unlocked, and that single tap must empty it and
            // hide both shell halves.
            TapWhen(host, p => p == walnut && !p.IsLocked());
            Assert.Equal(LevelItemState.Empty, walnut.state);
            Assert.False(walnut.leftShell.activeSelf || walnut.rightShell.activeSelf);
        }
    }

    [Fact]
    public void ClosedShellFailsTheLevel()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "PitachioLevel");
            // A shell shown open, one that has just opened again too, is open to a hit.
            for (int frame = 0; frame < 360; frame++)
            {
                host.RunFrames(1);
                // For 360 frames, no pistachio whose animator shows an open shell (openShell 1)
                // may be locked.
                Assert.All(Object.FindObjectsOfType<PitachioLevelElement>(), p => Assert.False(p.ani.GetInteger("openShell") == 1 && p.IsLocked()));
            }
            // Tapping a locked, closed shell must set openShell to -1 and fail the level.
            var shell = (PitachioLevelElement)TapWhen(host, p => p.IsLocked());
            Assert.Equal(-1, shell.ani.GetInteger("openShell"));
            Assert.True(Game.MissionFail);
        }
    }

    [Fact]
    public void RespawningPieceGrowsBack()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Respawn");
            var piece = TapWhen(host, p => p is RespawnElement);
            // A respawning piece enters its Respawn state when hit and is back to Default within
            // 2.5 s.
            Assert.Equal(LevelItemState.Respawn, piece.state);
            host.Wait(2.5f);
            Assert.Equal(LevelItemState.Default, piece.state);
        }
    }

    [Fact]
    public void WormOnABadPieceGivesGoldInsteadOfFailing()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Worm");
            long gold = PlayerCharacter.Instance.Gold;
            var label = new GameObject("Gold").AddComponent<UnityEngine.UI.Text>();
            // The gold label is bound only around the worm tap and one frame after it. This checks
            // that the bound property updates the text along with the gold.
            var binding = new Gravity.DataBinding.Binding("InGameLevelController.GoldNumer", label, "text");
            Gravity.DataBinding.BindingManager.Instance.AddBinding(binding);
            TapWhen(host, p => p.state == LevelItemState.Worm);
            host.RunFrames(1);
            Gravity.DataBinding.BindingManager.Instance.RemoveBinding(binding);
            // Tapping the worm on the bad piece gives 1 gold and does not fail the level.
            Assert.Equal(gold + 1, PlayerCharacter.Instance.Gold);
            Assert.Equal((gold + 1).ToString(), label.text);
            Assert.False(Game.MissionFail);

            // A laser that breaks the piece under the worm collects the worm: with four pieces
            // left to break, it breaks them all.
            Play(host, "Pieces/Worm");
            var level = Object.FindObjectOfType<BaseLevel>();
            var rotten = level.itemHolder.GetComponentsInChildren<LevelElement>().Single(p => p.category == LevelItemCategory.Bad);
            // Two good pieces are tapped first. The laser is then tapped only while the worm sits
            // on the rotten piece.
            TapWhen(host, p => p.category == LevelItemCategory.Good);
            TapWhen(host, p => p.category == LevelItemCategory.Good);
            TapWhen(host, p => p is LaserLevelItem && rotten.state == LevelItemState.Worm);
            host.Wait(1f);
            // The gold is compared with the amount before the first part, so reaching gold + 2
            // means the laser collected one more worm.
            Assert.Equal(gold + 2, PlayerCharacter.Instance.Gold);

            // A worm that the rainbow keeps off the rotten piece (the rainbow is hit while the
            // worm hides) comes back to it once the rainbow ends.
            Play(host, "Pieces/Worm");
            level = Object.FindObjectOfType<BaseLevel>();
            rotten = level.itemHolder.GetComponentsInChildren<LevelElement>().Single(p => p.category == LevelItemCategory.Bad);
            var exceptions = new List<string>();
            Application.LogCallback record = (message, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                    exceptions.Add(message);
            };
            Application.logMessageReceived += record;
            // The test waits until the worm is hidden, plus another 0.5 s. It then taps the
            // rainbow while the worm is still hidden.
            while (level.WormLifecycle != BaseLevel.WormLiftcycle.Invisible)
                host.RunFrames(1);
            host.Wait(0.5f);
            TapWhen(host, p => p.category == LevelItemCategory.Color && level.WormLifecycle == BaseLevel.WormLiftcycle.Invisible);
            // The test allows up to 450 frames for the worm to return to the rotten piece after
            // the rainbow ends, and logs no exception.
            for (int frame = 0; frame < 450 && rotten.state != LevelItemState.Worm; frame++)
                host.RunFrames(1);
            Application.logMessageReceived -= record;
            Assert.Empty(exceptions);
            Assert.Equal(LevelItemState.Worm, rotten.state);
        }
    }

    [Fact]
    public void FlyGivesGoldAndBeeFails()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Fly");
            long gold = PlayerCharacter.Instance.Gold;
            // Effect sounds are switched off around the fly tap and switched back on afterwards.
            // So no fly sound may be playing even though the fly was hit.
            host.Execute("press GameAudioManager.EffectSwitchCommand");
            TapInsect(host);
            host.RunFrames(1);
            host.Execute("press GameAudioManager.EffectSwitchCommand");
            // A fly gives 5 gold and is hidden. A bee ends the level as lost.
            Assert.Equal(gold + 5, PlayerCharacter.Instance.Gold);
            Assert.False(Game.flyInsect.activeSelf);
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), audio => audio.name == AudioName.Fly && audio.isPlaying);

            Play(host, "Pieces/Bee");
            TapInsect(host);
            Assert.True(Game.MissionFail);
        }
    }

    [Fact]
    public void LevelConfigsExportForTheWebEngineAndSectorEditorCommandsBuildTiles()
    {
        using (var host = TestHost.Start())
        {
            // The export command returns JSON. The circle level's root name, first asset path and
            // the "undefined" worm prefab are checked.
            var circle = JObject.Parse(host.Execute("export Levels/CircleLevel"));
            Assert.Equal("CircleLevel", (string)circle["levelRoot"]);
            Assert.Equal("SceneAssets/Background/CircleLevelBackground.jpg", (string)circle["assets"][0]);
            Assert.Equal("undefined", (string)circle["wormPrefab"]);
            var polygon = JObject.Parse(host.Execute("export Levels/PolygonLevel"));
            Assert.Equal(4, polygon["sideConfig"].Count());
            // The polygon export has four sides, and the second config item of the first side must
            // have the Bad category.
            Assert.Equal((int)LevelItemCategory.Bad, (int)polygon["sideConfig"][0]["configItems"][1]["category"]);
            // A level with no background exports without one.
            Resources.Load<LevelConfig>("Levels/PolygonLevel").levelRoot.GetComponent<BaseLevel>().background = null;
            Assert.Equal("SceneAssets/PolygonLevelCenter.png", (string)JObject.Parse(host.Execute("export Levels/PolygonLevel"))["assets"][0]);

            Play(host, "SectorLevel");
            // Each tile's worm pivot faces away from the centre.
            var sector = Object.FindObjectOfType<SectorLevel>().transform.position;
            // A tile's worm pivot faces away from the centre when its up vector has a positive dot
            // product with the offset from the sector's position to the tile.
            Assert.All(Object.FindObjectsOfType<MeshElement>(), p => Assert.True(Vector3.Dot(p.wormPivot.up, p.transform.position - sector) > 0));
            int tiles = Count<MeshElement>(p => true);
            Assert.Null(host.Execute("menu SectorLevel GenerateTestItems"));
            Assert.Null(host.Execute("menu SectorLevel GenerateMultipleLayer"));
            // After the two menu commands, the number of tiles with four-vertex meshes must be the
            // earlier tile count plus 12. For example, 8 tiles before gives 20.
            Assert.Equal(tiles + 12, Count<MeshElement>(p => p.meshFilter.sharedMesh.vertices.Length == 4));
        }
    }

    [Fact]
    public void EffectsFromThePoolLeaveTheStateTheySet()
    {
        using (var host = TestHost.Start())
        {
            Play(host, "Pieces/Bomb");
            // The idle effects are children of the pool's first free node. A tap must take one
            // out, and 1 s later it must be back.
            var free = ParticlePool.Instance.fxPool.freeNode.GetChild(0);
            int idle = free.childCount;
            TapWhen(host, p => p.category == LevelItemCategory.Good);
            Assert.Equal(idle - 1, free.childCount);
            Assert.Contains(Object.FindObjectsOfType<ParticleSystem>(), fx => fx.gameObject.name == "Fx(Clone)" && fx.isPlaying);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), audio => audio.name == AudioName.Fruitblasted && audio.isPlaying);
            host.Wait(1f);
            Assert.Equal(idle, free.childCount);

            var owner = new object();
            GameAudioManager.Instance.PlayMultipleAudio(AudioName.Pressbutton, owner, true);
            // Playing with the same owner and false must stop the sound started with true.
            GameAudioManager.Instance.PlayMultipleAudio(AudioName.Pressbutton, owner, false);
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), audio => audio.name == AudioName.Pressbutton && audio.isPlaying);

            // A pool that does not grow, released while its effect is out, hands out no destroyed one after.
            var prefab = Game.missFxPrefab;
            ParticlePool.Instance.ClearPrefabInstance(prefab);
            // The prefab's pool is registered again with room for one. Its effect is released
            // while still out, and a new CreateFx call a second later must still succeed.
            ParticlePool.Instance.RegisterPrefab(prefab, 1);
            ParticlePool.Instance.CreateFx(prefab, Vector3.zero, Quaternion.identity, true);
            ParticlePool.Instance.fxPool.ReleaseAllInstance();
            host.Wait(1f);
            Assert.True(ParticlePool.Instance.CreateFx(prefab, Vector3.zero, Quaternion.identity, true));
        }
    }
}
