/*
 * Provides the pause menu's commands, registered with BindingManager as "GamePauseViewModel", and
 * a static Instance for other code. Pausing sets the time scale to 0 under BindName, pushes
 * PauseMenu and shows an ad. Resuming sets the scale back to 1 and pops the menu. The three exit
 * commands force the level to end, jump to MainMenu or one of its sub-screens, and reset the time
 * scale to 1.
 */
using Gravity.Chicken;
using Gravity.DataBinding;
using UnityEngine;

public class GamePauseViewModel : BindableMonoBehaviour
{
    private const string BindName = "GamePauseViewModel";

    private static GamePauseViewModel instance;

    public ICommand PauseGame
    {
        get;
        private set;
    }
    public ICommand ResumeGame
    {
        get;
        private set;
    }

    public ICommand EnterMainMenu
    {
        get;
        private set;
    }

    public ICommand EnterLevelMenu
    {
        get;
        private set;
    }

    public ICommand EnterCharacter
    {
        get;
        private set;
    }

    public static GamePauseViewModel Instance
    {
        get
        {
            // Awake sets instance and OnDisable clears it. While it is empty, each call searches
            // the scene and logs when none is found. Unity's bool conversion treats a destroyed
            // object as missing.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(GamePauseViewModel)) as GamePauseViewModel;
                if (!instance)
                    Debug.Log("Can not find GamePauseViewModel instance");
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        EnterCharacter = new RelayCommand(OnEnterCharacter);
        EnterLevelMenu = new RelayCommand(OnEnterLevelMenu);
        EnterMainMenu = new RelayCommand(OnEnterMainMenu);
        PauseGame = new RelayCommand(OnPauseGame);
        ResumeGame = new RelayCommand(OnResumeGame);
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    void OnEnterCharacter()
    {
        InGameLevelController.Instance.ForceExitGame();
        ScreenManagerEx.Instance.MiniGameJumpState("MainMenu", "CharacterMenu");
        // Uses the same BindName key that OnPauseGame set to 0.
        TimeController.GetInstance().SetTimeScale(BindName, 1f);
    }

    void OnEnterLevelMenu()
    {
        InGameLevelController.Instance.ForceExitGame();
        ScreenManagerEx.Instance.MiniGameJumpState("MainMenu", "LevelMenu");
        TimeController.GetInstance().SetTimeScale(BindName, 1f);
    }

    void OnEnterMainMenu()
    {
        InGameLevelController.Instance.ForceExitGame();
        ScreenManagerEx.Instance.MiniGameJumpState("MainMenu");
        TimeController.GetInstance().SetTimeScale(BindName, 1f);
    }

    void OnPauseGame()
    {
        // Pausing is ignored once the mission has failed or succeeded.
        if (InGameLevelController.Instance.MissionFail || InGameLevelController.Instance.MissionSuccess)
            return;

        TimeController.GetInstance().SetTimeScale(BindName, 0);
        ScreenManagerEx.Instance.PushState("PauseMenu");

        var adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.PauseGame);
        AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result) =>
        {
        });
    }

    void OnResumeGame()
    {
        TimeController.GetInstance().SetTimeScale(BindName, 1);
        ScreenManagerEx.Instance.PopState();
    }
}
