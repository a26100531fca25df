/// <summary>
/// Daily reward screen states, see DailyRewardViewModel.
/// </summary>
public enum RewardState
{
    Prepare,
    Clicking,
    GetReward,
    DownCount
}
