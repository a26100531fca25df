namespace Gravity.Chicken
{
    /// <summary>
    /// 游戏存档接口
    /// </summary>
    public interface IGameSave
    {
        /// <summary>
        /// 当前版本号字符串
        /// </summary>
        string VersionString { get; }

        /// <summary>
        /// 从数据源中读取存档
        /// </summary>
        void Load();

        /// <summary>
        /// 更新存档
        /// </summary>
        /// <param name="last">上一版本的存档</param>
        bool Update(IGameSave last);

        /// <summary>
        /// 初始化新存档
        /// </summary>
        void Setup();
    }
}
