/*
 * Runs the revive countdown panel. EnterRevive opens the panel and restarts the timer; Update
 * fills Progress from 0 to 1 over countDuration seconds and gives up when time runs out. DoRevive
 * pauses the timer while the revive ad plays. A finished ad revives the character, while any other
 * ad result, the skip command or the timeout closes the panel and pushes the game-over screen.
 */
using Gravity.Chicken;
using Gravity.DataBinding;
using UnityEngine;

public class ReviveViewModel : BindableMonoBehaviour
{
    public float countDuration = 0f;
    private float progress;
    private bool enterRevive;
    private float timer;
    private bool pauseTimer;
    private const string BindName = "ReviveViewModel";

    public float Progress { get { return progress; } set { SetProperty(ref progress, value, "Progress"); } }

    public ICommand ReviveCommand { get; private set; }
    public ICommand SkipCommand { get; private set; }

    private static ReviveViewModel instance;

    public static ReviveViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ReviveViewModel)) as ReviveViewModel;
                if (!instance)
                {
                    Debug.Log("Can not find ReviveViewModel instance");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // Set in Awake; after OnDisable clears it, Instance falls back to a scene search.
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    private void Start()
    {
        ReviveCommand = new RelayCommand(DoRevive);
        SkipCommand = new RelayCommand(OnCountDownOver);

        BindingManager.Instance.AddSource(this, BindName);
    }

    private void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    private void Update()
    {
        if (!enterRevive)
        {
            return;
        }

        if (pauseTimer)
        {
            return;
        }

        timer += Time.deltaTime;
        // With countDuration 5 and timer 2.5, Progress is 0.5; with the default 0, the first
        // counted frame ends the countdown.
        Progress = Mathf.Clamp01(timer / countDuration);
        if (timer > countDuration)
        {
            OnCountDownOver();
        }
    }

    private void DoRevive()
    {
        var item = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
        // The timer stands still while the ad plays and resumes after its result is handled,
        // whatever that result is.
        pauseTimer = true;
        AdvertisementManager.Instance.Show(item.AdSceneID, item.ItemAdsType, (result) =>
        {
            if (result == AdsResult.Finished)
            {
                OnConfirmRevive();
            }
            else
            {
                OnCountDownOver();
            }
            pauseTimer = false;
        });
    }

    private void OnConfirmRevive()
    {
        ScreenManagerEx.Instance.ClosePanel("ReviveMessageBox");
        InGameLevelController.Instance.ReviveCharacter();
        // Clearing enterRevive stops Update from counting until the next EnterRevive.
        enterRevive = false;
    }

    private void OnCountDownOver()
    {
        enterRevive = false;
        InGameLevelController.Instance.GiveUpRevive();
        ScreenManagerEx.Instance.ClosePanel("ReviveMessageBox");
        ScreenManagerEx.Instance.PushState("GameOverMenu");
    }

    public void EnterRevive()
    {
        ScreenManagerEx.Instance.OpenPanel("ReviveMessageBox");
        enterRevive = true;
        timer = 0f;
    }
}
