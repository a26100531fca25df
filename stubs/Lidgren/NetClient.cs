// Stand-in for Lidgren.Network's NetClient: a client of one TCP connection on this machine (see
// NetConnection). Connect returns at once; the status changes (Connected, Disconnected) and the
// messages the server sends wait in a queue that ReadMessage empties in order. A message sent
// without a connection is dropped (FailedNotConnected).
using System.Collections.Concurrent;

namespace Lidgren.Network
{
    public class NetClient
    {
        private readonly ConcurrentQueue<NetIncomingMessage> received = new ConcurrentQueue<NetIncomingMessage>();
        private NetConnection connection;

        public NetConnectionStatus ConnectionStatus
        {
            get { return connection == null ? NetConnectionStatus.None : connection.Status; }
        }

        /// <summary>Starts connecting unless a connection is open or being made.</summary>
        public void Connect(string host, int port)
        {
            if (ConnectionStatus == NetConnectionStatus.Connected || ConnectionStatus == NetConnectionStatus.InitiatedConnect)
                return;
            connection = new NetConnection(received.Enqueue);
            connection.Connect(host, port);
        }

        public NetOutgoingMessage CreateMessage()
        {
            return new NetOutgoingMessage();
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            var current = connection;
            return current == null ? NetSendResult.FailedNotConnected : current.SendMessage(msg, method, 0);
        }

        /// <summary>The next message received, or null when none is waiting.</summary>
        public NetIncomingMessage ReadMessage()
        {
            NetIncomingMessage msg;
            return received.TryDequeue(out msg) ? msg : null;
        }

        public void Disconnect(string byeMessage)
        {
            if (connection != null)
                connection.Disconnect(byeMessage);
        }

        public void Shutdown(string bye)
        {
            Disconnect(bye);
        }
    }
}
