/*
 * Drives the daily reward screen as a small state machine. Once 24 hours have passed since the
 * player's last reward it waits in Prepare. The first tap moves to Clicking, and each tap adds one
 * to GoldCount until clickTimeDuration seconds pass. GetReward then lets CollectGold send the
 * count to the server. A successful reply switches to DownCount and restarts a once-per-second
 * coroutine that updates RemainTime and returns to Prepare after 24 hours.
 */
using System;
using System.Collections;
using Gravity;
using Gravity.Chicken;
using Gravity.DataBinding;
using UnityEngine;

public class DailyRewardViewModel : BindableMonoBehaviour
{
    private const string BindName = "DailyRewardViewModel";

    /// <summary>
    /// Length of the tapping window in seconds of scaled time, measured in Update.
    /// </summary>
    public float clickTimeDuration = 2.0f;

    /// <summary>
    /// Handle of the running DoTimeTick, kept so the reply handler can stop it before starting
    /// another.
    /// </summary>
    private Coroutine timeTickTask;

    TimeSpan rewardGotSpan;

    private string remainTime;
    private int goldCount;

    private int wormCount;

    private float timer;
    private RewardState currentState;

    private float downCountProgress;
    public float DownCountProgress
    {
        get { return downCountProgress; }
        set { this.SetProperty(ref downCountProgress, value); }
    }

    public RewardState CurrentState
    {
        get
        {
            return this.currentState;
        }
        set
        {
            this.SetProperty(ref currentState, value);
            // Every assignment resets timer, even to the same state, so entering Clicking always
            // starts the window at zero.
            timer = 0.0f;
        }
    }

    public string RemainTime
    {
        get
        {
            return this.remainTime;
        }
        set
        {
            this.SetProperty(ref this.remainTime, value);
        }
    }

    public int GoldCount
    {
        get
        {
            return this.goldCount;
        }

        set
        {
            this.SetProperty(ref this.goldCount, value);
        }
    }

    public ICommand CollectGold
    {
        get;
        private set;
    }

    public ICommand TapToClollectGold
    {
        get;
        private set;
    }
    public ICommand BackCommand
    {
        get;
        private set;
    }

    void Start()
    {
        LoadData();
        TapToClollectGold = new RelayCommand(DoClickButton);
        CollectGold = new RelayCommand(OnCollectGoldAction);
        BackCommand = new RelayCommand(() =>
        {
            ScreenManagerEx.Instance.PopState();
        });
        BindingManager.Instance.AddSource(this, BindName);
        ClientService.Instance.ReplyClaimDailyRewardEvent += Instance_ReplyClaimDailyRewardEvent;
    }

    void Update()
    {
        if (currentState != RewardState.Clicking)
            return;

        timer += Time.deltaTime;
        // With clickTimeDuration 2.0, after 1.5 s progress is 0.75; on the frame timer passes 2.0
        // (say 2.016) progress reads 1.008, the state becomes GetReward and timer resets.
        DownCountProgress = timer / clickTimeDuration;

        if (timer > clickTimeDuration)
        {
            CurrentState = RewardState.GetReward;
        }
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
        ClientService.Instance.ReplyClaimDailyRewardEvent -= Instance_ReplyClaimDailyRewardEvent;
    }

    void Instance_ReplyClaimDailyRewardEvent(int goldCount, InventoryResult result)
    {
        if(result == InventoryResult.Success)
        {
            CurrentState = RewardState.DownCount;
            if (timeTickTask != null)
            {
                StopCoroutine(timeTickTask);
                timeTickTask = null;
            }
            timeTickTask = StartCoroutine(DoTimeTick());
            // Set directly so a full day shows before the first tick, which comes one second
            // later.
            RemainTime = "23:59:59";
            var data = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.DailyReward);
            // The ad result callback is empty; the reward state does not depend on it.
            AdvertisementManager.Instance.Show(data.AdSceneID, data.ItemAdsType, (adResult) =>
            {
            }
            );
        }
    }

    void LoadData()
    {
        // Without player data no state is set and no countdown starts.
        if (PlayerCharacter.Instance.PlayerMsg == null)
            return;

        rewardGotSpan = new TimeSpan(24, 0, 0);
        var elapsedSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.GotRewardTime;
        if(elapsedSpan >= rewardGotSpan)
        {
            CurrentState = RewardState.Prepare;
            GoldCount = 0;
        }
        else
        {
            CurrentState = RewardState.DownCount;
            var remainTimeSpan = rewardGotSpan - elapsedSpan;
            // Example: 20:15:30 elapsed leaves 3:44:30, shown as "03:44:30". Only Hours, Minutes
            // and Seconds are used, which covers any remaining span under one day.
            RemainTime = string.Format("{0:00}:{1:00}:{2:00}", remainTimeSpan.Hours, remainTimeSpan.Minutes, remainTimeSpan.Seconds);
            timeTickTask = StartCoroutine(DoTimeTick());
        }
    }

    void DoClickButton()
    {
        // The first tap both enters Clicking and counts, so a single tap gives GoldCount 1; taps
        // in other states are ignored.
        if (currentState == RewardState.Prepare)
        {
            CurrentState = RewardState.Clicking;
            GoldCount++;
        }
        else if (currentState == RewardState.Clicking)
        {
            GoldCount++;
        }
    }

    IEnumerator DoTimeTick()
    {
        while (true)
        {
            // Realtime waiting keeps the countdown running while the time scale is 0.
            yield return new WaitForSecondsRealtime(1.0f);

            var elapsedSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.GotRewardTime;
            if (elapsedSpan >= rewardGotSpan)
            {
                CurrentState = RewardState.Prepare;
                GoldCount = 0;
                // The coroutine stops itself through its stored handle and clears it, so no
                // further ticks overwrite Prepare.
                StopCoroutine(timeTickTask);
                timeTickTask = null;
            }
            else
            {
                CurrentState = RewardState.DownCount;
                var remainTimeSpan = rewardGotSpan - elapsedSpan;
                RemainTime = string.Format("{0:00}:{1:00}:{2:00}", remainTimeSpan.Hours, remainTimeSpan.Minutes, remainTimeSpan.Seconds);
            }
        }
    }

    void OnCollectGoldAction()
    {
        // Claims are sent only after the tapping window has closed.
        if (currentState != RewardState.GetReward)
            return;

        ClientService.Instance.ServerService.ClaimDailyReward(GoldCount);
    }
}
