using Lidgren.Network;

namespace Gravity.Chicken
{
    // 客户端事件类型
    public enum ClientNetworkServiceMsgType
    {
        /// <summary>
        /// Each code is the wire value for one message. A code must match the same reply on the
        /// sending side, so never renumber an entry.
        /// </summary>
        ReplyCreateAccount = 39017, // 回复创建账户请求
        /// <summary>
        /// The same code also appears as ClientServiceMsgType.ReplyLogin, so both enums must change
        /// together.
        /// </summary>
        ReplyLogin = 60295, // 回复登录请求
        ReplyLogout = 46145, // 回复登出请求
        ReplyReconnect = 55608, // 回复重连请求
        ReplyGetServerVersion = 23190, // 回复获取服务器版本请求
        ReplySetUsername = 38905, // 回复设置用户名
        ReplySetUserIcon = 17426, // 回复设置用户图标
        ReplySetPlayerLevel = 55331, // 回复设置玩家等级
        ReplySetDeviceToken = 49423, // 回复设置推送令牌
        ReplySetPlatformInfo = 6290, // 回复设置玩家信息
        /// <summary>
        /// Push entries come without a matching request and carry their data as a raw NetBuffer.
        /// </summary>
        PushAccountData = 47000, // 推送账户数据
        PushGameStateData = 29861, // 推送游戏状态数据
        PushMailboxData = 18766, // 推送邮箱数据
        PushSocialData = 18156, // 推送社会数据
        /// <summary>
        /// The message carries SystemEventMessage; SystemEventType currently has only ForceLogout.
        /// </summary>
        PushSystemEvent = 58754, // 推送系统事件
        ReplyReadMail = 55693, // 回复读取邮件请求
        ReplySendServiceMail = 8785, // 回复发送客服邮件请求
        /// <summary>
        /// Code for the reply to ServerNetworkServiceMsgType.DownloadCloudDocument; the two values
        /// differ.
        /// </summary>
        ReplyDownloadCloudDocument = 1391, // 回复下载云文档请求
        ReplyUploadCloudDocument = 50946, // 回复上传云文档请求
        ReplySyncCloudDocument = 15988, // 回复同步云文档请求
    }

    /// <summary>
    /// 客户端网络服务接口
    /// </summary>
    public interface IClientNetworkService
    {
        /// <summary>
        /// 回复客户端创建账号请求
        /// </summary>
        /// <param name="result">AccountResult</param>
        void ReplyCreateAccount(AccountResult result);

        /// <summary>
        /// 回复客户端登录账号请求
        /// </summary>
        void ReplyLogin(LoginResult result, LoginReplyMessage reply);

        /// <summary>
        /// 回复客户端登出账号请求
        /// </summary>
        /// <param name="result">LoginResult</param>
        void ReplyLogout(LoginResult result);

        /// <summary>
        /// 回复客户端重连账号请求
        /// </summary>
        /// <param name="result">LoginResult</param>
        void ReplyReconnect(LoginResult result);

        /// <summary>
        /// 回复客户端获取服务器最新的版本号
        /// </summary>
        /// <param name="versionCode">versionCode</param>
        void ReplyGetServerVersion(int versionCode);

        /// <summary>
        /// 回复客户端设置用户名
        /// </summary>
        /// <param name="result">AccountResult</param>
        void ReplySetUsername(AccountResult result);

        /// <summary>
        /// 回复客户端设置用户头像图标
        /// </summary>
        /// <param name="result"></param>
        void ReplySetUserIcon(AccountResult result);

        /// <summary>
        /// 回复玩家等级
        /// </summary>
        /// <param name="result"></param>
        void ReplySetPlayerLevel(GameStateResult result);

        /// <summary>
        /// 回复客户端设置推送令牌
        /// </summary>
        /// <param name="result">AccountResult</param>
        void ReplySetDeviceToken(AccountResult result);

