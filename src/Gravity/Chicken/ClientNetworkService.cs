/*
 * Receives server replies and pushes and turns each one into a C# event. The private constructor
 * builds a message-type table and registers one handler per ClientNetworkServiceMsgType value used
 * here. Each reply handler reads its fields from the incoming message in wire order, usually one
 * Int32 result code and sometimes a mail ID or a typed object after it, and raises the matching
 * event if anyone subscribed. Push data handlers pass the message on unread. The Raise methods
 * fire the same events from values already in hand, so subscribers get identical callbacks whether
 * or not a network message arrived.
 */
using System;
using Gravity.DataBinding;
using Lidgren.Network;
using UnityEngine;
using CoreMessageType = Gravity.Chicken.ClientNetworkServiceMsgType;

namespace Gravity.Chicken
{
    public class ClientNetworkService
    {
        /// <summary>
        /// Message-type to handler table, filled once by the constructor. This class only writes to
        /// it and never looks handlers up.
        /// </summary>
        internal NetworkMessageHandlers handlers;
        #region 客户端回应账户接口Callback
        /// <summary>
        /// 创建账户
        /// </summary>
        public event Action<AccountResult> ReplyCreateAccountEvent;

        /// <summary>
        /// 登录账户
        /// </summary>
        public event Action<LoginResult, LoginReplyMessage> ReplyLoginEvent;

        /// <summary>
        /// 注销账户
        /// </summary>
        public event Action<LoginResult> ReplyLogoutEvent;

        /// <summary>
        /// 来自服务器的重连回应
        /// </summary>
        public event Action<LoginResult> ReplyReconnectEvent;

        /// <summary>
        /// 检查服务器的版本
        /// </summary>
        public event Action<int> ReplyGetServerVersionEvent;

        /// <summary>
        /// 设置用户名
        /// </summary>
        public event Action<AccountResult> ReplySetUsernameEvent;

        /// <summary>
        /// 设置用户图标
        /// </summary>
        public event Action<AccountResult> ReplySetUserIconEvent;

        /// <summary>
        /// 设置玩家等级
        /// </summary>
        public event Action<GameStateResult> ReplySetPlayerLevelEvent;

        /// <summary>
        /// 设置设备Token
        /// </summary>
        public event Action<AccountResult> ReplySetDeviceTokenEvent;

        /// <summary>
        /// 设置平台信息
        /// </summary>
        public event Action<AccountResult> ReplySetPlatformInfoEvent;
        #endregion

        #region 客户端收到服务端推送数据Callback
        /// <summary>
        /// These events hand subscribers the incoming message itself. Nothing is read from it
        /// before they fire, so each subscriber parses the payload from its start.
        /// </summary>
        public event Action<NetBuffer> PushAccountDataEvent;
        public event Action<NetBuffer> PushGameStateDataEvent;
        public event Action<NetBuffer> PushMailboxDataEvent;
        public event Action<NetBuffer> PushSocialDataEvent;

        /// <summary>
        /// Unlike the data pushes, this payload is parsed here into a SystemEventMessage before
        /// subscribers see it.
        /// </summary>
        public event Action<SystemEventMessage> PushSystemEventEvent;
        #endregion

        #region 客户端回应邮件信箱接口Callback
        /// <summary>
        /// 读邮件
        /// </summary>
        public event Action<MailResult,int> ReplyReadMailEvent;
        public event Action<ServiceMailResult> ReplySendServiceMailEvent;
        #endregion

        #region 客户端回应云存储接口Callback

        /// <summary>
        /// 下载文档
        /// </summary>
        public event Action<CloudStorageResult, CloudDocumentPackage> ReplyDownloadCloudDocumentEvent;

        /// <summary>
        /// 上传文档
        /// </summary>
        public event Action<CloudStorageResult> ReplyUploadCloudDocumentEvent;

