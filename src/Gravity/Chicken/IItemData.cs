namespace Gravity.Chicken
{
    /// <summary>
    /// 道具数据的接口
    /// </summary>
    public interface IItemData
    {
        /// <summary>
        /// 道具类型
        /// </summary>
        ItemType ItemType { get; }
        /// <summary>
        /// 道具ID
        /// </summary>
        string ItemID { get; }
    }
}
