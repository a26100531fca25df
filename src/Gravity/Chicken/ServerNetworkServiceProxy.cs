/*
 * Turns each game-server call into one outgoing network message. Send writes the request code,
 * lets the call's writer append its arguments, passes the finished message through the codec and
 * sends it. Calls with nothing to add pass no writer, so their message carries the code alone. The
 * proxy holds only the client and one codec built from it, and no call waits for a reply or looks
 * at the send result.
 */
using System;
using Gravity.Chicken.Protocol;
using Lidgren.Network;

namespace Gravity.Chicken
{
    /// <summary>
    /// Sends the account, mailbox and cloud requests to the game server through the network client:
    /// each message is the request's ushort code, then its arguments (objects as JSON text), sent
    /// ReliableOrdered like ServerServiceProxy's.
    /// </summary>
    public class ServerNetworkServiceProxy : IServerNetworkService
    {
        /// <summary>
        /// The client both creates and sends every message.
        /// </summary>
        private NetClient client;
        /// <summary>
        /// Built once from the same client and applied to every outgoing message.
        /// </summary>
        private MessageCodec messageEncoder;

        public ServerNetworkServiceProxy(NetClient client)
        {
            this.client = client;
            this.messageEncoder = new MessageCodec(client);
        }

        public void CreateAccount(AccountArgs args)
        {
            // Object arguments such as AccountArgs go through WriteObject.
            Send(ServerNetworkServiceMsgType.CreateAccount, message => message.WriteObject(args));
        }

        public void Login(AccountArgs args)
        {
            Send(ServerNetworkServiceMsgType.Login, message => message.WriteObject(args));
        }

        public void Logout()
        {
            // Logout has no arguments, so its message is the code alone.
            Send(ServerNetworkServiceMsgType.Logout, null);
        }

        public void Reconnect(ReconnectArgs args)
        {
            Send(ServerNetworkServiceMsgType.Reconnect, message => message.WriteObject(args));
        }

        public void GetServerVersion()
        {
            Send(ServerNetworkServiceMsgType.GetServerVersion, null);
        }

        public void SetUsername(string username)
        {
            // String arguments are written directly with Write.
            Send(ServerNetworkServiceMsgType.SetUsername, message => message.Write(username));
        }

        public void SetUserIcon(string icon)
        {
            Send(ServerNetworkServiceMsgType.SetUserIcon, message => message.Write(icon));
        }

        public void SetPlayerLevel(int level)
        {
            // The level is written as an int.
            Send(ServerNetworkServiceMsgType.SetPlayerLevel, message => message.Write(level));
        }

        public void SetDeviceToken(string deviceToken)
        {
            Send(ServerNetworkServiceMsgType.SetDeviceToken, message => message.Write(deviceToken));
        }

        public void SetPlatformInfo(PlatformInfo info)
        {
            Send(ServerNetworkServiceMsgType.SetPlatformInfo, message => message.WriteObject(info));
        }

        public void GetAccountData()
        {
            Send(ServerNetworkServiceMsgType.GetAccountData, null);
        }

        public void GetGameStateData()
        {
            Send(ServerNetworkServiceMsgType.GetGameStateData, null);
        }

        public void GetMailboxData()
        {
            Send(ServerNetworkServiceMsgType.GetMailboxData, null);
        }

        public void GetSocialData()
        {
            Send(ServerNetworkServiceMsgType.GetSocialData, null);
        }

        public void ReadMail(int mailID)
        {
            // Mail IDs are written as ints, the same way for reading and for claiming.
            Send(ServerNetworkServiceMsgType.ReadMail, message => message.Write(mailID));
        }

        public void ClaimMailReward(int mailID)
        {
            Send(ServerNetworkServiceMsgType.ClaimMailReward, message => message.Write(mailID));
        }

        public void GetLadderRank()
        {
            Send(ServerNetworkServiceMsgType.GetLadderRank, null);
        }

        public void GetNoticeboard()
        {
            Send(ServerNetworkServiceMsgType.GetNoticeboard, null);
        }

        public void RedeemGift(string code)
        {
            Send(ServerNetworkServiceMsgType.RedeemGift, message => message.Write(code));
        }

        public void SendServiceMail(ServiceMailMessage mail)
        {
            Send(ServerNetworkServiceMsgType.SendServiceMail, message => message.WriteObject(mail));
        }

        public void GetPopup()
        {
            Send(ServerNetworkServiceMsgType.GetPopup, null);
        }

        public void DownloadCloudDocument()
        {
            Send(ServerNetworkServiceMsgType.DownloadCloudDocument, null);
        }

        public void UploadCloudDocument(CloudDocumentPackage package)
        {
            Send(ServerNetworkServiceMsgType.UploadCloudDocument, message => message.WriteObject(package));
        }

        public void SyncCloudDocument(CloudPatchPackage args)
        {
            Send(ServerNetworkServiceMsgType.SyncCloudDocument, message => message.WriteObject(args));
        }

        /// <summary>
        /// For SetUsername("a"), the message is the code as a ushort followed by the string "a",
        /// then encoded and sent ReliableOrdered. The NetSendResult is returned, but no caller here
        /// reads it.
        /// </summary>
        private NetSendResult Send(ServerNetworkServiceMsgType msgType, Action<NetOutgoingMessage> writeArguments)
        {
            NetOutgoingMessage message = this.client.CreateMessage();
            // The code is written first, as 16 bits, ahead of any arguments.
            message.Write((ushort)msgType);
            if (writeArguments != null)
                writeArguments(message);
            // Encoding happens only after all arguments are written, so it sees the complete
            // message.
            this.messageEncoder.EncodeMessage(message);
            return this.client.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
    }
}
