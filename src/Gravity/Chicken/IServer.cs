namespace Gravity.Chicken
{
    /// <summary>
    /// 服务器接口
    /// </summary>
    public interface IServer
    {
        /// <summary>
        /// 初始化服务
        /// </summary>
        void Init();

        /// <summary>
        /// 帧循环驱动
        /// </summary>
        void Update();

        /// <summary>
        /// 停止服务
        /// </summary>
        void Shutdown();
    }
}
