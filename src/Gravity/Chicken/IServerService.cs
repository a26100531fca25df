namespace Gravity.Chicken
{
    /// <summary>
    /// 服务器游戏服务接口
    /// </summary>
    public interface IServerService
    {
        /// <summary>
        /// 创建账户
        /// </summary>
        /// <param name="username">账户登录名</param>
        /// <param name="password">账户密码</param>
        void CreateAccount(string username, string password); 

        /// <summary>
        /// 登录账户
        /// </summary>
        /// <param name="username">账户登录名</param>
        /// <param name="password">账户密码</param>
        void Login(string username, string password);

        /// <summary>
        /// 登出账户
        /// </summary>
        void Logout();

        /// <summary>
        /// 设置用户名
        /// </summary>
        /// <param name="username">账户登录名</param>
        void SetUsername(string username);

        /// <summary>
        /// 设置用户头像图标
        /// </summary>
        /// <param name="icon">账户登录图标</param>
        void SetUserIcon(string icon);

        /// <summary>
        /// 获取玩家信息
        /// </summary>
        void GetPlayerData();

        /// <summary>
        /// 获取当前背包信息
        /// </summary>
        void GetInventoryData();

        /// <summary>
        /// 获取存储信息
        /// 
        /// 每数据初始化时存储一次，玩家操作购物与解锁章节关卡存储一次数据
        /// </summary>
        void GetStateData();

        /// <summary>
        /// 购买角色道具
        /// </summary>
        /// <param name="itemID">道具ID</param>
        void BuyCharacterItem(string itemID);

        /// <summary>
        /// 开始关卡游戏
        /// </summary>
        void StartGame(int levelID);

        /// <summary>
        /// 结束关卡游戏
        /// </summary>
        /// <param name="levelID">关卡ID</param>
        /// <param name="starNumber">星级</param>
        void EndGame(int levelID, int starNumber);

        /// <summary>
        /// 改变角色
        /// </summary>
        /// <param name="itemID">角色道具ID</param>
        void ChangeCharacter(string itemID);

        /// <summary>
        /// 移除道具新标记
        /// </summary>
        /// <param name="itemID">道具ID</param>
        /// <param name="itemType">道具类型</param>
        void RemoveItemNewFlag(string itemID, ItemType itemType);

        /// <summary>
        /// 收集金币
        /// </summary>
        /// <param name="gold">金币数</param>
        void CollectGold(int gold);

        /// <summary>
        /// 解锁关卡游戏
        /// </summary>
        void UnlockLevel(int levelID);

        /// <summary>
        /// 领取每日签到
        /// </summary>
        /// <param name="count">签到时间计数</param>
        void ClaimDailyReward(int count);

        /// <summary>
        /// 购买去广告
        /// </summary>
        void BuyRemoveAd();
    }

    /// <summary>
    /// 服务器游戏服务设计接口
    /// </summary>
    public interface IServerServiceDesign
    {
        /// <summary>
        /// Same shape as IServerService; keep each signature matching it when a request changes.
        /// </summary>
        void CreateAccount(string username, string password);
        /// <summary>
        /// Reply is ReplyLogin, which carries a session ID string.
        /// </summary>
        void Login(string username, string password);
        void Logout();
        void SetUsername(string username);
        void SetUserIcon(string icon);
        void GetPlayerData();
        void GetInventoryData();
        /// <summary>
        /// The reply arrives as a PushStateData buffer.
        /// </summary>
        void GetStateData();
        /// <summary>
        /// The reply repeats itemID together with an InventoryResult.
        /// </summary>
        void BuyCharacterItem(string itemID);
        /// <summary>
        /// A failure comes back as a LevelResult in ReplyStartGame.
        /// </summary>
        void StartGame(int levelID);
        /// <summary>
        /// ReplyEndGame repeats levelID and starNumber so the client can tell which result it is.
        /// </summary>
        void EndGame(int levelID, int starNumber);
        void ChangeCharacter(string itemID);
        /// <summary>
        /// ReplyRemoveItemNewFlag carries no result code; it only repeats the item ID and type.
        /// </summary>
        void RemoveItemNewFlag(string itemID, ItemType itemType);
        /// <summary>
        /// ReplyCollectGold repeats gold with an InventoryResult.
        /// </summary>
        void CollectGold(int gold);
        void UnlockLevel(int levelID);
        /// <summary>
        /// count is the sign-in counter; it is repeated in the reply.
        /// </summary>
        void ClaimDailyReward(int count);
        /// <summary>
        /// The reply uses PurchaseResult, which has only Success and Failed.
        /// </summary>
        void BuyRemoveAd();
    }
}
