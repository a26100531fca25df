// Stand-in for Lidgren.Network's message types: an outgoing message is written by the sender, an
// incoming one is read by the receiver; both are NetBuffers. Also the delivery methods and send
// results that NetClient uses. An incoming message is data or a status change of its connection.
namespace Lidgren.Network
{
    public class NetOutgoingMessage : NetBuffer
    {
    }

    public class NetIncomingMessage : NetBuffer
    {
        public NetIncomingMessageType MessageType { get; internal set; }

        public NetConnection SenderConnection { get; internal set; }
    }

    public enum NetDeliveryMethod
    {
        ReliableOrdered,
    }

    public enum NetSendResult
    {
        FailedNotConnected,
        Sent,
    }
}
