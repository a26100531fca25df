// Stand-in for Lidgren.Network's NetClient, as a client that is not connected: it makes messages,
// and a message sent without a connection is dropped (FailedNotConnected); nothing arrives.
namespace Lidgren.Network
{
    public class NetClient
    {
        public NetOutgoingMessage CreateMessage()
        {
            return new NetOutgoingMessage();
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            return NetSendResult.FailedNotConnected;
        }

        /// <summary>The next message received, or null when none is waiting.</summary>
        public NetIncomingMessage ReadMessage()
        {
            return null;
        }

        public void Shutdown(string bye)
        {
        }
    }
}