        /// <summary>
        /// 回复客户端设置玩家信息
        /// </summary>
        /// <param name="result"></param>
        void ReplySetPlatformInfo(AccountResult result);

        /// <summary>
        /// 推送账户数据
        /// </summary>
        /// <param name="buffer">AccountDataMessage</param>
        void PushAccountData(NetBuffer buffer);

        /// <summary>
        /// 推送游戏状态数据
        /// </summary>
        /// <param name="buffer">GameStateDataMessage</param>
        void PushGameStateData(NetBuffer buffer);

        /// <summary>
        /// 推送邮箱数据
        /// </summary>
        /// <param name="buffer"></param>
        void PushMailboxData(NetBuffer buffer);

        /// <summary>
        /// 推送社会数据
        /// </summary>
        /// <param name="buffer"></param>
        void PushSocialData(NetBuffer buffer);

        /// <summary>
        /// 推送系统事件消息
        /// </summary>
        /// <param name="msg"></param>
        void PushSystemEvent(SystemEventMessage msg);

        /// <summary>
        /// 回复玩家读取邮件
        /// </summary>
        /// <param name="result"></param>
        /// <param name="mailID"></param>
        void ReplyReadMail(MailResult result, int mailID);

        /// <summary>
        /// 回复玩家客户反馈邮件
        /// </summary>
        /// <param name="result"></param>
        void ReplySendServiceMail(ServiceMailResult result);

        /// <summary>
        /// 回复玩家下载云文档请求
        /// </summary>
        /// <param name="result"></param>
        /// <param name="package"></param>
        void ReplyDownloadCloudDocument(CloudStorageResult result, CloudDocumentPackage package);

        /// <summary>
        /// 回复玩家上传云文档请求
        /// </summary>
        /// <param name="result"></param>
        void ReplyUploadCloudDocument(CloudStorageResult result);

        /// <summary>
        /// 回复玩家同步云文档请求
        /// </summary>
        /// <param name="result"></param>
        void ReplySyncCloudDocument(CloudStorageResult result);
    }

    /// <summary>
    /// 客户端网络服务设计接口
    /// </summary>
    public interface IClientNetworkServiceDesign
    {
        /// <summary>
        /// Same shape as IClientNetworkService; keep both in step with ClientNetworkServiceMsgType.
        /// </summary>
        void ReplyCreateAccount(AccountResult result);
        /// <summary>
        /// Only this reply carries a LoginReplyMessage along with the result.
        /// </summary>
        void ReplyLogin(LoginResult result, LoginReplyMessage reply);
        void ReplyLogout(LoginResult result);
        void ReplyReconnect(LoginResult result);
        void ReplyGetServerVersion(int versionCode);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        /// <summary>
        /// Uses GameStateResult, matching SetPlayerLevel on the server side.
        /// </summary>
        void ReplySetPlayerLevel(GameStateResult result);
        void ReplySetDeviceToken(AccountResult result);
        void ReplySetPlatformInfo(AccountResult result);
        /// <summary>
        /// The buffer holds the account data message still serialized; the receiver decodes it.
        /// </summary>
        void PushAccountData(NetBuffer buffer);
        void PushGameStateData(NetBuffer buffer);
        void PushMailboxData(NetBuffer buffer);
        void PushSocialData(NetBuffer buffer);
        void PushSystemEvent(SystemEventMessage msg);
        /// <summary>
        /// mailID is repeated so the reply can be matched to ReadMail.
        /// </summary>
        void ReplyReadMail(MailResult result, int mailID);
        void ReplySendServiceMail(ServiceMailResult result);
        /// <summary>
        /// package goes with the result; on a non-Success result its content is not defined here.
        /// </summary>
        void ReplyDownloadCloudDocument(CloudStorageResult result, CloudDocumentPackage package);
        void ReplyUploadCloudDocument(CloudStorageResult result);
        void ReplySyncCloudDocument(CloudStorageResult result);
    }
}
