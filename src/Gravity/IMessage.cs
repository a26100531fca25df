using Lidgren.Network;

namespace Gravity
{
    /// <summary>
    /// 网络协议接口。
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// 将协议对象的状态序列化到buffer。
        /// </summary>
        /// <param name="buffer">序列化缓存</param>
        void Serialize(NetBuffer buffer);

        /// <summary>
        /// 将buffer中的二进制数据反序列化到本对象中。
        /// </summary>
        /// <param name="buffer">反序列化缓存</param>
        void Deserialize(NetBuffer buffer);
    }
}
