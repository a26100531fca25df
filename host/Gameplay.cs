// The start's gameplay. As the engine's asset table would hold them (blank art): one level config
// with its level root and piece prefabs for each level kind, small configs for the pieces with a
// rule of their own (Levels/Pieces/...), the effect prefab and the character prefabs. Then the
// in-game scene: level controller, player, insects, camera effects and particle pool.
// `tap` throws; `show` lists the pieces on screen with their angle from the player's aim;
// `export CONFIG` prints a level config as the web engine reads it; `menu TYPE METHOD` runs a
// component's context menu item as the editor would.
using System;
using System.Linq;
using System.Text;
using Gravity;
using Gravity.Chicken;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public partial class GameHost
{
    /// <summary>
    /// Key prefix for every level config that Config registers in Engine.Assets. Plain levels sit
    /// at "Levels/KIND" and pieces with a rule of their own at "Levels/Pieces/KIND". BuildGameScene
    /// reads "Levels/CircleLevel" back through it.
    /// </summary>
    public const string LevelAssets = "Levels/";

    /// <summary>
    /// The one effect prefab that every piece, bonus, the worm and the particle pool point at. It
    /// must exist before BuildLevels runs, because Piece and the piece helpers copy this field.
    /// </summary>
    private GameObject fxPrefab;

    partial void BuildGameplay()
    {
        // Everything made between here and the clearing of the flag (effect, levels, pieces,
        // configs, characters) is built with Engine.CreatingAssets set. The scene objects are made
        // only after it is cleared.
        Engine.CreatingAssets = true;
        fxPrefab = Node("Fx", null, typeof(ParticleSystem), typeof(ParticleDestroyer));
        // Each copy of the effect gets a ParticleDestroyer duration of 0.5.
        fxPrefab.GetComponent<ParticleDestroyer>().duration = 0.5f;
        BuildLevels();
        // The character models the game's data names (as the project would hold them).
        var characters = Resources.Load<TextAsset>("Data/Common/CharacterData");
        // If the character table is missing, no character model is built, and the rest of the
        // method still runs.
        if (characters != null)
        {
            // StringEnumConverter lets the table's enum fields, such as the weapon type that
            // BuildCharacter reads, be given by name.
            foreach (var character in JsonConvert.DeserializeObject<CharacterDataContainer>(characters.text, new StringEnumConverter()).CharacterItems)
                BuildCharacter(character);
        }
        Engine.CreatingAssets = false;
        // The scene is built last because it reads the CircleLevel config back from Engine.Assets,
        // and BuildLevels must already have registered it.
        BuildGameScene();

        // The throw is the game screen's button: it is pressed only while that screen is on top.
        AddVerb("tap", args =>
        {
            // On any screen but GameMenu, a tap returns without attacking and without running a
            // frame.
            if (ScreenManagerEx.Instance.CurrentState.name != "GameMenu")
                return null;
            InGameLevelController.Instance.AttackCommand.Execute();
            // One frame runs after the attack, so the attack has started before the verb returns.
            RunFrames(1);
            return null;
        });
        AddVerb("export", args =>
        {
            var config = Resources.Load<LevelConfig>(args[0]);
            // A missing config gives a message instead of JSON, and nothing is thrown.
            return config == null ? "no level config " + args[0] : config.CreateLayaData().ToJson();
        });
        AddVerb("menu", args =>
        {
            // Picks the first live component whose short type name equals args[0]. If several
            // instances of that type exist, whichever one FindObjectsOfType lists first is used.
            var target = Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == args[0]);
            // Only public methods named args[1] that carry ContextMenu count. The chosen method is
            // invoked with no arguments.
            var method = target == null ? null : target.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == args[1] && m.GetCustomAttributes(typeof(ContextMenu), true).Length > 0);
            // An unknown type or method yields one message that repeats all the arguments.
            if (method == null)
                return "no menu item " + string.Join(" ", args);
            method.Invoke(target, null);
            RunFrames(1);
            return null;
        });
        AddShow(ShowPieces);
    }

    /// <summary>
    /// Creates a new object with the given components. With a parent, it is attached keeping its
    /// local position, rotation and scale (worldPositionStays false). Without a parent, it stays at
    /// the root.
    /// </summary>
    private static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Adds a SpriteRenderer showing a sprite made from the given name and returns the same object,
    /// so calls can wrap Node inline.
    /// </summary>
    private static GameObject Art(GameObject go, string sprite)
    {
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        return go;
    }

    /// <summary>
    /// Builds a piece prefab with T first in the component list, so GetComponent&lt;T&gt; returns
    /// it and any extra components (such as an Animator) sit beside it. Every piece gets the same
    /// rainbow good sprite and background, a bad sprite and a Render child named after the piece,
    /// and the shared effect for death and laser. For example, Piece&lt;LevelElement&gt;("Rotten",
    /// Bad) draws "Rotten".
    /// </summary>
    private T Piece<T>(string name, LevelItemCategory category, params Type[] components) where T : LevelElement
    {
        var piece = Node(name, null, new[] { typeof(T) }.Concat(components).ToArray()).GetComponent<T>();
        piece.category = category;
        piece.renderRoot = Art(Node("Render", piece.transform), name);
        piece.good = new Sprite("Rainbow");
        piece.bad = new Sprite(name);
        piece.colorBg = new Sprite("RainbowBackground");
        piece.deadFx = fxPrefab;
        piece.laserFx = fxPrefab;
        piece.deadFxColor = Color.white;
        return piece;
    }

    /// <summary>
    /// Makes an inactive LineRenderer child of the piece. Callers store it in the piece's line
    /// field.
    /// </summary>
    private static LineRenderer Line(LevelElement piece)
    {
        var line = Node("Line", piece.transform, typeof(LineRenderer));
        line.SetActive(false);
        return line.GetComponent<LineRenderer>();
    }

    /// <summary>
    /// Builds a level prefab with the defaults every kind starts from: radius 3, item width 1, worm
    /// init/idle/back/invisible times of 1/3/0.5/1, and miss hits on. BuildLevels then overrides
    /// some of these per kind, as the shrink level does with radius 2.
    /// </summary>
    private static T Level<T>(string name) where T : BaseLevel
    {
        var level = Node(name, null, typeof(T)).GetComponent<T>();
        level.background = new Sprite(name + "Background");
        level.itemHolder = Node("Items", level.transform).transform;
        level.centerRender = new[] { Art(Node("Center", level.transform), name + "Center") };
        level.radius = 3f;
        level.itemWidth = 1f;
        level.wormInitTime = 1f;
        level.wormIdleTime = 3f;
        level.wormBackTime = 0.5f;
        level.wormInvisibleTime = 1f;
        level.enableMissHit = true;
        level.missPrefabColor = Color.white;
        // Only a CircleLevel, or a type derived from it, gets maxRadius, and it is set equal to
        // the radius of 3.
        var circle = level as CircleLevel;
        if (circle != null)
            circle.maxRadius = 3f;
        return level;
    }

    /// <summary>
    /// Creates a config named after its kind, rooted on a level prefab, and registers it under
    /// LevelAssets + kind. Many configs share one level object, so a change to that object reaches
    /// all of them.
    /// </summary>
    private static T Config<T>(string kind, BaseLevel level, params LevelConfig.ConfigItem[] items) where T : LevelConfig
    {
        var config = ScriptableObject.CreateInstance<T>();
        config.name = kind;
        config.levelRoot = level.gameObject;
        config.configItems = items;
        Engine.Assets[LevelAssets + kind] = config;
        return config;
    }

    /// <summary>A config of a piece with a rule of its own (Pieces/KIND), turning faster than a plain level.</summary>
    private static T PieceConfig<T>(string kind, BaseLevel level, params LevelConfig.ConfigItem[] items) where T : LevelConfig
    {
        var config = Config<T>("Pieces/" + kind, level, items);
        // The two speeds are set with opposite signs: 60 and -60.
        config.rotateSpeed = 60f;
        config.playerSpeed = -60f;
        return config;
    }

    private static LevelConfig.ConfigItem Item(LevelItemCategory category, LevelElement prefab, int count)
    {
        // Stores the prefab's GameObject, not the component, together with its category and count.
        return new LevelConfig.ConfigItem { category = category, prefab = prefab.gameObject, count = count };
    }

    private static LevelConfig.MultipleLayerConfig Layer(params LevelConfig.ConfigItem[] items)
    {
        return new LevelConfig.MultipleLayerConfig { configItems = items };
    }

    private void BuildLevels()
    {
        // Short local names for the two categories that most entries use.
        const LevelItemCategory Good = LevelItemCategory.Good, Bad = LevelItemCategory.Bad;
        // Fruit and rotten are built once and shared by nearly every config below.
        var fruit = Piece<LevelElement>("Fruit", Good);
        var rotten = Piece<LevelElement>("Rotten", Bad);

        var circle = Level<CircleLevel>("CircleLevel");
        // The plain layout: 4 good fruit and 1 rotten.
        Config<LevelConfig>("CircleLevel", circle, Item(Good, fruit, 4), Item(Bad, rotten, 1));

        var moving = Level<MovingCircleLevel>("MovingCircleLevel");
        // It drifts on one axis only.
        moving.horizontalAmplitude = 0.5f;
        moving.horizontalPeriod = 3f;
        Config<LevelConfig>("MovingCircleLevel", moving, Item(Good, fruit, 4), Item(Bad, rotten, 1));

        var pingPong = Level<PingPongRotatorLevel>("PingPongRotatorLevel");
        pingPong.rotateMaxTime = 2f;
        Config<LevelConfig>("PingPongRotatorLevel", pingPong, Item(Good, fruit, 4), Item(Bad, rotten, 1));

        var rotator = Level<RotatorLevel>("RotatorLevel");
        rotator.rotationSpeedStep = 30f;
        rotator.timeToStop = 2f;
        rotator.topSpeed = 120f;
        Config<LevelConfig>("RotatorLevel", rotator, Item(Good, fruit, 4), Item(Bad, rotten, 1));

        // The pistachio piece carries an Animator beside its own component and is used only in
        // pistachio levels.
        var pistachio = Piece<PitachioLevelElement>("Pistachio", Good, typeof(Animator));
        var pitachio = Level<PitachioLevel>("PitachioLevel");
        Config<PitachioLevelConfig>("PitachioLevel", pitachio, Item(Good, pistachio, 4), Item(Bad, rotten, 1));
        // The pistachio pieces with a rule of their own, each in a pistachio level.
        PieceConfig<PitachioLevelConfig>("PitachioBomb", pitachio, Item(Good, pistachio, 4), Item(Bad, rotten, 1),
            Item(LevelItemCategory.Bomb, Bomb(Piece<PitachioBombItem>("PitachioBomb", LevelItemCategory.Bomb, typeof(Animator))), 1));
        // Thunder always sets category UFO, so the entry's category matches the piece's own.
        PieceConfig<PitachioLevelConfig>("PitachioThunder", pitachio, Item(Good, pistachio, 4), Item(Bad, rotten, 1),
            Item(LevelItemCategory.UFO, Thunder<PitachioThunderItem>("PitachioThunder", typeof(Animator)), 1));

        var multiple = Level<MultipleCircleLevel>("MultipleCircleLevel");
        // One split background per layer. These two line up with the two scale configs and the two
        // layer configs below.
        multiple.splitBg = new[] { Art(Node("Split0", multiple.transform), "Split0").transform, Art(Node("Split1", multiple.transform), "Split1").transform };
        // The layers hold the items, so this top-level config is made with none.
        var layers = Config<MultipleLayerConfig>("MultipleCircleLevel", multiple);
        // The inner layer comes first (radius 2, items at 0.8 scale), then the outer one (radius
        // 3.5, full scale).
        layers.scaleConfig = new[]
        {
            new MultipleLayerConfig.LayerConfig { splitBgScale = 1f, radius = 2f, itemScale = 0.8f },
            new MultipleLayerConfig.LayerConfig { splitBgScale = 1.5f, radius = 3.5f, itemScale = 1f },
        };
        // Inner layer: 2 fruit and 1 rotten. Outer layer: 3 fruit and 1 rotten.
        layers.layerConfigs = new[] { Layer(Item(Good, fruit, 2), Item(Bad, rotten, 1)), Layer(Item(Good, fruit, 3), Item(Bad, rotten, 1)) };
        // The multiple-circle pieces with a rule of their own, each in the outer layer (where play
        // starts) of a multiple-circle level.
        Action<string, LevelConfig.ConfigItem> layered = (kind, special) =>
        {
            var config = PieceConfig<MultipleLayerConfig>(kind, multiple);
            // This is the same scale array object as the base config's, so editing it changes
            // every multiple-circle config.
            config.scaleConfig = layers.scaleConfig;
            // The inner layer entry is reused as it is. Only the outer layer is rebuilt, with the
            // special piece appended. For example, PitayaColor gets 3 fruit, 1 rotten and the
            // colour piece at count 100.
            config.layerConfigs = new[] { layers.layerConfigs[0], Layer(Item(Good, fruit, 3), Item(Bad, rotten, 1), special) };
        };
        layered("PitayaColor", Item(LevelItemCategory.Color, Piece<PitayaColorItem>("PitayaColor", LevelItemCategory.Color), 100));
        layered("PitayaThunder", Item(LevelItemCategory.UFO, Thunder<PitayaThunderItem>("PitayaThunder"), 1));
        layered("WalnutThunder", Item(LevelItemCategory.UFO, Shells(Thunder<WalnutThunderItem>("WalnutThunder", typeof(Animator))), 1));

        var tile = Piece<MeshElement>("Tile", Good);
        // Gives the tile its mesh child, two plain materials, two rainbow materials and a pivot
        // for the worm.
        tile.meshFilter = Node("Mesh", tile.transform, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>();
        tile.material = new[] { new Material("Tile0"), new Material("Tile1") };
        tile.goodMaterial = new[] { new Material("Rainbow0"), new Material("Rainbow1") };
        tile.wormPivot = Node("WormPivot", tile.transform).transform;
        // The bad tile is made from the tile after all of the tile's fields are set, and is then
        // renamed and given the Bad category.
        var badTile = Object.Instantiate(tile);
        badTile.name = "BadTile";
        badTile.category = Bad;
        var sector = Level<SectorLevel>("SectorLevel");
        sector.maxRadius = 4f;
        sector.itemHeight = 1f;
        sector.angleAmplitude = 60f;
        // The sector level's good materials are the same array as the tile's plain materials.
        sector.goodMaterials = tile.material;
        // Two layers of 4 each. Each matching layer config below holds 3 good tiles and 1 bad
        // tile.
        sector.countConfig = new[] { 4, 4 };
        sector.testPrefab = tile.gameObject;
        Config<SectorLevelConfig>("SectorLevel", sector).layerConfigs = new[]
        {
            Layer(Item(Good, tile, 3), Item(Bad, badTile, 1)), Layer(Item(Good, tile, 3), Item(Bad, badTile, 1)),
        };

        var polygon = Level<PolygonLevel>("PolygonLevel");
        polygon.middleBg = Art(Node("Side", polygon.transform), "Side").transform;
        polygon.backgroundRange = new Vector2(1f, -1f);
        polygon.linearDuration = 2f;
        polygon.turnDuration = 0.5f;
        var rolling = Piece<MovableLevelElement>("RollingFruit", Good);
        var sides = Config<PolygonLevelConfig>("PolygonLevel", polygon);
        // Four sides, each with one entry in sideConfig. The first side holds 1 rolling fruit and
        // 1 rotten, and the other three hold 2 rolling fruit each, so 7 rolling fruit and 1 rotten
        // in all.
        sides.sideCount = 4;
        sides.insectLinearDuration = 2f;
        sides.insectTurnDuration = 0.5f;
        sides.sideConfig = new[]
        {
            Layer(Item(Good, rolling, 1), Item(Bad, rotten, 1)), Layer(Item(Good, rolling, 2)), Layer(Item(Good, rolling, 2)), Layer(Item(Good, rolling, 2)),
        };

        var shrink = Level<ShrinkLevel>("ShrinkLevel");
        shrink.maxRadius = 4f;
        // Starts at radius 2 instead of Level's 3, with maxRadius 4.
        shrink.radius = 2f;
        var shrinkFruit = Piece<ShrinkElement>("ShrinkFruit", Good);
        // The line is attached before the rotten copy is made, so the copy is made from a piece
        // that already has one.
        shrinkFruit.line = Line(shrinkFruit);
        var shrinkRotten = Object.Instantiate(shrinkFruit);
        shrinkRotten.name = "ShrinkRotten";
        shrinkRotten.category = Bad;
        Config<LevelConfig>("ShrinkLevel", shrink, Item(Good, shrinkFruit, 4), Item(Bad, shrinkRotten, 1));

        var durian = Level<DurianLevel>("DurianLevel");
        // A radius of 2.5 replaces the default 3. Bombs get their own radius of 4 and a limit of
        // 4.
        durian.radius = 2.5f;
        durian.bombRadius = 4f;
        durian.maxBombCount = 4;
        durian.bigBombHolder = Node("Bombs", durian.transform);
        durian.progressBar = Art(Node("Progress", durian.transform), "Progress").transform;
        durian.centerBg = Art(Node("CenterBackground", durian.transform), "DurianCenter");
        // The durian pieces form the bomb entry: 2 of them beside 3 fruit and 1 rotten.
        Config<DurianLevelConfig>("DurianLevel", durian,
            Item(LevelItemCategory.Bomb, Piece<DurianBombLevelItem>("Durian", LevelItemCategory.Bomb), 2), Item(Good, fruit, 3), Item(Bad, rotten, 1));

        // The piece configs are rooted on this same circle level and reuse these fruit and rotten
        // prefabs.
        BuildPieceLevels(circle, fruit, rotten);
    }

    /// <summary>Circle levels of a few fruit and one rotten piece beside the piece with a rule of its own.</summary>
    private void BuildPieceLevels(CircleLevel circle, LevelElement fruit, LevelElement rotten)
    {
        const LevelItemCategory Good = LevelItemCategory.Good, Bad = LevelItemCategory.Bad;
        // Every piece config starts with 4 fruit and 1 rotten, with the given items appended. For
        // example, level("Fire", [fire, bomb]) gives four entries: fruit 4, rotten 1, fire 1, bomb
        // 1.
        Func<string, LevelConfig.ConfigItem[], LevelConfig> level = (kind, items) =>
            PieceConfig<LevelConfig>(kind, circle, new[] { Item(Good, fruit, 4), Item(Bad, rotten, 1) }.Concat(items).ToArray());
        // Covers the common case of exactly one extra item.
        Func<string, LevelConfig.ConfigItem, LevelConfig> pieces = (kind, special) => level(kind, new[] { special });

        // The bomb entry is kept in a variable because the Fire config reuses it.
        var bomb = Item(LevelItemCategory.Bomb, Bomb(Piece<BombLevelItem>("Bomb", LevelItemCategory.Bomb)), 1);
        pieces("Bomb", bomb);
        // Acorn(Bomb(...)) applies the bomb fields first, then the acorn shell and breaking
        // effect, all to the same piece.
        pieces("AcornBomb", Item(LevelItemCategory.Bomb, Acorn(Bomb(Piece<AcornBombElement>("AcornBomb", LevelItemCategory.Bomb))), 1));
        // The laser entry is kept because the Worm config reuses it.
        var laser = Item(LevelItemCategory.Laser, Piece<LaserLevelItem>("Laser", LevelItemCategory.Laser), 1);
        pieces("Laser", laser);
        pieces("Freeze", Item(LevelItemCategory.Freeze, Piece<LevelElement>("Ice", LevelItemCategory.Freeze), 1));
        // The fire's sweep passes a bomb too.
        level("Fire", new[] { Item(LevelItemCategory.Fire, Piece<TargetLevelItem>("Fire", LevelItemCategory.Fire), 1), bomb });
        pieces("Thunder", Item(LevelItemCategory.UFO, Thunder<ThunderLevelItem>("Ufo"), 1));
        pieces("AcornThunder", Item(LevelItemCategory.UFO, Acorn(Thunder<AcornThunderElement>("AcornThunder")), 1));
        var cherry = Thunder<CheeryUFOItem>("CheeryUFO");
        // The cherry UFO gets a line on top of everything Thunder gives it.
        cherry.line = Line(cherry);
        pieces("CheeryUFO", Item(LevelItemCategory.UFO, cherry, 1));
        // A Color entry's count is the chance in a hundred that it stays a colour piece.
        var rainbow = Item(LevelItemCategory.Color, Piece<LevelElement>("Rainbow", LevelItemCategory.Color), 100);
        pieces("Color", rainbow);
        // The walnut colour piece uses the same count of 100 as the rainbow entry, and Shells adds
        // its two halves.
        pieces("WalnutColor", Item(LevelItemCategory.Color, Shells(Piece<WalnutColorItem>("WalnutColor", LevelItemCategory.Color, typeof(Animator))), 100));
        pieces("Acorn", Item(Good, Acorn(Piece<AcornElement>("Acorn", Good)), 1));
        pieces("Walnut", Item(Good, Shells(Piece<WalnutTartgetItem>("Walnut", Good, typeof(Animator))), 1));
        var respawn = Piece<RespawnElement>("Respawn", Good);
        respawn.respawnDuration = 2f;
        pieces("Respawn", Item(Good, respawn, 1));

        // The worm is a bare bonus node with an animated Body child, not a Piece, so it has no
        // category, sprites or Render child. It is given to the config as wormPrefab rather than
        // as an entry.
        var worm = Node("Worm", null, typeof(BonusElement));
        Node("Body", worm.transform, typeof(Animator));
        var wormBonus = worm.GetComponent<BonusElement>();
        wormBonus.isGood = true;
        // A worm is worth 1, while a fly is worth 5 (see Insect).
        wormBonus.rewardNumber = 1;
        wormBonus.deadFx = fxPrefab;
        wormBonus.audioName = AudioName.Worm;
        // The worm level has a rainbow and a laser beside the worm.
        var wormLevel = level("Worm", new[] { rainbow, laser });
        wormLevel.wormPrefab = worm;
        // At most one worm at a time.
        wormLevel.maxWormCount = 1;
        // The worm stays hidden longer than it shows.
        circle.wormInvisibleTime = 4f;
        // These three configs hold only the 4 fruit and 1 rotten. They differ only in insect state
        // or tutorial skin.
        level("Fly", new LevelConfig.ConfigItem[0]).insectState = LevelConfig.InsectState.Fly;
        level("Bee", new LevelConfig.ConfigItem[0]).insectState = LevelConfig.InsectState.Bee;
        level("Tutorial", new LevelConfig.ConfigItem[0]).tutorialSkin = "Tap";
    }

    // The pieces below share the fields of a rule under the same names, not a base class.

    /// <summary>A bomb piece: its blast reach and the line the shrink level draws.</summary>
    private static T Bomb<T>(T piece) where T : LevelElement
    {
        // The fields are bound dynamically, so a piece type without one of them fails with a
        // runtime binder exception when this line runs, not when it is compiled.
        dynamic bomb = piece;
        bomb.explosionRadius = 3.5f;
        bomb.line = Line(piece);
        return piece;
    }

    /// <summary>An acorn piece: the shell it hides under and the effect of its breaking.</summary>
    private T Acorn<T>(T piece) where T : LevelElement
    {
        dynamic acorn = piece;
        acorn.brokenFx = fxPrefab;
        // The shell is a sprite child named "Shell", stored as the acorn's mask.
        acorn.mask = Art(Node("Shell", piece.transform), "AcornShell");
        return piece;
    }

    /// <summary>A walnut piece: its two shell halves.</summary>
    private static T Shells<T>(T piece) where T : LevelElement
    {
        dynamic walnut = piece;
        // Both halves use the same "WalnutShell" sprite.
        walnut.leftShell = Art(Node("LeftShell", piece.transform), "WalnutShell");
        walnut.rightShell = Art(Node("RightShell", piece.transform), "WalnutShell");
        return piece;
    }

    /// <summary>A UFO piece: its thunder cloud with the cloud's animator, aim point and strike effect.</summary>
    private T Thunder<T>(string name, params Type[] components) where T : LevelElement
    {
        // Every thunder piece is built with category UFO, whatever type T is.
        var piece = Piece<T>(name, LevelItemCategory.UFO, components);
        var cloud = Art(Node("Cloud", piece.transform, typeof(Animator)), "Cloud");
        // The cloud sits 3 units above the piece and starts hidden. Its Animator is passed on as
        // ufoAni.
        cloud.transform.localPosition = new Vector3(0f, 3f, 0f);
        cloud.SetActive(false);
        dynamic ufo = piece;
        ufo.ItemBg = new Sprite("ThunderBackground");
        ufo.thunerCloudPic = cloud;
        ufo.thunderFx = fxPrefab;
        ufo.ufoAni = cloud.GetComponent<Animator>();
        ufo.aimPoint = Node("Aim", piece.transform).transform;
        // cloudOffset is 8 up, set separately from the cloud's local offset of 3.
        ufo.cloudOffset = new Vector3(0f, 8f, 0f);
        ufo.prepareTime = 0.5f;
        ufo.escapeWaitTime = 0.5f;
        return piece;
    }

    /// <summary>
    /// A character model: its animator states (attacks on layer 1 tagged Attack, fails on layer 2),
    /// body and weapon renderers, shadow anchor and shot effect.
    /// </summary>
    private static void BuildCharacter(CharacterItemData data)
    {
        // Characters that share an AvatarAsset get a single model: the first one builds it, and
        // the rest return here.
        if (Engine.Assets.ContainsKey("Character/" + data.AvatarAsset))
            return;
        var model = Node(data.AvatarAsset, null, typeof(Animator), typeof(CustomConfig));
        // Each layer falls back to its own Null state. ATK and ATK2 last 0.4 and then go to Null
        // on layer 1. The two fail states last 1 and then go to Null on layer 2.
        model.GetComponent<Animator>().states.AddRange(new[]
        {
            new Animator.State { name = "Move" },
            new Animator.State { name = "Null", layer = 1 },
            new Animator.State { name = "ATK", layer = 1, tag = "Attack", length = 0.4f, next = "Null" },
            new Animator.State { name = "ATK2", layer = 1, tag = "Attack", length = 0.4f, next = "Null" },
            new Animator.State { name = "Null", layer = 2 },
            new Animator.State { name = "ATK_Fail", layer = 2, length = 1f, next = "Null" },
            new Animator.State { name = "Jump_Fail", layer = 2, length = 1f, next = "Null" },
        });
        // The body's material is named after the avatar asset.
        Node("Body", model.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(data.AvatarAsset);
        var config = model.GetComponent<CustomConfig>();
        config.weapon = Node("Weapon", model.transform, typeof(MeshRenderer));
        config.shadowAnchor = Node("ShadowAnchor", model.transform).transform;
        config.shootFx = Node("ShootFx", model.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // Gun weapons play Gunshoot, and every other weapon type plays Kernel.
        config.attackAudio = data.WeaponType == WeaponType.Gun ? AudioName.Gunshoot : AudioName.Kernel;
        // Registered last, under the same key that is checked on entry.
        Engine.Assets["Character/" + data.AvatarAsset] = model;
    }

    private void BuildGameScene()
    {
        var game = Create("Game", null);
        var camera = View("Camera", game.transform, typeof(Camera));
        var effects = View("CameraEffects", game.transform, typeof(CameraEffectController)).GetComponent<CameraEffectController>();
        // The camera effects act on the camera's transform.
        effects.targetCamera = camera.transform;
        var normalShake = Create("NormalShake", effects.transform, typeof(CameraShakeEffect)).GetComponent<CameraShakeEffect>();
        normalShake.factor = 0.3f;
        normalShake.duration = 0.3f;
        // Only the normal shake has attenuation on. The small shake is weaker (0.1 against 0.3)
        // and shorter (0.2 against 0.3).
        normalShake.needAttenuation = true;
        var smallShake = Create(CameraEffectController.SmallShake, effects.transform, typeof(CameraShakeEffect)).GetComponent<CameraShakeEffect>();
        smallShake.factor = 0.1f;
        smallShake.duration = 0.2f;
        // Both shakes go into the container, normal first.
        effects.effectContainer = new[] { normalShake.gameObject, smallShake.gameObject };

        var particles = View("ParticlePool", game.transform, typeof(ObjectPool), typeof(ParticlePool));
        var pool = particles.GetComponent<ObjectPool>();
        pool.freeNode = View("Free", particles.transform).transform;
        // Eight copies of the shared effect are preloaded, and the pool may grow beyond that.
        pool.prefabConfigList = new System.Collections.Generic.List<ObjectPool.PrefabConfig>
        {
            new ObjectPool.PrefabConfig { prefab = fxPrefab, preloadNumber = 8, willGrow = true },
        };
        // The ParticlePool points at the ObjectPool on the same object.
        particles.GetComponent<ParticlePool>().fxPool = pool;

        var controller = View("InGameLevel", game.transform, typeof(InGameLevelController)).GetComponent<InGameLevelController>();
        controller.levelPivot = View("LevelPivot", game.transform).transform;
        controller.playerHolder = View("PlayerHolder", game.transform).transform;
        controller.insectHolder = View("InsectHolder", game.transform).transform;
        // The insect root sits inside the insect holder. ShowPieces finds insects as the
        // BonusElements under this root.
        controller.insectRoot = View("InsectRoot", controller.insectHolder).transform;
        controller.flyInsect = Insect("Fly", controller.insectRoot, true);
        // The fly is the good insect and the bee is not; see Insect for the rewards.
        controller.beeInsect = Insect("Bee", controller.insectRoot, false);

        var player = Create("Player", controller.playerHolder, typeof(PlayerController)).GetComponent<PlayerController>();
        player.aimArrow = Art(View("AimArrow", player.transform), "AimArrow");
        player.shadowSprite = View("Shadow", player.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        player.shadowSprite.sprite = new Sprite("Shadow");
        player.shadow = player.shadowSprite.transform;
        // Height range is 0 to 2. The alpha curve eases from 1 at time 0 to 0 at time 1.
        player.heightRange = new Vector2(0f, 2f);
        player.alphaCurve = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);
        controller.player = player;

        // The game starts on the plain circle level. This cast needs BuildLevels to have
        // registered that key first.
        controller.currentConfig = (LevelConfig)Engine.Assets[LevelAssets + "CircleLevel"];
        controller.endDuration = 1f;
        controller.tutorialDuration = 2f;
        controller.reviveThreshold = 0.5f;
        // Allows at most one revive, with a reviveThreshold of 0.5.
        controller.reviveCountMax = 1;
        controller.endFx = Create("EndFx", controller.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        controller.missFxPrefab = fxPrefab;
        controller.thunderEffect = Create("ThunderEffect", controller.transform, typeof(Animator));
        controller.bgSprite = View("Background", controller.transform, typeof(Image)).GetComponent<Image>();
        controller.colorItemEffect = Create("RainbowEffect", controller.transform, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
        controller.tutorial = Create("Tutorial", controller.transform, typeof(SkeletonGraphic)).GetComponent<SkeletonGraphic>();
        controller.fog = Create("Fog", controller.transform);
        // The game root is activated only after every field above is set.
        game.SetActive(true);
    }

    /// <summary>
    /// A bonus with art named after it. A good insect rewards 5 and a bad one 0; both use the Fly
    /// sound and the shared effect.
    /// </summary>
    private GameObject Insect(string name, Transform parent, bool good)
    {
        var insect = Create(name, parent, typeof(BonusElement));
        Art(insect, name);
        var bonus = insect.GetComponent<BonusElement>();
        bonus.isGood = good;
        bonus.rewardNumber = good ? 5 : 0;
        bonus.deadFx = fxPrefab;
        bonus.audioName = AudioName.Fly;
        return insect;
    }

    /// <summary>
    /// Each piece on screen: kind, state, its angle from the player's aim about the level centre
    /// (positive counter-clockwise) and closed shells; the one a tap now hits (an insect in reach
    /// first, else the nearest piece in reach) is marked.
    /// </summary>
    private static void ShowPieces(StringBuilder text)
    {
        var level = Object.FindObjectOfType<BaseLevel>();
        var player = Object.FindObjectOfType<PlayerController>();
        // Nothing is appended when there is no level or player, or while the game scene is
        // disabled.
        if (level == null || player == null || !InGameLevelController.Instance.EnableGameScene)
            return;
        var center = level.transform.position;
        // Angles are measured from the player's offset from the centre, so a piece straight at the
        // player reads 0.
        var aim = player.transform.position - center;
        // In this method, a reach value of at most 1 counts as within the player's hit.
        Func<Transform, float> reach = target => level.HowIsPointIn(target, player.transform.position, level.itemWidth);
        var insect = InGameLevelController.Instance.insectRoot;
        var bonuses = insect.GetComponentsInChildren<BonusElement>();
        var pieces = Object.FindObjectsOfType<LevelElement>();
        // An insect in reach takes the tap, which leaves hit null. Otherwise hit is the valid
        // piece with the smallest reach value of at most 1, or none if no piece is within 1.
        var hit = bonuses.Length > 0 && reach(insect) <= 1f ? null
            : pieces.Where(p => p.ValidState() && reach(p.transform) <= 1f).OrderBy(p => reach(p.transform)).FirstOrDefault();
        text.AppendFormat("level {0}\n", level.name.Replace("(Clone)", ""));
        foreach (var bonus in bonuses)
            ShowPiece(text, bonus.name, "", Angle(aim, insect.position - center), reach(insect) <= 1f);
        for (int i = 0; i < pieces.Length; i++)
        {
            var piece = pieces[i];
            // A plain LevelElement shows only its category. A subtype adds its type name, as in
            // "Bomb BombLevelItem".
            string kind = piece.GetType() == typeof(LevelElement) ? piece.category.ToString() : piece.category + " " + piece.GetType().Name;
            // The index is only the piece's place in this call's array.
            ShowPiece(text, "piece " + i + ": " + kind, piece.state + (piece.IsLocked() ? " closed" : ""), Angle(aim, piece.transform.position - center), piece == hit);
        }
    }

    private static void ShowPiece(StringBuilder text, string kind, string state, float angle, bool hit)
    {
        // The invariant culture keeps the number format fixed, and "0" rounds to whole degrees:
        // 44.6 prints as "45 deg".
        text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  {0} {1}, {2:0} deg{3}\n", kind, state, angle, hit ? ", a tap hits it" : "");
    }

    /// <summary>
    /// Returns the signed angle in the XY plane, ignoring z. The z of the cross product and the 2D
    /// dot product go into Atan2, giving -180 to 180 with positive counter-clockwise. From (1,0) to
    /// (0,1): cross is 1, dot is 0, so 90; to (0,-1) gives -90; a zero vector gives 0.
    /// </summary>
    private static float Angle(Vector3 from, Vector3 to)
    {
        float cross = from.x * to.y - from.y * to.x;
        float dot = from.x * to.x + from.y * to.y;
        return (float)(Math.Atan2(cross, dot) * 180.0 / Math.PI);
    }
}
