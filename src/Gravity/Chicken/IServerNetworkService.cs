namespace Gravity.Chicken
{
    /// <summary>
    /// 服务器网络服务接口
    /// </summary>
    public interface IServerNetworkService
    {
        /// <summary>
        /// 创建新账户
        /// </summary>
        /// <param name="args">参数</param>
        void CreateAccount(AccountArgs args);
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="args">参数</param>
        void Login(AccountArgs args);

        /// <summary>
        /// 登出
        /// </summary>
        void Logout();

        /// <summary>
        /// 重连
        /// </summary>
        void Reconnect(ReconnectArgs args);

        /// <summary>
        /// 获取服务器最新的版本号
        /// </summary>
        void GetServerVersion();

        /// <summary>
        /// 设置用户名
        /// </summary>
        /// <param name="username"></param>
        void SetUsername(string username);

        /// <summary>
        /// 设置用户头像图标
        /// </summary>
        /// <param name="icon"></param>
        void SetUserIcon(string icon);

        /// <summary>
        /// 设置玩家等级
        /// </summary>
        /// <param name="level"></param>
        void SetPlayerLevel(int level);

        /// <summary>
        /// 设置玩家推送令牌
        /// </summary>
        /// <param name="deviceToken"></param>
        void SetDeviceToken(string deviceToken);

        /// <summary>
        /// 设置玩家信息
        /// </summary>
        /// <param name="info"></param>
        void SetPlatformInfo(PlatformInfo info);

        /// <summary>
        /// 获取账户数据
        /// </summary>
        void GetAccountData();

        /// <summary>
        /// 获取游戏状态数据
        /// </summary>
        void GetGameStateData();

        /// <summary>
        /// 获取邮箱数据
        /// </summary>
        void GetMailboxData();

        /// <summary>
        /// 获取社会数据
        /// </summary>
        void GetSocialData();

        /// <summary>
        /// 读取邮件
        /// </summary>
        /// <param name="mailID"></param>
        void ReadMail(int mailID);

        /// <summary>
        /// 领取邮件中包含的奖励
        /// </summary>
        /// <param name="mailID"></param>
        void ClaimMailReward(int mailID);

        /// <summary>
        /// 领取分区排行信息
        /// </summary>
        void GetLadderRank();

        /// <summary>
        ///  获取公告栏中的消息，消息将推送到 PushNoticeboardMessage中
        /// </summary>
        void GetNoticeboard();

        /// <summary>
        /// 销毁兑换码
        /// </summary>
        /// <param name="code"></param>
        void RedeemGift(string code);

        /// <summary>
        /// 发送客服邮件消息
        /// </summary>
        /// <param name="mail"></param>
        void SendServiceMail(ServiceMailMessage mail);

        /// <summary>
        /// 获取弹窗信息，新邮件将推送到 PushPopupMessage 中
        /// </summary>
        void GetPopup();

        /// <summary>
        /// 下载云文档
        /// </summary>
        void DownloadCloudDocument();

        /// <summary>
        /// 全量上传云文档
        /// </summary>
        void UploadCloudDocument(CloudDocumentPackage package);

        /// <summary>
        /// 增量上传云文档
        /// </summary>
        /// <param name="args"></param>
        void SyncCloudDocument(CloudPatchPackage args);
    }

    /// <summary>
    /// 服务器网络服务设计接口
    /// </summary>
    public interface IServerNetworkServiceDesign
    {
        /// <summary>
        /// Same shape as IServerNetworkService; keep each signature matching it when a request
        /// changes.
        /// </summary>
        void CreateAccount(AccountArgs args);
        /// <summary>
        /// Takes the same AccountArgs as CreateAccount, so both calls share one argument format.
        /// </summary>
        void Login(AccountArgs args);
        /// <summary>
        /// Takes no arguments, so it acts on whatever session the service already holds.
        /// </summary>
        void Logout();
        /// <summary>
        /// Its reply comes back as LoginResult through ReplyReconnect, not as AccountResult.
        /// </summary>
        void Reconnect(ReconnectArgs args);
        /// <summary>
        /// The reply carries an int versionCode through ReplyGetServerVersion.
        /// </summary>
        void GetServerVersion();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        /// <summary>
        /// Its reply uses GameStateResult, not AccountResult, unlike the other Set* calls.
        /// </summary>
        void SetPlayerLevel(int level);
        void SetDeviceToken(string deviceToken);
        void SetPlatformInfo(PlatformInfo info);
        /// <summary>
        /// The answer arrives as a PushAccountData buffer, not as a Reply call.
        /// </summary>
        void GetAccountData();
        void GetGameStateData();
        void GetMailboxData();
        void GetSocialData();
        /// <summary>
        /// The reply repeats mailID so the client can match it to its request.
        /// </summary>
        void ReadMail(int mailID);
        /// <summary>
        /// ServerNetworkServiceMsgType has a code for this request, but the client enums list no
        /// reply for it.
        /// </summary>
        void ClaimMailReward(int mailID);

        /// <summary>
        /// 开始天梯赛
        /// </summary>
        void StartLadderTournament();

        /// <summary>
        /// Takes no arguments; only GetLadderLeaderboard takes a group and a rank range.
        /// </summary>
        void GetLadderRank();

        /// <summary>
        /// 获取天梯榜单
        /// </summary>
        /// <param name="group">段位</param>
        /// <param name="start">起始排名</param>
        /// <param name="end">结束排名</param>
        void GetLadderLeaderboard(LadderTournamentGroup group, long start, long end);

        /// <summary>
        /// Results come back as a push message, not as a direct reply.
        /// </summary>
        void GetNoticeboard();
        void RedeemGift(string code);
        void SendServiceMail(ServiceMailMessage mail);
        /// <summary>
        /// New items come back as a push message, not as a direct reply.
        /// </summary>
        void GetPopup();
        /// <summary>
        /// The reply carries a CloudStorageResult and the downloaded CloudDocumentPackage.
        /// </summary>
        void DownloadCloudDocument();
        /// <summary>
        /// Sends the whole document; SyncCloudDocument sends only a patch.
        /// </summary>
        void UploadCloudDocument(CloudDocumentPackage package);
        /// <summary>
        /// A rejected patch is reported as CloudStorageResult.InvalidPatch.
        /// </summary>
        void SyncCloudDocument(CloudPatchPackage args);
    }
}
