/*
 * Plays, stops, loops and fades sounds by name. Awake indexes each direct child's AudioSource
 * under that child's name. One source, loopBgm, acts as background music, and FadeBgm swaps it for
 * another named source by cross-fading; the incoming source is tracked in pendingBgm so only one
 * swap runs at a time. Two switches stored in PlayerPrefs mute music and effects separately and
 * are exposed as bindable properties and relay commands registered with BindingManager. Fades run
 * as coroutines timed by unscaled real time, and extra copies of a sound can be spawned from a
 * prefab so overlapping instances can be stopped per owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Gravity.DataBinding;

public class GameAudioManager : BindableMonoBehaviour {

    /// <summary>
    /// One playable copy of a named sound; owner records which caller started it, so
    /// StopMultipleAudio stops only that caller's copies.
    /// </summary>
    [System.Serializable]
    public class MultipleAudioUnit {
        public string audioName;
        public AudioSource audio;
        internal object owner;
    }

    /// <summary>
    /// Folders scanned by OutputAudioEnum; being relative, they resolve against the process's
    /// working directory.
    /// </summary>
    private const string commonPath = "Assets/Audio/Common";
    private const string inGamePath = "Assets/Audio/InGameAudio";
    private const string mainMenuPath = "Assets/Audio/MainMenuAudio";

    /// <summary>
    /// Used both as PlayerPrefs keys and as the property names in change notices.
    /// </summary>
    public const string SoundSwitchString = "SoundSwitch";
    public const string EffectSwitchString = "EffectSwitch";

    public static float bgmFadeInTime = 2;
    /// <summary>
    /// Static, so values written by StoreBgmState outlive this component.
    /// </summary>
    public static float bgmPlayTime;
    public static string previousBgm;

    public GameObject baseAudioPrefab;
    /// <summary>
    /// Upper bound on copies per sound name in PlayMultipleAudio, counting the child found in
    /// Awake.
    /// </summary>
    public int maxAudioCount = 10;

    /// <summary>
    /// The volume that fade-ins ramp up to; XFade moves the incoming source toward it and XOut
    /// restores it after stopping.
    /// </summary>
    public float maxSfxVolume;
    public AudioSource loopBgm;
    public bool enableMultipleAudio;

    public AudioUsage currentUsage;

    /// <summary>
    /// True while effects are off; set by SetEffectSwitch and checked by several play methods so
    /// they return early.
    /// </summary>
    private bool isSoundMute;

    /// <summary>
    /// Index 0 of each list is the child found in Awake, and PlayMultipleAudio appends extra copies
    /// after it. If two children share a name, only the first is indexed.
    /// </summary>
    private Dictionary<string, List<MultipleAudioUnit>> mutipleAudioDictionary;

    /// <summary>
    /// Non-null while a FadeBgm transition runs; FadeBgm ignores new requests until the fade's end
    /// callback clears it.
    /// </summary>
    private AudioSource pendingBgm;
    private bool soundSwitch, effectSwitch;

    private static GameAudioManager instance;
    /// <summary>
    /// Each set raises the change notice, applies the mute to the music sources and writes the
    /// value to PlayerPrefs at once.
    /// </summary>
    public bool SoundSwitch {
        get { return soundSwitch; }
        set { 
            SetProperty<bool> (ref soundSwitch, value, SoundSwitchString);
            SetSoundSwitch (value);
            PlayerPrefsSetBool (SoundSwitchString, value);
        }
    }

    public bool EffectSwitch {
        get { return effectSwitch; }
        set { 
            SetProperty<bool> (ref effectSwitch, value, EffectSwitchString);
            SetEffectSwitch (value);
            PlayerPrefsSetBool (EffectSwitchString, value);
        }
    }

    public ICommand SoundSwitchCommand { get; private set; }

    public ICommand EffectSwitchCommand { get; private set; }

    /// <summary>
    /// Searches the scene when the cached reference is missing, which happens after OnDisable.
    /// Returns null if no active manager exists.
    /// </summary>
    public static GameAudioManager Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType (typeof(GameAudioManager)) as GameAudioManager;
            }
            return instance;
        }
    }

    /// <summary>
    /// Clears playOnAwake on each child's AudioSource so sounds start only when asked.
    /// </summary>
    void Awake ()
    {
        mutipleAudioDictionary = new Dictionary<string, List<MultipleAudioUnit>> ();
        foreach (Transform child in transform) {
            MultipleAudioUnit unit = new MultipleAudioUnit () {
                audioName = child.name,
                audio = child.GetComponent<AudioSource> ()
            };
            unit.audio.playOnAwake = false;
            if (!mutipleAudioDictionary.ContainsKey (unit.audioName)) {
                mutipleAudioDictionary.Add (unit.audioName, new List<MultipleAudioUnit> () { unit });
            }
        }
        // Unpauses the global listener; this setting is static and shared by every AudioListener.
        AudioListener.pause = false;
        instance = this;
    }

    /// <summary>
    /// Awake runs before OnEnable, so the dictionary that SetEffectSwitch walks already exists when
    /// InitSetting reapplies both stored switches.
    /// </summary>
    void OnEnable ()
    {
        if (loopBgm != null && !loopBgm.isPlaying) {
            loopBgm.Play ();
        }
        InitSetting ();
    }

    /// <summary>
    /// Registers this component as a binding source under the name GameAudioManager; OnDestroy
    /// removes it.
    /// </summary>
    void Start ()
    {
        SoundSwitchCommand = new RelayCommand (SwitchSoundAction);
        EffectSwitchCommand = new RelayCommand (SwitchEffectAction);
        BindingManager.Instance.AddSource (this, "GameAudioManager");
    }


    /// <summary>
    /// Clearing the cache makes Instance search the scene again on its next access.
    /// </summary>
    void OnDisable ()
    {
        instance = null;
    }

    void OnDestroy ()
    {
        BindingManager.Instance.RemoveSource (this);
    }

    void SwitchSoundAction ()
    {
        SoundSwitch = !SoundSwitch;
    }

    void SwitchEffectAction ()
    {
        EffectSwitch = !EffectSwitch;
    }

    /// <summary>
    /// Copies the stored sound switch into loopBgm's mute, and unpauses the music only when that
    /// leaves it audible.
    /// </summary>
    void ResumeAudioPlay ()
    {
        if (loopBgm != null && !UpdateSoundSetting ()) {
            loopBgm.UnPause ();
        }
    }

    private void InitSetting ()
    {
        SoundSwitch = PlayerPrefsGetBool (SoundSwitchString);
        EffectSwitch = PlayerPrefsGetBool (EffectSwitchString);
    }

    /// <summary>
    /// Returns true when the music is muted, and false when there is no loopBgm.
    /// </summary>
    private bool UpdateSoundSetting ()
    {
        if (loopBgm != null) {
            loopBgm.mute = !PlayerPrefsGetBool (SoundSwitchString);
        }
        return loopBgm ? loopBgm.mute : false;
    }

    private void PlayerPrefsSetBool (string name, bool value)
    {
        PlayerPrefs.SetInt (name, value ? 1 : 0);
        PlayerPrefs.Save ();
    }

    /// <summary>
    /// A key never saved counts as on, so both switches start enabled. Any nonzero stored int reads
    /// as true.
    /// </summary>
    private bool PlayerPrefsGetBool (string name)
    {
        if (!PlayerPrefs.HasKey (name)) {
            return true;
        }
        return !(PlayerPrefs.GetInt (name) == 0);
    }

    /// <summary>
    /// Cross-fades over duration seconds of real time: a1 falls linearly from its start volume
    /// toward zero while a2 rises from its start volume toward maxSfxVolume. For example, with a1
    /// at 0.8, a2 at 0 and maxSfxVolume 1, the halfway point gives a1 0.4 and a2 0.5. At the end a1
    /// is silenced, stopped and rewound, then the callback runs; a2 keeps its last computed volume.
    /// </summary>
    private IEnumerator XFade (float duration, AudioSource a1, AudioSource a2, Action runOnEndFunction)
    {
        float originalVolume = a1.volume;
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + duration;
        if (!a2.isPlaying) {
            a2.Play ();
        }
        float a1StartVolume = a1.volume;
        float a2StartVolume = a2.volume;
        float deltaPercent = 0;
        float a1DeltaVolume = 0;
        float a2DeltaVolume = 0;
        float startMaxMusicVolume = maxSfxVolume;
        float volumePercent = 1;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            // If endTime lies more than one duration ahead, the clock is treated as having gone
            // back and timing restarts from now; each fade loop below repeats this guard.
            if (endTime - Time.realtimeSinceStartup > duration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + duration;
            } 
            deltaPercent = (Time.realtimeSinceStartup - startTime) / duration;
            a1DeltaVolume = deltaPercent * a1StartVolume;
            a2DeltaVolume = deltaPercent * (startMaxMusicVolume - a2StartVolume);
            a1.volume = Mathf.Clamp (0, (a1StartVolume - a1DeltaVolume) * volumePercent, originalVolume);
            a2.volume = Mathf.Clamp (0, (a2DeltaVolume + a2StartVolume) * volumePercent, originalVolume);
            yield return null;
        }
        a1.volume = 0;
        a1.Stop ();
        a1.timeSamples = 0;
        if (runOnEndFunction != null) {
            runOnEndFunction ();
        }
    }

    /// <summary>
    /// Fades a1 linearly from its current volume to zero, then stops and rewinds it. It leaves the
    /// volume at maxSfxVolume for a1's next Play.
    /// </summary>
    private IEnumerator XOut (float duration, AudioSource a1, Action runOnEndFunction)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + duration;
        float maxVolume = a1.volume;
        float deltaVolume = 0;
        float volumePercent = 1;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            if (endTime - Time.realtimeSinceStartup > duration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + duration;
            }

            deltaVolume = (Time.realtimeSinceStartup - startTime) / duration * maxVolume;
            a1.volume = Mathf.Clamp01 ((maxVolume - deltaVolume) * volumePercent);
            yield return null;
        }
        a1.volume = maxSfxVolume;
        a1.Stop ();
        a1.timeSamples = 0;
        if (runOnEndFunction != null) {
            runOnEndFunction ();
        }
    }

    /// <summary>
    /// Starts a1 from silence if it is idle and raises it linearly to maxSfxVolume. With
    /// maxSfxVolume 0.6 and a duration of 2, it reaches 0.3 after one second; the final assignment
    /// then sets the exact target.
    /// </summary>
    private IEnumerator XIn (float duration, AudioSource a1, Action runOnEndFunction)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + duration;

        float a1StartVolume = 0;
        float startMaxMusicVolume = maxSfxVolume;

        float volumePercent = 1;
        a1.volume = a1StartVolume;
        if (!a1.isPlaying) {
            a1.Play ();
        }

        float deltaVolume = 0;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            if (endTime - Time.realtimeSinceStartup > duration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + duration;
            } 
            deltaVolume = (Time.realtimeSinceStartup - startTime) / duration * (startMaxMusicVolume - a1StartVolume);
            a1.volume = Mathf.Clamp01 ((deltaVolume + a1StartVolume) * volumePercent);
            yield return null;
        }

        a1.volume = startMaxMusicVolume;
        if (runOnEndFunction != null) {
            runOnEndFunction ();
        }
    }

    /// <summary>
    /// Fades in to maxSfxVolume over inDuration, holds for waitTime, then fades out over
    /// outDuration and stops and rewinds. The hold uses WaitForSeconds, which follows scaled game
    /// time, while the ramps use real time.
    /// </summary>
    private  IEnumerator XInOut (float inDuration, float outDuration, float waitTime, AudioSource a1)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + inDuration;

        float a1StartVolume = 0;
        float startMaxMusicVolume = maxSfxVolume;

        float volumePercent = 1;
        a1.volume = a1StartVolume;
        if (!a1.isPlaying) {
            a1.Play ();
        }

        float deltaVolume = 0;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            if (endTime - Time.realtimeSinceStartup > inDuration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + inDuration;
            } 
            deltaVolume = (Time.realtimeSinceStartup - startTime) / inDuration * (startMaxMusicVolume - a1StartVolume);
            a1.volume = Mathf.Clamp01 ((deltaVolume + a1StartVolume) * volumePercent);
            yield return null;
        }

        a1.volume = startMaxMusicVolume;

        yield return new WaitForSeconds (waitTime);

        startTime = Time.realtimeSinceStartup;
        endTime = startTime + outDuration;
        float maxVolume = a1.volume;
        deltaVolume = 0;
        volumePercent = 1;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            if (endTime - Time.realtimeSinceStartup > outDuration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + outDuration;
            } 

            deltaVolume = (Time.realtimeSinceStartup - startTime) / outDuration * maxVolume;
            a1.volume = Mathf.Clamp01 ((maxVolume - deltaVolume) * volumePercent);
            yield return null;
        }
        a1.volume = 0;
        a1.Stop ();
        a1.timeSamples = 0;
    }

    /// <summary>
    /// Dips a1 to minVolume over outDuration, holds for waitTime, then rises from minVolume to
    /// maxSfxVolume over inDuration. From a volume of 1.0 with minVolume 0.2, the dip is at 0.5
    /// halfway; with maxSfxVolume 1, the rise is at 0.6 halfway.
    /// </summary>
    private IEnumerator XFadeOutIn (float inDuration, float outDuration, float waitTime, float minVolume, AudioSource a1)
    {
        float startTime = Time.realtimeSinceStartup;
        float endTime = startTime + outDuration;
        float maxVolume = a1.volume;
        float deltaVolume = 0;
        float volumePercent = 1;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            if (endTime - Time.realtimeSinceStartup > outDuration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + outDuration;
            } 

            deltaVolume = (Time.realtimeSinceStartup - startTime) / outDuration * maxVolume;
            // The lower bound keeps the dip from going below minVolume.
            a1.volume = Mathf.Clamp ((maxVolume - deltaVolume) * volumePercent, minVolume, 1);
            yield return null;
        }

        a1.volume = minVolume;

        yield return new WaitForSeconds (waitTime);

        startTime = Time.realtimeSinceStartup;
        endTime = startTime + inDuration;

        float a1StartVolume = minVolume;
        float startMaxMusicVolume = maxSfxVolume;

        volumePercent = 1;
        a1.volume = a1StartVolume;
        if (!a1.isPlaying) {
            a1.Play ();
        }

        deltaVolume = 0;
        while (Time.realtimeSinceStartup < endTime) {
            volumePercent = 1;
            if (endTime - Time.realtimeSinceStartup > inDuration) {
                startTime = Time.realtimeSinceStartup;
                endTime = startTime + inDuration;
            } 
            deltaVolume = (Time.realtimeSinceStartup - startTime) / inDuration * (startMaxMusicVolume - a1StartVolume);
            // Unity overloads == for its objects, so this check is also false for a source
            // destroyed while the ramp runs.
            if (a1 != null) {				
                a1.volume = Mathf.Clamp01 ((deltaVolume + a1StartVolume) * volumePercent);
            }
            yield return null;
        }

        if (a1 != null) {			
            a1.volume = startMaxMusicVolume;
        }
    }

    /// <summary>
    /// Lists the mp3 and wav files in the three folders, sorts each folder's paths, and writes
    /// source for a class with one string constant per file, tagged with its folder's AudioUsage.
    /// The constant name is the file name without extension, first letter upper-cased: jump.wav
    /// becomes Jump = "jump". Same-named files in different folders give duplicate constant names.
    /// </summary>
    private static void OutputAudioEnum (System.Text.StringBuilder sb)
    {
        Dictionary<AudioUsage, List<string>> dictionary = new Dictionary<AudioUsage, List<string>> ();
        string[] fileExtensions = new string[] { "*.mp3", "*.wav" };
        List<string> commonFiles = new List<string> ();
        foreach (string fileExtension in fileExtensions) {
            commonFiles.AddRange (System.IO.Directory.GetFiles (commonPath, fileExtension));
        }
        commonFiles.Sort ();
        dictionary.Add (AudioUsage.Common, commonFiles);

        List<string> inGameFiles = new List<string> ();
        foreach (string fileExtension in fileExtensions) {
            inGameFiles.AddRange (System.IO.Directory.GetFiles (inGamePath, fileExtension));
        }
        inGameFiles.Sort ();
        dictionary.Add (AudioUsage.InGameAudio, inGameFiles);

        List<string> mainMenuFiles = new List<string> ();
        foreach (string fileExtension in fileExtensions) {
            mainMenuFiles.AddRange (System.IO.Directory.GetFiles (mainMenuPath, fileExtension));
        }
        mainMenuFiles.Sort ();
        dictionary.Add (AudioUsage.MainMenuAudio, mainMenuFiles);

        sb.AppendLine ("//Auto-generated code ");
        sb.AppendLine ();
        sb.AppendLine ("public class AudioName");
        sb.AppendLine ("{");
        foreach (KeyValuePair<AudioUsage, List<string>> pair in dictionary) {
            List<string> fileNames = pair.Value;
            for (int i = 0, count = fileNames.Count; i < count; ++i) {
                string fileName = System.IO.Path.GetFileNameWithoutExtension (fileNames [i]);
                string constantName = fileName.Substring (0, 1).ToUpper () + fileName.Substring (1);
                sb.AppendLine (string.Format ("\t[AudioName(AudioUsage.{0})]", pair.Key.ToString ()));
                sb.AppendLine (string.Format ("\tpublic const string {0} = \"{1}\";", constantName, fileName));
            }
        }
        sb.AppendLine ("}");
    }

    public static string OutputAudioEnum ()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder ();
        OutputAudioEnum (sb);
        return sb.ToString ();
    }

    /// <summary>
    /// Records the music clip's name and playback position; loopBgm and its clip must be set.
    /// </summary>
    public void StoreBgmState ()
    {
        previousBgm = loopBgm.clip.name;
        bgmPlayTime = loopBgm.time;
    }


    /// <summary>
    /// Switches the music to the child named dest. Does nothing when dest is null, a swap is
    /// running, the name is unknown, or dest matches the current music's object name. With no music
    /// yet, dest becomes loopBgm at once and fades in. Otherwise the current music cross-fades out,
    /// and dest becomes loopBgm when the fade ends.
    /// </summary>
    public void FadeBgm (float duration, string dest)
    {
        if (dest == null || pendingBgm) {
            return;
        }

        if (!loopBgm) {
            List<MultipleAudioUnit> destAudioUnit = null;
            mutipleAudioDictionary.TryGetValue (dest, out destAudioUnit);
            if (destAudioUnit == null) {
                return;
            }
            loopBgm = destAudioUnit [0].audio;
            loopBgm.Play ();
            // Music mute follows the sound switch, not the effect switch.
            loopBgm.mute = !soundSwitch;
            pendingBgm = loopBgm;
            StartCoroutine (XIn (duration, loopBgm,
                () => {
                    pendingBgm = null;
                }));
        } else if (loopBgm.name != dest) {
            List<MultipleAudioUnit> destAudioUnit = null;
            mutipleAudioDictionary.TryGetValue (dest, out destAudioUnit);
            if (destAudioUnit == null) {
                return;
            }

            // Set before the fade starts, so further FadeBgm calls are ignored and both switch
            // methods treat the incoming source as music during the fade.
            pendingBgm = destAudioUnit [0].audio;
            pendingBgm.mute = !soundSwitch;
            StartCoroutine (XFade (duration, loopBgm, destAudioUnit [0].audio, () => {
                loopBgm = destAudioUnit [0].audio;
                pendingBgm = null;
            }));
        }
    }

    /// <summary>
    /// loopBgm keeps pointing at the stopped source, and pendingBgm stays unset, so FadeBgm is not
    /// blocked during this fade.
    /// </summary>
    public void FadeOutBgm ()
    {
        StartCoroutine (XOut (bgmFadeInTime, loopBgm, null));
    }

    /// <summary>
    /// Cross-fades the first copies of two named sounds. Skipped while effects are off or when
    /// either name is unknown, and loopBgm is left unchanged.
    /// </summary>
    public void FadeAudio (float duration, string source, string dest)
    {
        if (isSoundMute) {
            return;
        }
        List<MultipleAudioUnit> sourceAudioUnit = null;
        List<MultipleAudioUnit> destAudioUnit = null;
        mutipleAudioDictionary.TryGetValue (source, out sourceAudioUnit);
        mutipleAudioDictionary.TryGetValue (dest, out destAudioUnit);
        if (sourceAudioUnit == null || destAudioUnit == null) {
            return;
        }
        StartCoroutine (XFade (duration, sourceAudioUnit [0].audio, destAudioUnit [0].audio, null));
    }


    /// <summary>
    /// Unknown names are ignored, and the effect switch is not checked here.
    /// </summary>
    public void FadeOutInAudio (float inDuration, float outDuration, float waitTime, float minVolume, string audioName)
    {
        List<MultipleAudioUnit> audioUnits = null;
        mutipleAudioDictionary.TryGetValue (audioName, out audioUnits);
        if (audioUnits == null) {
            return;
        }
        StartCoroutine (XFadeOutIn (inDuration, outDuration, waitTime, minVolume, audioUnits [0].audio));
    }

    /// <summary>
    /// Mutes or unmutes every copy of every sound except those named like the current or incoming
    /// music, which the sound switch governs.
    /// </summary>
    void SetEffectSwitch (bool effectSwitch)
    {
        foreach (var pair in mutipleAudioDictionary) {
            foreach (MultipleAudioUnit unit in pair.Value) {
                if (loopBgm != null && unit.audioName == loopBgm.name) {
                    continue;
                }
                if (pendingBgm != null && unit.audioName == pendingBgm.name) {
                    continue;
                }
                unit.audio.mute = !effectSwitch;
            }
        }
        isSoundMute = !effectSwitch;
    }

    /// <summary>
    /// Touches only loopBgm and pendingBgm; all other sources are left to SetEffectSwitch.
    /// </summary>
    void SetSoundSwitch (bool soundSwitch)
    {
        if (loopBgm != null) {
            loopBgm.mute = !soundSwitch;
        }
        if (pendingBgm != null) {
            pendingBgm.mute = !soundSwitch;
        }
    }

    /// <summary>
    /// Mutes everything without changing the SoundSwitch and EffectSwitch properties or their
    /// stored values.
    /// </summary>
    public void MuteAllAudio ()
    {
        SetSoundSwitch (false);
        SetEffectSwitch (false);
    }

    public void ResumeAllAudio ()
    {
        
    }

    /// <summary>
    /// Starts the first copy unless effects are off or it is already playing; unknown names are
    /// ignored.
    /// </summary>
    public void PlayAudioIgnorePause (string audioName)
    {
        if (isSoundMute) {
            return;
        }
        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            if (unit.audio.isPlaying) {
                return;
            }
            unit.audio.Play ();
        }
    }

    /// <summary>
    /// Routes to the play or stop overload according to the play flag.
    /// </summary>
    public void PlayMultipleAudio (string audioName, object owner, bool play)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (play) {
            PlayMultipleAudio (audioName, owner);
        } else {
            StopMultipleAudio (audioName, owner);
        }
    }

    /// <summary>
    /// AudioSource.Play restarts a source that is already playing. Because the method returns early
    /// while effects are off, the mute assignment here always unmutes.
    /// </summary>
    public void PlaySingleAudio (string audioName)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (isSoundMute) {
            return;
        }

        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            unit.audio.mute = isSoundMute;
            unit.audio.Play ();
        }
    }


    /// <summary>
    /// Leaves a copy that is already playing alone, so repeated calls do not restart the loop.
    /// </summary>
    public void PlaySingleLoopAudio (string audioName)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (isSoundMute) {
            return;
        }

        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            if (unit.audio.isPlaying) {
                return;
            }
            unit.audio.mute = isSoundMute;
            unit.audio.loop = true;
            unit.audio.Play ();
        }
    }

    /// <summary>
    /// Clearing loop before stopping means a later PlaySingleAudio on this name plays it once.
    /// </summary>
    public void StopSingleLoopAudio (string audioName)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        // Stops the loop even while effects are off, so it does not come back when they are on.
        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            if (!unit.audio.isPlaying) {
                return;
            }
            unit.audio.mute = isSoundMute;
            unit.audio.loop = false;
            unit.audio.Stop ();
        }
    }

    /// <summary>
    /// Plays regardless of the effect switch, so only the copy's mute flag keeps it silent while
    /// effects are off.
    /// </summary>
    public void InterruptPlaySingleAudio (string audioName)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            if (unit.audio.isPlaying) {
                unit.audio.Stop ();
            }
            unit.audio.Play ();
        }
    }

    /// <summary>
    /// The random pitch, between 0.5 and 1, stays on the source until PlayMultipleAudio resets it
    /// or this method runs again.
    /// </summary>
    public void PlayRandomPitchAudio (string audioName)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            if (unit.audio.isPlaying) {
                return;
            }
            unit.audio.pitch = UnityEngine.Random.Range (0.5f, 1f);
            unit.audio.Play ();
        }
    }

    /// <summary>
    /// Stops only the first copy; copies spawned by PlayMultipleAudio keep playing.
    /// </summary>
    public void StopSingleAudio (string audioName)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            MultipleAudioUnit unit = mutipleAudioDictionary [audioName] [0];
            unit.audio.Stop ();
        }
    }

    /// <summary>
    /// Reuses an idle copy, keeping the last idle one in list order, or spawns a new copy when all
    /// are busy, then tags it with owner. If maxAudioCount is 10 and 10 copies are all playing, the
    /// call returns without sound.
    /// </summary>
    public void PlayMultipleAudio (string audioName, object owner)
    {
        if (string.IsNullOrEmpty (audioName)) {
            return;
        }
        if (isSoundMute) {
            return;
        }

        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            List<MultipleAudioUnit> units = mutipleAudioDictionary [audioName];
            MultipleAudioUnit unit = null;
			
            foreach (MultipleAudioUnit item in units) {
                if (!item.audio.isPlaying) {
                    unit = item;
                } else {
                    continue;
                }
            }
            if (unit == null) {
                if (units.Count >= maxAudioCount) {
                    return;
                }
                MultipleAudioUnit baseUnit = units [0];
                // New copies sit under the first copy's object, take its clip and its name. Their
                // mute flag comes from the prefab until SetEffectSwitch runs again.
                GameObject go = Instantiate (baseAudioPrefab);
                go.transform.SetParent (baseUnit.audio.transform, false);
                go.name = audioName;
				
                MultipleAudioUnit newUnit = new MultipleAudioUnit () {
                    audioName = audioName,
                    audio = go.GetComponent<AudioSource> (),
                };
                newUnit.audio.clip = baseUnit.audio.clip;
                unit = newUnit;
                mutipleAudioDictionary [audioName].Add (newUnit);
            }
            unit.owner = owner;
            unit.audio.pitch = 1;
            unit.audio.Play ();
        }
    }

    /// <summary>
    /// Owners are compared by reference. A null owner matches every copy never tagged, including
    /// the first copy until this class plays it with an owner.
    /// </summary>
    public void StopMultipleAudio (string audioName, object owner)
    {
        if (mutipleAudioDictionary.ContainsKey (audioName)) {
            List<MultipleAudioUnit> units = mutipleAudioDictionary [audioName];
            foreach (MultipleAudioUnit item in units) {
                if (item.owner == owner) {
                    item.audio.Stop ();
                }
            }
        }
    }

}