        /// <summary>
        /// 同步文档
        /// </summary>
        public event Action<CloudStorageResult> ReplySyncCloudDocumentEvent;
        #endregion

        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 注册网络消息的回调函数
        /// </summary>
        private void RegisterHandlers()
        {           
            // Each registration casts the enum value to ushort, the table's key type. Every
            // handler method below is registered exactly once.
            RegisterHandler((ushort)CoreMessageType.ReplyCreateAccount, ReplyCreateAccount);
            RegisterHandler((ushort)CoreMessageType.ReplyLogin, ReplyLogin);
            RegisterHandler((ushort)CoreMessageType.ReplyLogout, ReplyLogout);
            RegisterHandler((ushort)CoreMessageType.ReplyReconnect, ReplyReconnect);
            RegisterHandler((ushort)CoreMessageType.ReplyGetServerVersion, ReplyGetServerVersion);

            RegisterHandler((ushort)CoreMessageType.ReplySetUsername, ReplySetUsername);
            RegisterHandler((ushort)CoreMessageType.ReplySetUserIcon, ReplySetUserIcon);
            RegisterHandler((ushort)CoreMessageType.ReplySetPlayerLevel, ReplySetPlayerLevel);
            RegisterHandler((ushort)CoreMessageType.ReplySetDeviceToken, ReplySetDeviceToken);
            RegisterHandler((ushort)CoreMessageType.ReplySetPlatformInfo, ReplySetPlatformInfo);

            RegisterHandler((ushort)CoreMessageType.PushAccountData, PushAccountData);
            RegisterHandler((ushort)CoreMessageType.PushGameStateData, PushGameStateData);
            RegisterHandler((ushort)CoreMessageType.PushMailboxData, PushMailboxData);
            RegisterHandler((ushort)CoreMessageType.PushSocialData, PushSocialData);

            RegisterHandler((ushort)CoreMessageType.PushSystemEvent, PushSystemEvent);

            RegisterHandler((ushort)CoreMessageType.ReplyReadMail, ReplyReadMail);
            RegisterHandler((ushort)CoreMessageType.ReplySendServiceMail, ReplySendServiceMail);

            RegisterHandler((ushort)CoreMessageType.ReplyDownloadCloudDocument, ReplyDownloadCloudDocument);
            RegisterHandler((ushort)CoreMessageType.ReplyUploadCloudDocument, ReplyUploadCloudDocument);
            RegisterHandler((ushort)CoreMessageType.ReplySyncCloudDocument, ReplySyncCloudDocument);

        }

        /// <summary>
        /// Reads one Int32 and casts it to AccountResult. A value with no named member still casts
        /// without error and reaches subscribers as is.
        /// </summary>
        private void ReplyCreateAccount(NetIncomingMessage im)
        {            
            var result = (AccountResult)im.ReadInt32();

            if (ReplyCreateAccountEvent != null)
                ReplyCreateAccountEvent(result);
        }

        /// <summary>
        /// The result code must be read before the reply object, because that is their order in the
        /// payload. The object is read even when nobody subscribes.
        /// </summary>
        private void ReplyLogin(NetIncomingMessage im)
        {            
            var result = (LoginResult)im.ReadInt32();

            var reply = (LoginReplyMessage)im.ReadObject(typeof(LoginReplyMessage));

            if (ReplyLoginEvent != null)
                ReplyLoginEvent(result, reply);
        }

        /// <summary>
        /// Same one-Int32 layout as create account, cast to LoginResult.
        /// </summary>
        private void ReplyLogout(NetIncomingMessage im)
        {            
            var result = (LoginResult)im.ReadInt32();

            if (ReplyLogoutEvent != null)
                ReplyLogoutEvent(result);
        }


        /// <summary>
        /// Also uses LoginResult, so subscribers can tell reconnect outcomes apart with the login
        /// result values.
        /// </summary>
        private void ReplyReconnect(NetIncomingMessage im)
        {
            var result = (LoginResult)im.ReadInt32();

            if (ReplyReconnectEvent != null)
                ReplyReconnectEvent(result);
        }

        /// <summary>
        /// Passes the raw version number on. Any comparison with the client's own version is left
        /// to subscribers.
        /// </summary>
        private void ReplyGetServerVersion(NetIncomingMessage im)
        {           
            var versionCode = im.ReadInt32();

            if (ReplyGetServerVersionEvent != null)
                ReplyGetServerVersionEvent(versionCode);
        }

        /// <summary>
        /// One Int32 result code, cast to AccountResult.
        /// </summary>
        private void ReplySetUsername(NetIncomingMessage im)
        {                      
            var result = (AccountResult)im.ReadInt32();

            if (ReplySetUsernameEvent != null)
                ReplySetUsernameEvent(result);
        }

        /// <summary>
        /// One Int32 result code, cast to AccountResult.
        /// </summary>
        private void ReplySetUserIcon(NetIncomingMessage im)
        {                      
            var result = (AccountResult)im.ReadInt32();

            if (ReplySetUserIconEvent != null)
                ReplySetUserIconEvent(result);
        }

        /// <summary>
        /// Same one-Int32 layout, but cast to GameStateResult instead of AccountResult.
        /// </summary>
        private void ReplySetPlayerLevel(NetIncomingMessage im)
        {                      
            var result = (GameStateResult)im.ReadInt32();

            if (ReplySetPlayerLevelEvent != null)
                ReplySetPlayerLevelEvent(result);
        }

