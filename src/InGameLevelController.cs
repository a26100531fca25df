/*
 * Runs one level of play. StartGame resets flags, stars and the player, replaces the previous
 * level object with one built from a LevelConfig, and may show a tutorial that freezes time. Each
 * unpaused frame drives the level's OnUpdate and counts elapsed time down through a three-star
 * window and then a two-star window. Power-ups are kept in propsList and undone by ClearProps. The
 * end methods report to the server service when one exists, then EnableGameStatistic pushes the
 * result screen. Properties notify through SetProperty, and Start registers the controller with
 * BindingManager so bound UI and the commands built in Start can reach it.
 */
using System.Collections;
using System.Collections.Generic;
using Gravity.Chicken;
using Gravity.DataBinding;
using Gravity.Platform.Android;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class InGameLevelController : BindableMonoBehaviour
{
    /// <summary>
    /// Power-up kinds; None means no prop is current. Frozen and LaunchUp get no branch in
    /// AddPropEffect or RemovePropEffect. ClearProps has no case for LaunchUp.
    /// </summary>
    public enum PropType
    {
        None,
        Frozen,
        LaunchUp,
        Acceleration,
        UFOLaunch,
        Color
    }

    public Transform playerHolder;

    public Transform insectHolder;

    public Transform insectRoot;
    public GameObject flyInsect;

    public GameObject beeInsect;

    [Tooltip("Level shake")]
    public float shakeFactor = 0.15f;

    public float shakeDuration = 0.1f;

    public LevelConfig currentConfig;

    public float endDuration;

    public PlayerController player;

    private float orthographicSize;

    public ParticleSystem endFx;

    public GameObject missFxPrefab;

    public GameObject thunderEffect;

    public Image bgSprite;

    public Transform levelPivot;

    public float starDelayTime = 1f;
    private float thunderFadetime = 1f;


    /// <summary>
    /// Every prop added, duplicates included. RemovePropEffect takes out one entry per call, and
    /// ClearProps undoes each entry's effect without removing it. Created in Start, so
    /// AddPropEffect and ClearProps need Start to have run.
    /// </summary>
    private List<PropType> propsList;

    private AnimatorTrigger starThreeTrigger = new AnimatorTrigger();

    private AnimatorTrigger starTwoTrigger = new AnimatorTrigger();

    public SkeletonGraphic colorItemEffect;

    public GameObject fog;

    public SkeletonGraphic tutorial;

    public float tutorialDuration;

    public AnimatorTrigger StarThreeTrigger
    {
        get
        {
            return this.starThreeTrigger;
        }
        set
        {
            this.starThreeTrigger = value;
        }
    }

    public AnimatorTrigger StarTwoTrigger
    {
        get
        {
            return this.starTwoTrigger;
        }
        set
        {
            this.starTwoTrigger = value;
        }
    }

    private PropType currentProp;

    public PropType CurrentProp
    {
        get
        {
            return this.currentProp;
        }
        set
        {
            SetProperty<PropType>(ref this.currentProp, value, "CurrentProp");
        }
    }

    /// <summary>
    /// Returns 0 while PlayerMsg is null. Instance_PropertyChanged renames the "Gold" notification
    /// to this name so bindings on it refresh.
    /// </summary>
    public int GoldNumer
    {
        get
        {
            return PlayerCharacter.Instance.PlayerMsg != null ? (int)PlayerCharacter.Instance.Gold : 0;
        }
    }

    public string LevelName
    {
        get
        {
            return string.Format("关卡: {0}", currentLevelID);
        }
    }

    /// <summary>
    /// OnGameFail and OnGameFlyFail offer a revive only when CalculateGoodRatio is below this and
    /// fewer than reviveCountMax revives have been used since the last StartGame.
    /// </summary>
    public float reviveThreshold;
    public int reviveCountMax;
    private int currentReviveCount;

    private StarState currentStar;

    public StarState CurrentStar
    {
        get
        {
            return this.currentStar;
        }
        set
        {
            // Runs only when SetProperty reports a change. A drop to Two fires the three-star
            // trigger and a drop to One fires the two-star trigger. Three, as set by StartGame,
            // fires nothing and leaves ViewStar to be set directly.
            if (SetProperty(ref currentStar, value, "CurrentStar"))
            {
                switch (currentStar)
                {
                    case StarState.One:
                        this.StarTwoTrigger.SetTrigger();
                        // ViewStar follows CurrentStar only after starDelayTime, so the shown
                        // stars lag behind the scored ones.
                        StartCoroutine(this.DelayUpdateVieStar());
                        break;
                    case StarState.Two:
                        this.StarThreeTrigger.SetTrigger();
                        StartCoroutine(this.DelayUpdateVieStar());
                        break;
                }
            }
        }
    }

    private StarState viewStar;

    public StarState ViewStar
    {
        get
        {
            return this.viewStar;
        }
        set
        {
            SetProperty(ref viewStar, value, "ViewStar");
        }
    }

    private bool pauseLevel;

    private bool missionFail;

    private bool missionSuccess;


    private bool enableGameScene;

    public bool EnableGameScene
    {
        get
        {
            return enableGameScene;
        }
        set
        {
            SetProperty(ref enableGameScene, value, "EnableGameScene");
        }
    }

    public bool MissionFail
    {
        get
        {
            return missionFail;
        }
        set
        {
            SetProperty(ref missionFail, value, "MissionFail");
         }
    }

    public bool MissionSuccess
    {
        get
        {
            return missionSuccess;
        }
        set
        {
            SetProperty(ref missionSuccess, value, "MissionSuccess");
        }
    }


    /// <summary>
    /// Assigns the field without a change notification. Update and Attack both check it.
    /// </summary>
    public bool PauseLevel 
    {
        get
        {
            return pauseLevel;
        }
        set
        {
            pauseLevel = value;     
        }
    }

    private float starThreeProgress;

    private float starTwoProgress;

    public float StarThreeProgress
    {
        get
        {
            return this.starThreeProgress;
        }
        set
        {
            SetProperty(ref this.starThreeProgress, value, "StarThreeProgress");
        }
    }

    public float StarTwoProgress
    {
        get
        {
            return this.starTwoProgress;
        }
        set
        {
            SetProperty(ref this.starTwoProgress, value, "StarTwoProgress");
        }
    }

    private float itemProgress = 0f;
    public float ItemProgress
    {
        get
        {
            return itemProgress;
        }
        set
        {
            SetProperty(ref this.itemProgress, value, "ItemProgress");
        }
    }

    private Sprite originalBg;

    public ICommand AttackCommand { get; private set; }

    public ICommand MainMenuCommand { get; private set; }

    public ICommand LevelMenuCommand { get; private set; }

    public ICommand CharacterMenuCommand { get; private set; }

    public ICommand RestartGameCommand { get; private set; }

    public ICommand ContinueGameCommand { get; private set; }

    private int currentLevelID;

    /// <summary>
    /// Set in Awake and cleared in OnDisable. The Instance getter falls back to a scene search when
    /// it is empty.
    /// </summary>
    private static InGameLevelController instance;

    private BaseLevel currentLevel;

    private LevelData levelData;

    private Animator thunderItemAni;

    private float progressTimer;

    private WBServiceProvider wbProvider;

    /// <summary>
    /// Handle to the pending DelayExitTutorial coroutine, so a restart or an early exit can stop
    /// it.
    /// </summary>
    private Coroutine tutorialTask;
    public static InGameLevelController Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(InGameLevelController)) as InGameLevelController;
                if (!instance)
                {
                    Debug.Log("Can not find PlayerController instance");
                }
                
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    void Start()
    {

        // The commands are built before the controller becomes a binding source further down in
        // Start.
        this.AttackCommand = new RelayCommand(() => {
            this.Attack();
        }, null);

        this.MainMenuCommand = new RelayCommand(() =>
        {
            ScreenManagerEx.Instance.MiniGameJumpState("MainMenu");
        }, null);


        this.LevelMenuCommand = new RelayCommand(() =>
        {
            ScreenManagerEx.Instance.MiniGameJumpState("MainMenu","LevelMenu");
        }, null);


        this.CharacterMenuCommand = new RelayCommand(() =>
        {
            ScreenManagerEx.Instance.MiniGameJumpState("MainMenu", "CharacterMenu");
        }, null);


        this.RestartGameCommand = new RelayCommand(() =>
        {
            this.RestartGame();
        }, null);

        this.ContinueGameCommand = new RelayCommand(() =>
        {
            this.ContinueNextLevel();
        }, null);

        // Assigned through the field, so no notification is sent before the source is registered.
        this.enableGameScene = false;
        BindingManager.Instance.AddSource(this, "InGameLevelController");
        // Unsubscribed in OnDestroy.
        PlayerCharacter.Instance.PropertyChanged += this.Instance_PropertyChanged;

        this.propsList = new List<PropType>();
        wbProvider = WBServiceProvider.Instance;
    }


    void Instance_PropertyChanged(object sender, string property)
    {
        // Other property names pass through unchanged.
        this.NotifyPropertyChanged(property == "Gold" ? "GoldNumer" : property);
    }

    void Update()
    {
        // Pausing skips both the level update and the star timer, so tutorial and revive-prompt
        // time does not cost stars.
        if (this.PauseLevel)
            return;

        if (this.currentLevel == null)
            return;

        this.currentLevel.OnUpdate();

        this.UpdateStarProgress();

    }

    void OnDestroy()
    {
        PlayerCharacter.Instance.PropertyChanged -= this.Instance_PropertyChanged;
        BindingManager.Instance.RemoveSource(this);
        
    }

    /// <summary>
    /// Example with ThreeStarTime 30 and TwoStarTime 60: at 15 s StarThreeProgress is 0.5. At 45 s
    /// it is 0, StarTwoProgress is 1 - 15/30 = 0.5 and CurrentStar becomes Two. At 60 s CurrentStar
    /// becomes One and StarTwoProgress becomes 0. If both times are equal, the middle branch is
    /// never entered, so its division never sees zero.
    /// </summary>
    private void UpdateStarProgress()
    {
        if (this.levelData == null)
            return;

        // Once at One the timer stops for good. ReviveCharacter sets One, so a revived run also
        // stops here.
        if (this.currentStar == StarState.One)
            return;

        this.progressTimer += Time.deltaTime;
        if (this.progressTimer < levelData.ThreeStarTime)
        {
            this.StarThreeProgress = 1f - (this.progressTimer / levelData.ThreeStarTime);
        }
        else if (this.progressTimer < levelData.TwoStarTime)
        {
            this.StarThreeProgress = 0f;
            this.StarTwoProgress = 1f - ((this.progressTimer - levelData.ThreeStarTime) / (levelData.TwoStarTime - levelData.ThreeStarTime));
            CurrentStar = StarState.Two;
        }
        else
        {
            CurrentStar = StarState.One;
            this.StarTwoProgress = 0f;
        }
    }

    void LoadLevel()
    {
        // With id -1 the currentConfig already assigned is reused. StartGame keeps it for that id
        // as well.
        if (currentLevelID != -1)
        {
            levelData = GameDataSet.Instance.GetLevelData(currentLevelID);
            currentConfig = Resources.Load<LevelConfig>(levelData.LevelConfig);
        }


        // The new level is parented under the pivot at zero local position with identity rotation,
        // so levels line up the same way on every start.
        this.levelPivot.localPosition = Vector3.zero;
        GameObject levelObject = Object.Instantiate(currentConfig.levelRoot);
        levelObject.transform.SetParent(levelPivot);
        levelObject.transform.localRotation =  Quaternion.identity;
        levelObject.transform.localPosition = Vector3.zero;


        insectHolder.localPosition = Vector3.zero;
        insectHolder.localRotation = Quaternion.identity;
        // The level prefab's root must carry a BaseLevel component. It receives the config and the
        // player holder.
        currentLevel = levelObject.GetComponent<BaseLevel>();
        currentLevel.Initialize(currentConfig, playerHolder);
        this.bgSprite.sprite = currentLevel.background;
        // Kept so BackPreviousBackground can restore it after a prop changes the background.
        this.originalBg = currentLevel.background;
    }

    private void Attack()
    {
        // Taps after the level ends or while it is paused do nothing.
        if ( this.missionFail || this.missionSuccess || this.PauseLevel)
            return;

        currentLevel.OnAttack();
    }

    void RestartGame()
    {
        this.StartGame(this.currentLevelID);
        // StartGame clears the screen stack, so GameMenu is pushed after it.
        ScreenManagerEx.Instance.PushState("GameMenu");
    }

    void ContinueNextLevel()
    {
        // Example: PreviousPlayLevel 12 with no data for 13 replays 12. The server is told before
        // the local start.
        int next_level_id = BagManager.Instance.StateMsg.PreviousPlayLevel + 1;
        if (!GameDataSet.Instance.levelDataDictionary.ContainsKey(next_level_id))
        {
            next_level_id = BagManager.Instance.StateMsg.PreviousPlayLevel;
        }
        if (ClientService.Instance.ServerService != null)
        {
            ClientService.Instance.ServerService.StartGame(next_level_id);
        }
        this.StartGame(next_level_id);
        ScreenManagerEx.Instance.PushState("GameMenu");
    }

    IEnumerator EnableGameStatistic()
    {
        // WaitForSeconds uses scaled time, so this wait stretches or stops with Time.timeScale.
        yield return new WaitForSeconds(this.endDuration);

        this.EnableGameScene = false;

        // If neither flag is set, no result menu is pushed. The ad below then uses the success
        // category, because missionFail is false.
        if (this.missionFail)
        {
            ScreenManagerEx.Instance.PushState("GameOverMenu");
        }
        else if (this.missionSuccess)
        {
            ScreenManagerEx.Instance.PushState("GameSuccessMenu");
        }

        ParticleHelper.StopFx(this.endFx);

        OpenLevelAd(missionFail);

        CloseBanner();
    }

    private void OpenLevelAd(bool isFail)
    {
        WBServiceProvider wb_service = WBServiceProvider.Instance;
        AdvertisementItem ad_item = GameDataSet.Instance.GetAdvertisementItemData(isFail ? AdCategory.LevelFail : AdCategory.LevelSuccess);
        wb_service.OpenAds(ad_item.AdSceneID);
    }

    /// <summary>
    /// Hides the tutorial, resets CurrentProp and reverts each recorded effect. UFOLaunch hides the
    /// thunder at once here, without the fade used by RemovePropEffect.
    /// </summary>
    private void ClearProps()
    {

        this.tutorial.gameObject.SetActive(false);
        this.CurrentProp = PropType.None;
        foreach (var item in propsList)
        {
            switch (item)
            {
                case PropType.Frozen:
                    {
                        // Puts the "FreezeTimeScale" channel back to normal speed.
                        TimeController.GetInstance().SetTimeScale("FreezeTimeScale", 1f);
                    }
                    break;

                case PropType.Acceleration:
                    {
                        player.EmitShadow(false);
                    }
                    break;

                case PropType.UFOLaunch:
                    {
                        BackPreviousBackground();
                        this.thunderEffect.SetActive(false);
                    }
                    break;

                case PropType.Color: 
                    {
                        this.colorItemEffect.gameObject.SetActive(false);
                    }
                    break;
            }

        }
    }

    /// <summary>
    /// Only forwards the count to the server service. No local gold is changed here.
    /// </summary>
    public void CollectWorm(int count)
    {
        if (ClientService.Instance.ServerService != null)
        {
            ClientService.Instance.ServerService.CollectGold(count);
        }
    }

    /// <summary>
    /// Resets all flags, stars and the timer first, then resets the player, swaps the level,
    /// notifies the bindings, and handles the tutorial last. The tutorial step decides the final
    /// Time.timeScale.
    /// </summary>
    public void StartGame(int levelID)
    {
        this.MissionFail = false;
        this.MissionSuccess = false;
        this.CurrentStar = StarState.Three;
        this.ViewStar = StarState.Three;
        this.StarThreeProgress = 1f;
        this.StarTwoProgress = 1f;
        // Assigned through the field; PauseLevel sends no notification anyway.
        this.pauseLevel = false;
        this.progressTimer = 0f;

        this.currentLevelID = levelID;
        this.playerHolder.transform.localPosition = UnityEngine.Vector3.zero;
        this.playerHolder.transform.localRotation = UnityEngine.Quaternion.identity;
        this.playerHolder.transform.localScale = UnityEngine.Vector3.one;

        this.player.transform.localRotation = UnityEngine.Quaternion.identity;
        this.player.gameObject.SetActive(true);

        StartCoroutine(this.player.StartGame());

        // Destroy takes effect at the end of the frame, so the old level still exists while the
        // new one is instantiated.
        if (this.currentLevel != null)
            UnityEngine.Object.Destroy(this.currentLevel.gameObject);

        // The config is dropped and unused assets are unloaded before LoadLevel loads the next
        // config. Id -1 keeps the config.
        if (currentConfig != null && levelID != -1)
        {
            this.currentConfig = null;
            UnityEngine.Resources.UnloadUnusedAssets();
        }

        this.LoadLevel();

        this.EnableGameScene = true;

        ScreenManagerEx.Instance.ClearScreenStack();

        // Each start allows reviveCountMax revives again.
        currentReviveCount = 0;

        // Refreshes bindings, including GoldNumer and LevelName, which have no setters of their
        // own.
        this.NotifyAllPropertiesChanged();

        // Closed again by EnableGameStatistic and by ForceExitGame.
        OpenBanner();
        

        
        // A tutorial skin pauses the level and sets timeScale to 0. The exit coroutine waits in
        // real seconds for that reason; one still pending from the last start is stopped first.
        if (tutorialTask != null)
        {
            StopCoroutine(tutorialTask);
            tutorialTask = null;
        }
        // The tutorial shows only when the config names a skin.
        this.tutorial.gameObject.SetActive(!string.IsNullOrEmpty(this.currentConfig.tutorialSkin));
        if (!string.IsNullOrEmpty(this.currentConfig.tutorialSkin))
        {
            this.tutorial.Skeleton.SetSkin(this.currentConfig.tutorialSkin);
            this.tutorial.Skeleton.SetToSetupPose();
            this.tutorial.AnimationState.SetAnimation(0, "Open", false);
            this.PauseLevel = true;
            Time.timeScale = 0;
            this.tutorialTask = StartCoroutine(DelayExitTutorial());
        }
        else
        {
            // Also restores normal time if a tutorial from a stopped earlier start left it at 0.
            Time.timeScale = 1;
        }
        
    }

    /// <summary>
    /// Real seconds, so the update still lands while timeScale is 0. It reads currentStar when it
    /// finishes, so two quick drops both end on the latest value.
    /// </summary>
    private IEnumerator DelayUpdateVieStar()
    {
        yield return new WaitForRealSeconds(starDelayTime);

        this.ViewStar = this.currentStar;
    }

    IEnumerator DelayExitTutorial()
    {
        yield return new WaitForRealSeconds(tutorialDuration);
        // The handle is cleared first so OnExitTutorial does not stop this running coroutine.
        this.tutorialTask = null;
        this.OnExitTutorial();
    }

    /// <summary>
    /// Public so the tutorial can be ended early. Any pending exit timer is then stopped.
    /// </summary>
    public void OnExitTutorial()
    {
        this.tutorial.gameObject.SetActive(false);
        this.PauseLevel = false;
        Time.timeScale = 1;
        if (tutorialTask != null)
        {
            StopCoroutine(tutorialTask);
            tutorialTask = null;
        }
    }

    public void OnGameSuccess()
    {
        // Guards against ending a level twice. The fail methods use the same check.
        if (this.missionFail || this.missionSuccess)
            return;

        this.MissionSuccess = true;

        if (ClientService.Instance.ServerService != null)
        {
            // The star result is sent as the integer value of the StarState enum.
            ClientService.Instance.ServerService.EndGame(this.currentLevelID, ((int)this.currentStar));
        }

        this.ClearProps();

        ParticleHelper.PlayFx(this.endFx);

        GameAudioManager.Instance.PlaySingleAudio("bomb");
        CameraEffectController.Instance.AddCameraEffect("NormalShake");

        // Props are cleared before the level explodes, and the result screen comes endDuration
        // later.
        this.currentLevel.DoGameOverExplode();
        StartCoroutine(this.EnableGameStatistic());    
    }

    public void OnGameFail()
    {
        if (missionFail || missionSuccess)
            return;

        float good_ratio = currentLevel.CalculateGoodRatio();

        // Example: reviveCountMax 2, reviveThreshold 0.8 and a ratio of 0.5 give revive prompts on
        // the first two fails and end the level on the third. The revive branch neither sets
        // MissionFail nor reports to the server.
        if (currentReviveCount < reviveCountMax && good_ratio < reviveThreshold)
        {
            PlayerController.Instance.Fail();
            ReviveViewModel.Instance.EnterRevive();
            PauseLevel = true;
            currentReviveCount++;
            ClearProps();

        }

        else
        {
            PlayerController.Instance.Fail();
            MissionFail = true;
            PauseLevel = true;


            if (ClientService.Instance.ServerService != null)
            {
                ClientService.Instance.ServerService.EndGame(this.currentLevelID, 0);
            }

            this.ClearProps();

            StartCoroutine(this.EnableGameStatistic());

        }
       

       
    }

    /// <summary>
    /// Same rules as OnGameFail, but plays FlyFail on the player. In the ending branch the server
    /// is told before the player animation.
    /// </summary>
    public void OnGameFlyFail()
    {
        if (missionFail || missionSuccess)
            return;

        float good_ratio = currentLevel.CalculateGoodRatio();

        if (currentReviveCount < reviveCountMax && good_ratio < reviveThreshold)
        {
            PlayerController.Instance.FlyFail();
            ReviveViewModel.Instance.EnterRevive();
            PauseLevel = true;
            currentReviveCount++;
            ClearProps();
        }
        else
        {
            if (ClientService.Instance.ServerService != null)
            {
                ClientService.Instance.ServerService.EndGame(this.currentLevelID, 0);
            }

            PlayerController.Instance.FlyFail();


            this.MissionFail = true;
            this.PauseLevel = true;
            this.ClearProps();

            StartCoroutine(this.EnableGameStatistic());

        }
            
    }

    /// <summary>
    /// Reports zero stars and hides the game scene. No result menu is pushed here.
    /// </summary>
    public void GiveUpRevive()
    {
        if (ClientService.Instance.ServerService != null)
        {
            ClientService.Instance.ServerService.EndGame(this.currentLevelID, 0);
        }

        EnableGameScene = false;
    }

    /// <summary>
    /// Unpauses and clears both end flags so Attack and the end methods work again. Setting One
    /// also stops the star timer.
    /// </summary>
    public void ReviveCharacter()
    {

        this.PauseLevel = false;
        this.MissionSuccess = false;
        this.MissionFail = false;
        player.Revive();
        // The setter fires the two-star trigger only if the value changed. Both triggers are then
        // fired explicitly anyway.
        this.CurrentStar = StarState.One;
        StarThreeTrigger.SetTrigger();
        StarTwoTrigger.SetTrigger();
    }

    public void ChangeBackGroundImage(Sprite sprite)
    {
        this.bgSprite.sprite = sprite;
    }

    public void BackPreviousBackground()
    {
        this.bgSprite.sprite = this.originalBg;
    }

    /// <summary>
    /// Adds an entry even when the type is already listed. Acceleration and UFOLaunch reset
    /// ItemProgress to 1 through the static Instance. Frozen and LaunchUp are only recorded and
    /// made current.
    /// </summary>
    public void AddPropEffect(PropType type)
    {
        propsList.Add(type);
        if (type != this.currentProp)
            this.CurrentProp = type;
        if (type == PropType.Acceleration)
        {
            Instance.ItemProgress = 1f;
            player.EmitShadow(true);
            return;
        }
        if (type == PropType.UFOLaunch)
        {
            Instance.ItemProgress = 1f;
            thunderEffect.SetActive(true);
            // Cached for UfoBgFadeEffect, which sets the fade-out parameter on it.
            thunderItemAni = thunderEffect.GetComponent<Animator>();
            return;
        }
        if (type == PropType.Color)
        {

            this.colorItemEffect.gameObject.SetActive(true);
            this.colorItemEffect.AnimationState.SetAnimation(0, "animation",true);
            return;
        }

    }

    /// <summary>
    /// CurrentProp is reset only when the removed type is the current one. For UFOLaunch the fade
    /// coroutine starts and the background is restored at once.
    /// </summary>
    public void RemovePropEffect(PropType type)
    {
        propsList.Remove(type);
        if (type == this.currentProp)
            this.CurrentProp = PropType.None;
        if (type == PropType.Acceleration)
        {

            player.EmitShadow(false);
            return;
        }
        if (type == PropType.UFOLaunch)
        {
            StartCoroutine(this.UfoBgFadeEffect());
            BackPreviousBackground();
            return;
        }
        if (type == PropType.Color)
        {
            this.colorItemEffect.gameObject.SetActive(false);
            BackPreviousBackground();
            return;
        }
    }

    /// <summary>
    /// Leaves the level paused with props reverted. Nothing else about the level is reset here.
    /// </summary>
    public void ForceExitGame()
    {
        this.ClearProps();
        this.PauseLevel = true;

        CloseBanner();
    }

    /// <summary>
    /// Triggers the thunder animator's fade-out only if it is visible, then waits thunderFadetime
    /// in scaled seconds before the check below.
    /// </summary>
    IEnumerator UfoBgFadeEffect()
    {
        if (thunderEffect.activeSelf)
        {
            thunderItemAni.SetInteger("out", 1);

        }
        yield return new WaitForSeconds(thunderFadetime);
        // A UFO power-up picked up during the fade keeps the effect.
        if (this.currentProp != PropType.UFOLaunch)
            thunderEffect.SetActive(false);

    }


    private void OpenBanner()
    {
        AdvertisementItem ad_item = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
        // The cached provider is set in Start, so StartGame needs Start to have run.
        wbProvider.OpenAds(ad_item.AdSceneID);
    }

    private void CloseBanner()
    {
        // The null check covers a CloseBanner call before Start cached the provider.
        if (wbProvider != null)
        {
            AdvertisementItem ad_item = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
            wbProvider.CloseAds(ad_item.AdSceneID);
        }
    }

    /// <summary>
    /// Unity passes false when the app resumes. The back-game ad is shown only while a game scene
    /// is active.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if( !this.enableGameScene )
            return;
        
        if (pause == false)
        {
            this.OpenBackGameAd();
        }
    }

    private void OpenBackGameAd()
    {
        WBServiceProvider wb_service = WBServiceProvider.Instance;
        AdvertisementItem ad_item = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.BackGame);
        wb_service.OpenAds(ad_item.AdSceneID);
    }
}
