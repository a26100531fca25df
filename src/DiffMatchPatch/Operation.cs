namespace DiffMatchPatch
{
    /// <summary>
    /// 操作标记
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// 删除
        /// </summary>
        DELETE,
        /// <summary>
        /// 插入
        /// </summary>
        INSERT,
        /// <summary>
        /// 平衡
        /// </summary>
        EQUAL
    }
}