        /// <summary>
        /// One Int32 result code, cast to AccountResult.
        /// </summary>
        private void ReplySetDeviceToken(NetIncomingMessage im)
        {
            var result = (AccountResult)im.ReadInt32();

            if (ReplySetDeviceTokenEvent != null)
                ReplySetDeviceTokenEvent(result);
        }

        /// <summary>
        /// One Int32 result code, cast to AccountResult.
        /// </summary>
        private void ReplySetPlatformInfo(NetIncomingMessage im)
        {                       
            var result = (AccountResult)im.ReadInt32();

            if (ReplySetPlatformInfoEvent != null)
                ReplySetPlatformInfoEvent(result);
        }

        /// <summary>
        /// NetIncomingMessage derives from NetBuffer in Lidgren, so the message fits the
        /// Action&lt;NetBuffer&gt; event without copying.
        /// </summary>
        void PushAccountData(NetIncomingMessage im)
        {
            if (PushAccountDataEvent != null)
                PushAccountDataEvent(im);
        }

        void PushGameStateData(NetIncomingMessage im)
        {
            if (PushGameStateDataEvent != null)
                PushGameStateDataEvent(im);
        }

        void PushMailboxData(NetIncomingMessage im)
        {
            if (PushMailboxDataEvent != null)
                PushMailboxDataEvent(im);
        }

        void PushSocialData(NetIncomingMessage im)
        {
            if (PushSocialDataEvent != null)
                PushSocialDataEvent(im);
        }

        /// <summary>
        /// The typed object is read first, then handed to subscribers as a parsed message.
        /// </summary>
        void PushSystemEvent(NetIncomingMessage im)
        {
            var evt = (SystemEventMessage)im.ReadObject(typeof(SystemEventMessage));

            if (PushSystemEventEvent != null)
                PushSystemEventEvent(evt);
        }

        /// <summary>
        /// The result code comes first, then the ID of the mail it refers to. Both are raised
        /// together so a subscriber knows which mail the result is for.
        /// </summary>
        private void ReplyReadMail(NetIncomingMessage im)
        {            
            var result = (MailResult)im.ReadInt32();
            var mailID = im.ReadInt32();

            if (ReplyReadMailEvent != null)
                ReplyReadMailEvent(result, mailID);
        }

        /// <summary>
        /// One Int32 result code, cast to ServiceMailResult.
        /// </summary>
        private void ReplySendServiceMail(NetIncomingMessage im)
        {           
            var result = (ServiceMailResult)im.ReadInt32();

            if (ReplySendServiceMailEvent != null)
                ReplySendServiceMailEvent(result);
        }

        /// <summary>
        /// The result code is followed by a document package object, which is read whatever the
        /// result value.
        /// </summary>
        private void ReplyDownloadCloudDocument(NetIncomingMessage im)
        {            
            var result = (CloudStorageResult)im.ReadInt32();
            var package = (CloudDocumentPackage)im.ReadObject(typeof(CloudDocumentPackage));

            if (ReplyDownloadCloudDocumentEvent != null)
                ReplyDownloadCloudDocumentEvent(result, package);
        }

        /// <summary>
        /// One Int32 result code, cast to CloudStorageResult.
        /// </summary>
        private void ReplyUploadCloudDocument(NetIncomingMessage im)
        {          
            var result = (CloudStorageResult)im.ReadInt32();

            if (ReplyUploadCloudDocumentEvent != null)
                ReplyUploadCloudDocumentEvent(result);
        }

        /// <summary>
        /// One Int32 result code, cast to CloudStorageResult.
        /// </summary>
        private void ReplySyncCloudDocument(NetIncomingMessage im)
        {          
            var result = (CloudStorageResult)im.ReadInt32();

            if (ReplySyncCloudDocumentEvent != null)
                ReplySyncCloudDocumentEvent(result);
        }

        #region RaiseEvents for LocalNetworkService

        #region RaiseEvents for client callbacks

        /// <summary>
        /// The Raise methods take already-parsed values and fire the same events the network
        /// handlers fire. Local code can therefore answer a request without building a message, and
        /// subscribers cannot tell the difference.
        /// </summary>
        public void RaiseReplyCreateAccountEvent(AccountResult result)
        {
            if (ReplyCreateAccountEvent != null)
                ReplyCreateAccountEvent(result);
        }

        public void RaiseReplyLoginEvent(LoginResult result, LoginReplyMessage reply)
        {
            if (ReplyLoginEvent != null)
                ReplyLoginEvent(result, reply);
        }

        public void RaiseReplyLogoutEvent(LoginResult result)
        {
            if (ReplyLogoutEvent != null)
                ReplyLogoutEvent(result);
        }

