// The start's screens: the screen manager with one child per screen and panel, the view models
// each on its own object, the menus' views with their binders and effects, and the audio manager.
// The view models and the menus built from the game data start once it is preloaded.
// `press SOURCE.COMMAND` runs a bound command as its button would and prints the server replies
// it brought; `click` taps the main menu's gacha button; `scroll V` scrolls the level
// menu; `show` prints the screen stack, each binding source's bound values and the views.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Gravity.DataBinding;
using Gravity.Chicken;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class GameHost
{
    public static readonly string[] ScreenNames =
    {
        "MainMenu", "LevelMenu", "CharacterMenu", "SettingMenu", "DailyRewardMenu", "GameMenu",
        "PauseMenu", "GameOverMenu", "GameSuccessMenu", "ReviveMessageBox",
    };

    partial void BuildScreens()
    {
        AddShow(ShowScreens);
        var screens = Create("Screens", null, typeof(ScreenManagerEx));
        foreach (var screenName in ScreenNames)
            Create(screenName, screens.transform);
        BuildGameViews(screens.transform);
        BuildMainMenuView(screens.transform.Find("MainMenu"));
        screens.SetActive(true);
        BuildAudio();

        afterDataPreload += () =>
        {
            foreach (var viewModel in new[] { typeof(MainMenuViewModel), typeof(LevelViewModel), typeof(CharacterViewModel), typeof(DailyRewardViewModel), typeof(GamePauseViewModel), typeof(ReviveViewModel) })
                Create(viewModel.Name, null, viewModel).SetActive(true);
            ReviveViewModel.Instance.countDuration = 5f;
            BuildLevelMenuView(screens.transform.Find("LevelMenu"), GameDataSet.Instance.chapterDataDictionary.Count);
            BuildCharacterMenuView(screens.transform.Find("CharacterMenu"), GameDataSet.Instance.characterDataDictionary.Count);
        };

        AddVerb("press", args =>
        {
            var command = BindingManager.Instance.GetValue(args[0]) as ICommand;
            if (command == null)
                return "no command " + args[0];
            int replyCount = serverReplies.Count;
            command.Execute();
            RunFrames(1);
            return serverReplies.Count <= replyCount ? null : string.Join("\n", serverReplies.Skip(replyCount));
        });
    }

    /// <summary>An active child object (a view inside a screen): it starts when its parent is shown.</summary>
    private static GameObject View(string name, Transform parent, params System.Type[] components)
    {
        var view = Create(name, parent, components);
        view.SetActive(true);
        return view;
    }

    private static Animator ViewAnimator(string name, Transform parent, params string[] states)
    {
        var animator = View(name, parent, typeof(Animator)).GetComponent<Animator>();
        foreach (var state in states)
            animator.states.Add(new Animator.State { name = state, length = 0.5f });
        return animator;
    }

    /// <summary>
    /// In the game screen the frozen power-up effect fades in and out with the current prop; the
    /// success screen brings down one star per star of the level.
    /// </summary>
    private void BuildGameViews(Transform screens)
    {
        var fade = View("FrozenEffect", screens.Find("GameMenu"), typeof(FadeInoutBinder)).GetComponent<FadeInoutBinder>();
        fade.path = "InGameLevelController.CurrentProp";
        fade.targetInfo = "Frozen";
        fade.inAnimation = "In";
        fade.outAnimation = "Out";
        fade.outDuration = 0.5f;
        fade.animator = ViewAnimator("Effect", fade.transform, "In", "Out");
        fade.animator.gameObject.SetActive(false);

        var stars = View("Stars", screens.Find("GameSuccessMenu"), typeof(StarDownBinder)).GetComponent<StarDownBinder>();
        stars.path = "InGameLevelController.ViewStar";
        stars.delayTime = 0.5f;
        stars.timeSpan = 0.3f;
        stars.starsAnimator = Enumerable.Range(1, 3).Select(i => ViewAnimator("Star" + i, stars.transform, "Down")).ToArray();
        stars.stars = stars.starsAnimator.Select(a => a.gameObject).ToArray();
        foreach (var star in stars.stars)
            star.SetActive(false);

        AddShow(text => text.AppendFormat("views: frozen effect {0}, success stars {1}\n", fade.animator.gameObject.activeInHierarchy ? "shown" : "hidden",
            stars.stars.Count(star => star.activeInHierarchy)));
    }

    /// <summary>
    /// The main menu: the character model bound to the menu's avatar and animation, and the gacha
    /// button (`click`) that plays the attack on the model and its Spine picture.
    /// </summary>
    private void BuildMainMenuView(Transform mainMenu)
    {
        var gacha = View("Gacha", mainMenu, typeof(GachaController), typeof(SkeletonGraphic)).GetComponent<GachaController>();
        gacha.skeleton = gacha.GetComponent<SkeletonGraphic>();
        var binder = View("CharacterModel", mainMenu, typeof(CharacterModelBinder)).GetComponent<CharacterModelBinder>();
        binder.path = "MainMenuViewModel.CharacterAsset";
        binder.animationPath = "MainMenuViewModel.SelectAnimation";
        binder.controllers = new[] { gacha.gameObject };
        var animations = new[] { "Idle", "Dance02", "Dance03", "Dance04" };
        binder.preconfigAnimation = animations.Select(name => new CharacterModelBinder.AnimationConfig { animationName = name }).ToList();
        binder.defaultAnimation = binder.preconfigAnimation[0];
        binder.randomDefault = new CharacterModelBinder.AnimationConfig[0];

        AddVerb("click", args => { gacha.OnClick(); RunFrames(1); return null; });
        AddShow(text =>
        {
            var model = binder.GetComponentsInChildren<Animator>(true).FirstOrDefault();
            if (model == null)
                return;
            var playing = animations.Concat(new[] { "ATK" }).Where(name => Enumerable.Range(0, 2).Any(layer => model.GetCurrentAnimatorStateInfo(layer).IsName(name)));
            var spine = gacha.skeleton.AnimationState.GetCurrent(0);
            text.AppendFormat("main menu model: {0} playing {1}; gacha {2}\n", model.gameObject.name.Replace("(Clone)", ""), string.Join(", ", playing), spine == null ? "idle" : spine.Animation);
        });
    }

    /// <summary>
    /// The level menu: a scroll view with one entry per chapter, each with its title bar, and the
    /// markers the title effect measures against (view and entries 400 high, titles 100).
    /// </summary>
    private void BuildLevelMenuView(Transform levelMenu, int chapters)
    {
        var scroll = View("ChapterScroll", levelMenu, typeof(RectTransform), typeof(ScrollRect), typeof(LevelScrollEffect));
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(600f, 400f);
        var content = (RectTransform)View("Content", scroll.transform, typeof(RectTransform)).transform;
        content.sizeDelta = new Vector2(600f, 400f * chapters);
        for (int i = 0; i < chapters; i++)
        {
            var item = View("Chapter" + i, content, typeof(RectTransform), typeof(ScrollEffectItem)).GetComponent<ScrollEffectItem>();
            item.transform.localPosition = new Vector3(0f, -400f * i, 0f);
            item.titleBg = View("Title", item.transform, typeof(RectTransform), typeof(Text)).transform;
            item.titleBg.localPosition = new Vector3(0f, 150f, 0f);
            Bind("LevelViewModel.ChapterItemList[" + i + "].Title", item.titleBg.gameObject);
        }
        var effect = scroll.GetComponent<LevelScrollEffect>();
        effect.scrollrect = scroll.GetComponent<ScrollRect>();
        effect.scrollrect.content = content;
        effect.content = content;
        effect.topMost = Marker("TopMost", scroll.transform, 250f);
        effect.center = Marker("Center", scroll.transform, 150f);
        effect.downMost = Marker("DownMost", scroll.transform, 50f);

        AddVerb("scroll", args =>
        {
            // As a finger drags it: a little each frame.
            var target = float.Parse(args[0], CultureInfo.InvariantCulture);
            while (effect.scrollrect.verticalNormalizedPosition != target)
            {
                var position = effect.scrollrect.verticalNormalizedPosition;
                effect.scrollrect.verticalNormalizedPosition = position + Mathf.Clamp(target - position, -0.01f, 0.01f);
                RunFrames(1);
            }
            return null;
        });
        AddShow(text => text.AppendFormat(CultureInfo.InvariantCulture, "level menu: scroll {0:0.00}, titles {1}\n", effect.scrollrect.verticalNormalizedPosition,
            string.Join(", ", scroll.GetComponentsInChildren<Text>().Select(t => string.Format(CultureInfo.InvariantCulture, "{0} at {1:0}{2}",
                t.text, t.transform.position.y, t.transform.parent == scroll.transform ? " pinned" : "")))));
    }

    private static Transform Marker(string name, Transform parent, float y)
    {
        var marker = View(name, parent).transform;
        marker.localPosition = new Vector3(0f, y, 0f);
        return marker;
    }

    /// <summary>A text bound to a path while its view lives, as a scene's text binder would be.</summary>
    private class TextBinder : MonoBehaviour
    {
        public string path;
        private IBinding binding;
        private IDataContext dataContext;

        private void Start()
        {
            binding = new Binding(path, GetComponent<Text>(), "text");
            BindingUtility.AddBinding(binding, transform, out dataContext);
        }

        private void OnDestroy()
        {
            BindingUtility.RemoveBinding(binding, dataContext);
        }
    }

    private static void Bind(string path, GameObject view)
    {
        view.AddComponent<TextBinder>().path = path;
    }

    /// <summary>
    /// The character menu: one price button per character, the price text with its currency icon
    /// drawn by EmojiEffect, the button and the text sized by content fitters. The button is a
    /// prefab whose fitter group was sorted with its editor menu command (SortGroupItems), as the
    /// project holds it.
    /// </summary>
    private void BuildCharacterMenuView(Transform characterMenu, int characters)
    {
        var table = ScriptableObject.CreateInstance<SpriteTable>();
        table.spriteList.AddRange(new[] { "Icon_jinbi", "Icon_guanggao", "Icon_hun" }.Select(icon => new Sprite(icon)));
        Engine.CreatingAssets = true;
        var prefab = new GameObject("PriceButton", typeof(ContentFitterGroup));
        var price = new GameObject("Price", typeof(Text), typeof(EmojiEffect), typeof(ContentFitterGroup), typeof(TextBinder));
        price.transform.SetParent(prefab.transform, false);
        price.GetComponent<Text>().fontSize = 40;
        price.GetComponent<EmojiEffect>().spriteTable = table;
        foreach (var fitter in prefab.GetComponentsInChildren<ContentFitterGroup>())
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        prefab.GetComponent<ContentFitterGroup>().SortGroupItems();
        Engine.CreatingAssets = false;

        var buttons = new ContentFitterGroup[characters];
        for (int i = 0; i < characters; i++)
        {
            buttons[i] = Object.Instantiate(prefab.GetComponent<ContentFitterGroup>(), characterMenu);
            buttons[i].gameObject.name = "PriceButton" + i;
            buttons[i].GetComponentInChildren<TextBinder>(true).path = "CharacterViewModel.CharacterList[" + i + "].PriceDesc";
        }
        AddShow(text => text.AppendFormat(CultureInfo.InvariantCulture, "character prices: {0}\n", string.Join(", ", buttons.Select(button =>
            string.Format(CultureInfo.InvariantCulture, "{0}{1} (button {2} wide)", button.transform.Find("Price").GetComponent<Text>().text.Split(' ')[0],
                string.Concat(button.GetComponentsInChildren<Image>().Select(image => " +" + image.sprite.name + " at " + image.rectTransform.anchoredPosition.x)),
                button.targetTransform.sizeDelta.x)))));
    }

    /// <summary>
    /// The audio manager with one child source per sound name, each with a silent one-second clip;
    /// BGM loops as the background music.
    /// </summary>
    private void BuildAudio()
    {
        Engine.CreatingAssets = true;
        var voice = new GameObject("AudioVoice", typeof(AudioSource));
        Engine.CreatingAssets = false;

        var audio = Create("GameAudioManager", null);
        foreach (var field in typeof(AudioName).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            var audioName = (string)field.GetValue(null);
            var source = Create(audioName, audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            source.clip = new AudioClip(audioName, 1f);
            source.gameObject.SetActive(true);
        }
        var manager = audio.AddComponent<GameAudioManager>();
        manager.baseAudioPrefab = voice;
        manager.maxSfxVolume = 1f;
        manager.loopBgm = audio.transform.Find(AudioName.BGM).GetComponent<AudioSource>();
        manager.loopBgm.loop = true;
        audio.SetActive(true);
        AddShow(text => text.AppendFormat("audio: music {0}{1}, effects {2}\n", manager.loopBgm.isPlaying ? "playing" : "stopped",
            manager.loopBgm.mute ? " muted" : "", audio.GetComponentsInChildren<AudioSource>().All(a => a.mute || a == manager.loopBgm) ? "muted" : "on"));
    }

    private static void ShowScreens(StringBuilder text)
    {
        var manager = ScreenManagerEx.Instance;
        text.Append("screens: ").Append(string.Join(" > ", manager.States.Select(s => s.name)));
        if (manager.Panels.Any())
            text.Append(" + ").Append(string.Join(", ", manager.Panels.Select(p => p.name)));
        text.Append('\n');
        foreach (var pair in BindingManager.Instance.Sources.OrderBy(p => p.Key))
        {
            var unityObject = pair.Value as Object;
            if ((object)unityObject == null || unityObject)
                ShowValues(text, "", pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// One line of the object's own public values (numbers, text, states; commands by name), then
    /// one line per item of each list it holds.
    /// </summary>
    private static void ShowValues(StringBuilder text, string indent, string label, object source)
    {
        var properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.DeclaringType.Namespace != "UnityEngine" && p.DeclaringType.Namespace != "Gravity.DataBinding" && p.GetIndexParameters().Length == 0)
            .ToList();
        var values = properties.Where(p => p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || p.PropertyType == typeof(string))
            .Select(p => p.Name + "=" + Format(p, source));
        text.Append(indent).Append(label).Append(": ").Append(string.Join(", ", values));
        var commands = properties.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name).ToList();
        if (commands.Count > 0)
            text.Append("; commands ").Append(string.Join(", ", commands));
        text.Append('\n');
        foreach (var list in properties.Where(p => typeof(IList).IsAssignableFrom(p.PropertyType) && p.PropertyType != typeof(string)))
        {
            var items = (IList)list.GetValue(source, null);
            for (int i = 0; items != null && i < items.Count; i++)
                ShowValues(text, indent + "  ", string.Format("{0}[{1}]", list.Name, i), items[i]);
        }
    }

    private static string Format(PropertyInfo property, object source)
    {
        try
        {
            return System.Convert.ToString(property.GetValue(source, null), CultureInfo.InvariantCulture);
        }
        catch (TargetInvocationException e)
        {
            return "(" + e.InnerException.GetType().Name + ")";
        }
    }
}
