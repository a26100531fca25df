// The start's screens: the screen manager with one child per screen and panel, the view models
// each on its own object, the `press SOURCE.COMMAND` verb (what a bound button does) and the show
// lines for the screen stack and the binding sources' bound values.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Gravity.DataBinding;
using UnityEngine;

public partial class GameHost
{
    public static readonly string[] ScreenNames =
    {
        "MainMenu", "LevelMenu", "CharacterMenu", "SettingMenu", "DailyRewardMenu", "GameMenu",
        "PauseMenu", "GameOverMenu", "GameSuccessMenu", "ReviveMessageBox",
    };

    partial void BuildScreens()
    {
        var screens = Create("Screens", null, typeof(ScreenManagerEx));
        foreach (var screenName in ScreenNames)
            Create(screenName, screens.transform);
        screens.SetActive(true);
        BuildAudio();

        AddVerb("press", args =>
        {
            var command = BindingManager.Instance.GetValue(args[0]) as ICommand;
            if (command == null)
                return "no command " + args[0];
            command.Execute();
            RunFrames(1);
            return null;
        });
        AddShow(ShowScreens);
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
    /// One line of the object's own public properties (commands by name), then one line per item
    /// of each list it holds.
    /// </summary>
    private static void ShowValues(StringBuilder text, string indent, string label, object source)
    {
        var properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.DeclaringType.Namespace != "UnityEngine" && p.DeclaringType.Namespace != "Gravity.DataBinding" && p.GetIndexParameters().Length == 0)
            .ToList();
        var values = properties.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType) && !typeof(IList).IsAssignableFrom(p.PropertyType))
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
