using Lidgren.Network;

namespace Gravity.Chicken
{
    // 客户端游戏服务消息类型
    public enum ClientServiceMsgType
    {
        /// <summary>
        /// Sent without any request; it carries a ServerError such as InvalidSession.
        /// </summary>
        NotifyError = 12565, // 通知错误
        /// <summary>
        /// The shared codes equal ClientNetworkServiceMsgType entries of the same name; keep them
        /// the same.
        /// </summary>
        ReplyCreateAccount = 39017, // 回复创建账户请求
        ReplyLogin = 60295, // 回复登录请求
        ReplyLogout = 46145, // 回复登出请求
        ReplySetUsername = 38905, // 回复设置用户名
        ReplySetUserIcon = 17426, // 回复设置用户图标
        /// <summary>
        /// Push codes belong only to this service, so the values must not collide with another
        /// entry.
        /// </summary>
        PushPlayerData = 10033, // 推送玩家数据
        PushInventoryData = 65508, // 推送物品数据
        PushStateData = 27345, // 推送状态数据
        ReplyBuyCharacterItem = 42922, // 回复购买角色道具
        ReplyStartGame = 63233, // 回复开始关卡游戏
        ReplyEndGame = 65066, // 回复结束关卡游戏
        ReplyChangeCharacter = 28820, // 回复改变角色
        /// <summary>
        /// The reply to RemoveItemNewFlag carries no result code.
        /// </summary>
        ReplyRemoveItemNewFlag = 37837, // 回复移除道具新标记
        ReplyCollectGold = 25010, // 回复收集金币
        ReplyUnlockLevel = 24051, // 回复解锁关卡
        ReplyClaimDailyReward = 3026, // 回复领取每日签到
        /// <summary>
        /// Answers ServerServiceMsgType.BuyRemoveAd.
        /// </summary>
        ReplyBuyRemoveAd = 41649, // 回复购买去广告
    }

    /// <summary>
    /// 客户端游戏服务接口
    /// </summary>
    public interface IClientService
    {
        /// <summary>
        /// 通知客户端发生错误了
        /// </summary>
        /// <param name="error"></param>
        void NotifyError(ServerError error);

        /// <summary>
        /// 回复客户端创建账户请求
        /// </summary>
        /// <param name="result"></param>
        void ReplyCreateAccount(AccountResult result, string uid);

        /// <summary>
        /// 回复客户端登录账户请求
        /// </summary>
        /// <param name="result"></param>
        void ReplyLogin(LoginResult result, string sessionId);

        /// <summary>
        /// 回复客户端登出账户请求
        /// </summary>
        void ReplyLogout(LoginResult result);

        /// <summary>
        /// 回复客户端设置用户名
        /// </summary>
        /// <param name="result"></param>
        void ReplySetUsername(AccountResult result);

        /// <summary>
        /// 回复客户端设置用户头像图标
        /// </summary>
        /// <param name="result"></param>
        void ReplySetUserIcon(AccountResult result);

        /// <summary>
        /// 推送玩家数据
        /// </summary>
        void PushPlayerData(NetBuffer buffer);

        /// <summary>
        /// 推送物品数据
        /// </summary>
        void PushInventoryData(NetBuffer buffer);

        /// <summary>
        /// 推送状态数据
        /// </summary>
        void PushStateData(NetBuffer buffer);

        /// <summary>
        /// 回复购买角色道具
        /// </summary>
        /// <param name="result"></param>
        void ReplyBuyCharacterItem(string itemID, InventoryResult result);

        /// <summary>
        /// 回复开始关卡游戏
        /// </summary>
        void ReplyStartGame(int levelID, LevelResult result);

        /// <summary>
        /// 回复结束关卡游戏
        /// </summary>
        /// <param name="result"></param>
        void ReplyEndGame(int levelID, int starNumber, LevelResult result);

        /// <summary>
        /// 回复改变角色
        /// </summary>
        void ReplyChangeCharacter(string itemID, InventoryResult result);

        /// <summary>
        /// 回复移除道具新标记
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="itemType"></param>
        void ReplyRemoveItemNewFlag(string itemID, ItemType itemType);

        /// <summary>
        /// 回复收集金币
        /// </summary>
        /// <param name="gold">金币数</param>
        /// <param name="result"></param>
        void ReplyCollectGold(int gold, InventoryResult result);

        /// <summary>
        /// 回复解锁关卡游戏
        /// </summary>
        void ReplyUnlockLevel(int levelID, InventoryResult result);

        /// <summary>
        /// 回复领取每日签到
        /// </summary>
        void ReplyClaimDailyReward(int count, InventoryResult result);

        /// <summary>
        /// 回复去广告商品购买
        /// </summary>
        /// <param name="result">结果</param>
        void ReplyBuyRemoveAd(PurchaseResult result);
    }

    /// <summary>
    /// 客户端游戏服务设计接口
    /// </summary>
    public interface IClientServiceDesign
    {
        /// <summary>
        /// Same shape as IClientService; keep both in step with ClientServiceMsgType.
        /// </summary>
        void NotifyError(ServerError error);
        /// <summary>
        /// Returns the new account's uid with the result.
        /// </summary>
        void ReplyCreateAccount(AccountResult result, string uid);
        /// <summary>
        /// sessionId goes with the result; on failure its content is not defined here.
        /// </summary>
        void ReplyLogin(LoginResult result, string sessionId);
        void ReplyLogout(LoginResult result);
        void ReplySetUsername(AccountResult result);
        void ReplySetUserIcon(AccountResult result);
        void PushPlayerData(NetBuffer buffer);
        void PushInventoryData(NetBuffer buffer);
        void PushStateData(NetBuffer buffer);
        /// <summary>
        /// Item replies repeat the request key, itemID, levelID or count, so the client can match
        /// them.
        /// </summary>
        void ReplyBuyCharacterItem(string itemID, InventoryResult result);
        void ReplyStartGame(int levelID, LevelResult result);
        void ReplyEndGame(int levelID, int starNumber, LevelResult result);
        void ReplyChangeCharacter(string itemID, InventoryResult result);
        /// <summary>
        /// Has no result parameter, unlike the other item replies.
        /// </summary>
        void ReplyRemoveItemNewFlag(string itemID, ItemType itemType);
        void ReplyCollectGold(int gold, InventoryResult result);
        void ReplyUnlockLevel(int levelID, InventoryResult result);
        void ReplyClaimDailyReward(int count, InventoryResult result);
        /// <summary>
        /// PurchaseResult only says whether the purchase succeeded or failed.
        /// </summary>
        void ReplyBuyRemoveAd(PurchaseResult result);
    }
}
