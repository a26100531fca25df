namespace Gravity
{
    /// <summary>
    /// 网络对象，可以记录一个实例ID，用于唯一标识一条信息。
    /// </summary>
    public interface INetworkObject
    {
        /// <summary>
        /// 实例ID。
        /// </summary>
        int InstanceID { get; set; }
    }
}
