// Stand-in for Lidgren.Network's message types: an outgoing message is written by the sender, an
// incoming one is read by the receiver; both are NetBuffers. Also the delivery methods and send
// results that NetClient uses.
namespace Lidgren.Network
{
    public class NetOutgoingMessage : NetBuffer
    {
    }

    public class NetIncomingMessage : NetBuffer
    {
    }

    public enum NetDeliveryMethod
    {
        ReliableOrdered,
    }

    public enum NetSendResult
    {
        FailedNotConnected,
    }
}