        public void RaiseReplyReconnectEvent(LoginResult result)
        {
            if (ReplyReconnectEvent != null)
                ReplyReconnectEvent(result);
        }

        public void RaiseReplyGetServerVersionEvent(int versionCode)
        {
            if (ReplyGetServerVersionEvent != null)
                ReplyGetServerVersionEvent(versionCode);
        }

        public void RaiseReplySetUsernameEvent(AccountResult result)
        {
            if (ReplySetUsernameEvent != null)
                ReplySetUsernameEvent(result);
        }

        public void RaiseReplySetUserIconEvent(AccountResult result)
        {
            if (ReplySetUserIconEvent != null)
                ReplySetUserIconEvent(result);
        }

        public void RaiseReplySetPlayerLevelEvent(GameStateResult result)
        {
            if (ReplySetPlayerLevelEvent != null)
                ReplySetPlayerLevelEvent(result);
        }

        public void RaiseReplySetDeviceTokenEvent(AccountResult result)
        {
            if (ReplySetDeviceTokenEvent != null)
                ReplySetDeviceTokenEvent(result);
        }

        public void RaiseReplySetPlatformInfoEvent(AccountResult result)
        {
            if (ReplySetPlatformInfoEvent != null)
                ReplySetPlatformInfoEvent(result);
        }


        /// <summary>
        /// Accepts any NetBuffer, so a locally built buffer can stand in for a pushed message.
        /// Subscribers read from its current position, just as they do for network pushes.
        /// </summary>
        public void RaisePushAccountDataEvent(NetBuffer buffer)
        {
            if (PushAccountDataEvent != null)
                PushAccountDataEvent(buffer);
        }

        public void RaisePushGameStateDataEvent(NetBuffer buffer)
        {
            if (PushGameStateDataEvent != null)
                PushGameStateDataEvent(buffer);
        }

        public void RaisePushMailboxDataEvent(NetBuffer buffer)
        {
            if (PushMailboxDataEvent != null)
                PushMailboxDataEvent(buffer);
        }

        public void RaisePushSocialDataEvent(NetBuffer buffer)
        {
            if (PushSocialDataEvent != null)
                PushSocialDataEvent(buffer);
        }

        /// <summary>
        /// Takes a parsed SystemEventMessage, matching what PushSystemEvent produces after reading
        /// the object.
        /// </summary>
        public void RaisePushSystemEventEvent(SystemEventMessage msg)
        {
            if (PushSystemEventEvent != null)
                PushSystemEventEvent(msg);
        }

        public void RaiseReplyReadMailEvent(MailResult result, int mailID)
        {
            if (ReplyReadMailEvent != null)
                ReplyReadMailEvent(result, mailID);
        }

        public void RaiseReplySendServiceMailEvent(ServiceMailResult result)
        {
            if (ReplySendServiceMailEvent != null)
                ReplySendServiceMailEvent(result);
        }

        public void RaiseReplyDownloadCloudDocumentEvent(CloudStorageResult result, CloudDocumentPackage package)
        {
            if (ReplyDownloadCloudDocumentEvent != null)
                ReplyDownloadCloudDocumentEvent(result, package);
        }

        public void RaiseReplyUploadCloudDocumentEvent(CloudStorageResult result)
        {
            if (ReplyUploadCloudDocumentEvent != null)
                ReplyUploadCloudDocumentEvent(result);
        }

        public void RaiseReplySyncCloudDocumentEvent(CloudStorageResult result)
        {
            if (ReplySyncCloudDocumentEvent != null)
                ReplySyncCloudDocumentEvent(result);
        }
        #endregion

        #endregion
        /// <summary>
        /// Holds the single instance in a static readonly field of a nested class. The CLR runs
        /// that initializer once and thread-safely, and the private constructor stops other code
        /// from making a second instance.
        /// </summary>
        private class Nested
        {
            static internal readonly ClientNetworkService instance = new ClientNetworkService();
        }
        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        public IServerNetworkService ServerService
        {
            get { return serverService; }
            set { serverService = value; }
        }
        private IServerNetworkService serverService;
        public static ClientNetworkService Instance
        {
            get { return Nested.instance; }
        }
        /// <summary>
        /// The table must exist before RegisterHandlers runs, because each registration writes into
        /// it. Running inside the singleton's initializer means registration happens once.
        /// </summary>
        private ClientNetworkService()
        {
            handlers = new NetworkMessageHandlers();
            RegisterHandlers();
        }
        /// <summary>
        /// 注册消息和处理委托
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="handler"></param>
        private void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
            // Delegates to the table. What a repeated message type does is decided there, not
            // here.
            handlers.RegisterHandler(msgType, handler);
        }

    }

}
