namespace Gravity.Chicken
{
    /// <summary>
    /// 任务信息，包含任务信息的结构需实现此接口
    /// </summary>
    public interface IMissionMessage
    {
        /// <summary>
        /// 获取或设置任务ID。
        /// </summary>
        int MissionID { get; set; }

        /// <summary>
        /// 获取或设置任务当前值。
        /// </summary>
        int CurrentValue { get; set; }

        /// <summary>
        /// 任务状态。
        /// </summary>
        MissionState State { get; set; }
    }
}
