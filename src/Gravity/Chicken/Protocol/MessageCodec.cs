using Lidgren.Network;

namespace Gravity.Chicken.Protocol
{
    /// <summary>
    /// Prepares each request of a client for the wire. Requests go as they are written: nothing is
    /// compressed or encrypted, so the receiving side reads them as they are.
    /// </summary>
    public class MessageCodec
    {
        private NetClient client;

        public MessageCodec(NetClient client)
        {
            this.client = client;
        }

        public void EncodeMessage(NetOutgoingMessage message)
        {
        }
    }
}
