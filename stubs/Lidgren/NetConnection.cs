// Stand-in for Lidgren.Network's NetConnection: one end of a TCP connection on this machine. Each
// message goes as one frame, its byte count (Int32) then its bytes. A thread of the connection
// reads the frames the other end sends and hands each on as a data message; it also hands on a
// status message (the status as a byte, then a reason) when the connection is made and when it ends.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Lidgren.Network
{
    public enum NetIncomingMessageType
    {
        Data,
        StatusChanged,
    }

    public enum NetConnectionStatus
    {
        None,
        InitiatedConnect,
        Connected,
        Disconnected,
    }

    public class NetConnection
    {
        private readonly Action<NetIncomingMessage> receive;
        private readonly object sendLock = new object();
        private TcpClient socket;
        private volatile NetConnectionStatus status;

        /// <param name="receive">Called on the connection's thread with each message that arrives.</param>
        public NetConnection(Action<NetIncomingMessage> receive)
        {
            this.receive = receive;
        }

        public NetConnectionStatus Status
        {
            get { return status; }
        }

        /// <summary>Connects to host:port on a thread of its own, then reads from there.</summary>
        public void Connect(string host, int port)
        {
            status = NetConnectionStatus.InitiatedConnect;
            Run(() =>
            {
                var client = new TcpClient();
                try
                {
                    client.Connect(host, port);
                }
                catch (SocketException e)
                {
                    client.Dispose();
                    Changed(NetConnectionStatus.Disconnected, e.Message);
                    return null;
                }
                return client;
            });
        }

        /// <summary>Takes a connection that a listener accepted and reads from it.</summary>
        public void Accept(TcpClient client)
        {
            Run(() => client);
        }

        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method, int sequenceChannel)
        {
            lock (sendLock)
            {
                if (status != NetConnectionStatus.Connected)
                    return NetSendResult.FailedNotConnected;
                var frame = new byte[4 + msg.LengthBytes];
                BinaryPrimitives.WriteInt32LittleEndian(frame, msg.LengthBytes);
                Array.Copy(msg.Data, 0, frame, 4, msg.LengthBytes);
                try
                {
                    socket.GetStream().Write(frame, 0, frame.Length);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return NetSendResult.FailedNotConnected;
                }
                return NetSendResult.Sent;
            }
        }

        /// <summary>Closes the connection; its thread then hands on Disconnected.</summary>
        public void Disconnect(string byeMessage)
        {
            lock (sendLock)
            {
                if (socket != null)
                    socket.Close();
            }
        }

        private void Run(Func<TcpClient> open)
        {
            var thread = new Thread(() =>
            {
                var client = open();
                if (client == null)
                    return;
                lock (sendLock)
                    socket = client;
                Changed(NetConnectionStatus.Connected, string.Empty);
                string reason = "closed";
                try
                {
                    var stream = client.GetStream();
                    var header = new byte[4];
                    while (ReadFully(stream, header))
                    {
                        var body = new byte[BinaryPrimitives.ReadInt32LittleEndian(header)];
                        if (!ReadFully(stream, body))
                            break;
                        var msg = new NetIncomingMessage { MessageType = NetIncomingMessageType.Data, SenderConnection = this };
                        msg.Write(body);
                        receive(msg);
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    reason = e.Message;
                }
                Disconnect(reason);
                Changed(NetConnectionStatus.Disconnected, reason);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int done = 0;
            while (done < buffer.Length)
            {
                int count = stream.Read(buffer, done, buffer.Length - done);
                if (count == 0)
                    return false;
                done += count;
            }
            return true;
        }

        private void Changed(NetConnectionStatus newStatus, string reason)
        {
            lock (sendLock)
                status = newStatus;
            var msg = new NetIncomingMessage { MessageType = NetIncomingMessageType.StatusChanged, SenderConnection = this };
            msg.Write((byte)newStatus);
            msg.Write(reason);
            receive(msg);
        }
    }
}
