namespace Gravity
{
    using Lidgren.Network;

    /// <summary>
    /// 网络消息回调函数。
    /// </summary>
    public delegate void NetworkMessageDelegate(NetIncomingMessage netMsg);
}
