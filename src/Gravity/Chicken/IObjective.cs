namespace Gravity.Chicken
{
    /// <summary>
    /// 游戏事件对象接口
    /// </summary>
    public interface IObjective
    {
        /// <summary>
        /// 获取绑定的标记
        /// </summary>
        object Tag { get; }

        /// <summary>
        /// 当前是否已经完成
        /// </summary>
        bool Completed { get; }

        /// <summary>
        /// 接收目标值以测试我是否已完成
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="value">值</param>
        void ReceiveEvent(KPIType type, int value);

        /// <summary>
        /// 如果完成时
        /// </summary>
        void OnComplete();
    }
}
