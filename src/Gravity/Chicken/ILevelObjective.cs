namespace Gravity.Chicken
{
    /// <summary>
    /// 游戏内关卡目标接口
    /// </summary>
    public interface ILevelObjective : IObjective
    {
        /// <summary>
        /// 置入当前关卡完成时的回调
        /// </summary>
        void OnCurrentComplete();

        /// <summary>
        /// 当前关卡是否已完成
        /// </summary>
        bool CurrentLevelCompleted { get; }
    }
}
