/*
 * Runs the main menu. Start builds the menu commands, registers the view model for binding and
 * subscribes to player, state and platform-exit events, and OnDestroy undoes all of these. Player
 * and state property changes become change notices for the computed AdRemoved and LevelName
 * properties and for the avatar asset. Starting a game asks the server for a level and handles one
 * reply. The Escape key on the main menu opens the exit ad and the platform exit flow, whose
 * completion callbacks release the key again.
 */
using Gravity.Chicken;
using Gravity.DataBinding;
using Gravity.Platform;

public class MainMenuViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Animation names picked at random when the character is clicked; the array must hold at least
    /// one entry, since with none RandomSelectAnimation indexes past its end.
    /// </summary>
    public string[] SelectedAnimation = new string[] { "Dance02","Dance03","Dance04","Idle" };
    /// <summary>
    /// Gold credited through the server after a reward video finishes.
    /// </summary>
    public int viewAdReward = 15;
    private bool pressEscapeKey;

    #region ui property
    private string characterAsset;
    public string SelectAnimation { get { return selectAnimation; } set { SetProperty(ref selectAnimation, value, "SelectAnimation"); } }
    public string CharacterAsset { get { return characterAsset; } set { SetProperty(ref characterAsset, value, "CharacterAsset"); } }

    private string selectAnimation;

    public string LevelName
    {
        get
        {
            // Without a state message the label shows level 0; with CurrentLevelID 12 it reads
            // "关卡: 12".
            var level = BagManager.Instance.StateMsg != null ? BagManager.Instance.StateMsg.CurrentLevelID : 0;
            return string.Format("关卡: {0}", level);
        }
    }

    /// <summary>
    /// Has no backing field; PlayerMsgPropertyChanged raises its change notice when RemoveAD
    /// changes.
    /// </summary>
    public bool AdRemoved { get { return PlayerCharacter.Instance.PlayerMsg.RemoveAD; } }
    #endregion

    #region command
    public ICommand RemoveAd { get; private set; }
    public ICommand StartGameCommand { get; private set; }
    public ICommand EnterCharacter { get; private set; }
    public ICommand EnterSetting { get; private set; }
    public ICommand BackCommand { get; private set; }
    public ICommand EnterLevelMenu { get; private set; }
    public ICommand EnterDailyMenu { get; private set; }
    public ICommand ClickCharacter { get; private set; }
    public ICommand ViewAd { get; private set; }
    #endregion

    private void Awake()
    {
        // Awake runs before this object's Start, so the data read by UpdateCharacterAvatar is
        // loaded first.
        GameDataSet.Instance.Init();
    }

    private void Start()
    {
        UpdateCharacterAvatar();

        StartGameCommand = new RelayCommand(StartGame);
        EnterCharacter = new RelayCommand(() => { ScreenManagerEx.Instance.PushState("CharacterMenu"); });
        EnterSetting = new RelayCommand(() => { ScreenManagerEx.Instance.PushState("SettingMenu"); });
        EnterLevelMenu = new RelayCommand(() => { ScreenManagerEx.Instance.PushState("LevelMenu"); });
        BackCommand = new RelayCommand(BackPreviousMenu);
        EnterDailyMenu = new RelayCommand(() => { ScreenManagerEx.Instance.PushState("DailyRewardMenu"); });
        ClickCharacter = new RelayCommand(OnClickCharacter);
        ViewAd = new RelayCommand(ViewRewardAd);
        RemoveAd = new RelayCommand(() => { ClientService.Instance.ServerService.BuyRemoveAd(); });

        PlayerCharacter.Instance.PlayerMsg.PropertyChanged += PlayerMsgPropertyChanged;
        // The state message may be absent; LevelName then stays at level 0, and StartGame skips
        // the server.
        if (BagManager.Instance.StateMsg != null)
        {
            BagManager.Instance.StateMsg.PropertyChanged += StateMsg_PropertyChanged;
        }

        BindingManager.Instance.AddSource(this, "MainMenuViewModel");

        var managerProvider = ServiceProviderManager.Instance;
        if (managerProvider != null)
        {
            managerProvider.OnGameExitComplete += OnGameExitComplete;
            managerProvider.OnShowGameExitComplete += OnShowGameExitComplete;
        }
    }

    private void OnDestroy()
    {
        PlayerCharacter.Instance.PlayerMsg.PropertyChanged -= PlayerMsgPropertyChanged;
        if (BagManager.Instance.StateMsg != null)
        {
            BagManager.Instance.StateMsg.PropertyChanged -= StateMsg_PropertyChanged;
        }

        BindingManager.Instance.RemoveSource(this);

        var managerProvider = ServiceProviderManager.Instance;
        if (managerProvider != null)
        {
            managerProvider.OnGameExitComplete -= OnGameExitComplete;
            managerProvider.OnShowGameExitComplete -= OnShowGameExitComplete;
        }
    }

    private void Update()
    {
        // pressEscapeKey holds the back key while the exit flow is open.
        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape) && !pressEscapeKey)
        {
            // Escape acts only on the main menu screen; on other screens it is left alone.
            if (ScreenManagerEx.Instance.CurrentState.name != "MainMenu")
            {
                return;
            }
            GameExit();
        }
    }

    private void OnClickCharacter()
    {
        SelectAnimation = RandomSelectAnimation();
    }

    private string RandomSelectAnimation()
    {
        // Range with int bounds excludes the upper one, so with four names idx runs from 0 to 3.
        var idx = UnityEngine.Random.Range(0, SelectedAnimation.Length);
        return SelectedAnimation[idx];
    }

    private void BackPreviousMenu()
    {
        ScreenManagerEx.Instance.PopState();
    }

    private void ViewRewardAd()
    {
        var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
        // No ad is shown, and no gold is given, when no reward video is ready.
        if(!AdvertisementManager.Instance.IsRewardVideoAvailable(adItem.AdSceneID))
        {
            return;
        }

        AdvertisementManager.Instance.Show(adItem.AdSceneID, adItem.ItemAdsType, (result) =>
        {
            if (result == AdsResult.Finished)
            {
                // 现在将奖励延后到视频播放后给予
                ClientService.Instance.ServerService.CollectGold(viewAdReward);
            }
        });
    }

    private void StartGame()
    { 
        // Without a state message the game screen opens at once with level -1 and no server
        // request.
        if (BagManager.Instance.StateMsg == null)
        {
            ScreenManagerEx.Instance.PushState("GameMenu");
            InGameLevelController.Instance.StartGame(-1);
            return;
        }

        // The next level is requested, falling back to the current one when no level data exists
        // past it; with CurrentLevelID 30 and no level 31, level 30 is requested.
        var nextLevelID = BagManager.Instance.StateMsg.CurrentLevelID + 1;
        if (!GameDataSet.Instance.levelDataDictionary.ContainsKey(nextLevelID))
        {
            nextLevelID = BagManager.Instance.StateMsg.CurrentLevelID;
        }
        ClientService.Instance.ServerService.StartGame(nextLevelID);
        // Subscribed per request and removed in the reply handler; a press before the reply keeps
        // the one handler, so one reply starts the game once.
        ClientService.Instance.ReplyStartGameEvent -= Instance_ReplyStartGameEvent;
        ClientService.Instance.ReplyStartGameEvent += Instance_ReplyStartGameEvent;
    }

    private void UpdateCharacterAvatar()
    {
        var name = PlayerCharacter.Instance.CurrentCharacter;
        if (string.IsNullOrEmpty(name))
        {
            // Chicken_A is the default character when none is chosen.
            name = "Chicken_A";
        }
        var data = GameDataSet.Instance.GetCharacterData(name);
        CharacterAsset = data.AvatarAsset;
    }

    private void PlayerMsgPropertyChanged(object sender, string property)
    {
        if (property == "CurrentCharacter")
        {
            UpdateCharacterAvatar();
        }
        else if(property == "RemoveAD")
        {
            // AdRemoved is computed, so its change notice is raised here by hand; LevelName is
            // handled the same way below.
            NotifyPropertyChanged("AdRemoved");
        }
    }

    private void StateMsg_PropertyChanged(object sender, string property)
    {
        if(property == "CurrentLevelID")
        {
            NotifyPropertyChanged("LevelName");
        }
    }

    private void Instance_ReplyStartGameEvent(int levelID, LevelResult result)
    {
        if (result == LevelResult.Success)
        {
            ScreenManagerEx.Instance.PushState("GameMenu");
            InGameLevelController.Instance.StartGame(levelID);
        }

        // Removed after every reply, failed ones included, so each later request subscribes
        // afresh.
        ClientService.Instance.ReplyStartGameEvent -= Instance_ReplyStartGameEvent;
    }

    private void GameExit()
    {
        pressEscapeKey = true;
        OpenExitGameAd();

        // The exit ad is opened first, then the platform exit flow; its answer comes back through
        // OnGameExitComplete or OnShowGameExitComplete, which let the back key through again.
        ServiceProviderManager.Instance.ExitGame();
    }

    private void OnGameExitComplete(bool isExit)
    {
        // The application quits only when the platform reports an exit; otherwise the menu stays
        // and Escape works again.
        if (isExit)
        {
            UnityEngine.Application.Quit();
        }

        pressEscapeKey = false;
    }

    private void OnShowGameExitComplete()
    {
        pressEscapeKey = false;
    }

    private void OpenExitGameAd()
    {
        // The exit ad goes straight to the Android provider, using the ad scene configured for the
        // ExitGame category.
        var wbsp = Gravity.Platform.Android.WBServiceProvider.Instance;
        var adItem = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ExitGame);
        wbsp.OpenAds(adItem.AdSceneID);
    }
}
