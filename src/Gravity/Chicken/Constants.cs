namespace Gravity.Chicken
{
    /// <summary>
    /// 账户结果
    /// </summary>
    public enum AccountResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效参数
        /// </summary>
        InvalidArgument,
        /// <summary>
        /// 无效账户ID
        /// </summary>
        InvalidAccountID,
        /// <summary>
        /// 无效账户密码
        /// </summary>
        InvalidAccountPassword,
        /// <summary>
        /// 账户已存在
        /// </summary>
        AccountAlreadyExists,
        /// <summary>
        /// 无效用户名
        /// </summary>
        InvalidUsername,
        /// <summary>
        /// 无效图片PNG编码
        /// </summary>
        InvalidIcon,
        /// <summary>
        /// 无效的推送ID
        /// </summary>
        InvalidDeviceToken,
        /// <summary>
        /// 无效的平台
        /// </summary>
        InvalidPlatform,
        /// <summary>
        /// 无效的渠道ID
        /// </summary>
        InvalidChannelID,
        /// <summary>
        /// 无效的平台信息
        /// </summary>
        InvalidPlatformInfo,
        /// <summary>
        /// 需要在线
        /// </summary>
        NeedOnline,
    }

    /// <summary>
    /// 广告类型
    /// </summary>
    public enum AdCategory
    {
        /// <summary>
        /// 无类型
        /// </summary>
        None,
        /// <summary>
        /// 解锁关卡
        /// </summary>
        UnlockLevel,
        /// <summary>
        /// 复活
        /// </summary>
        Revive,
        /// <summary>
        /// 结束界面奖励
        /// </summary>
        Reward,
        /// <summary>
        /// 关卡失败
        /// </summary>
        LevelFail,
        /// <summary>
        /// 关卡成功
        /// </summary>
        LevelSuccess,
        /// <summary>
        /// 切后台
        /// </summary>
        BackGame,
        /// <summary>
        /// 每日签到
        /// </summary>
        DailyReward,
        /// <summary>
        /// 暂停游戏
        /// </summary>
        PauseGame,
        /// <summary>
        /// 退出游戏
        /// </summary>
        ExitGame,
        /// <summary>
        /// 开启游戏
        /// </summary>
        GameSplash,
        /// <summary>
        /// 主菜单动态banner
        /// </summary>
        MainMenuBanner,
    }

    /// <summary>
    /// 广告播放结果
    /// </summary>
    public enum AdsItemSate
    {
        /// <summary>
        /// 未达到最大观看次数，处于倒计时状态。
        /// </summary>
        CountDown,
        /// <summary>
        /// 倒计时完成，可进行广告播放。
        /// </summary>
        CountDownComplete,
        /// <summary>
        /// 达到最大观看次数。
        /// </summary>
        Finish,
    }

    /// <summary>
    /// 开始游戏弹窗。
    /// </summary>
    [System.Flags]
    public enum BeginGamePopItem
    {
        /// <summary>
        /// 无。
        /// </summary>
        None,
        /// <summary>
        /// VIP。
        /// </summary>
        VIPPopItem = 1 << 0,
        /// <summary>
        /// 公告。
        /// </summary>
        NoticePopItem = 1 << 1,
        /// <summary>
        /// 签到。
        /// </summary>
        SignInPopItem = 1 << 2,
    }

    /// <summary>
    /// 购买体力类型
    /// </summary>
    public enum BuyStaminaType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 增加体力值
        /// </summary>
        Stamina,
        /// <summary>
        /// 增加体力上限
        /// </summary>
        StaminaLimit,
    }

    /// <summary>
    /// 云服务结果
    /// </summary>
    public enum CloudStorageResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效启动参数
        /// </summary>
        InvalidArgument,
        /// <summary>
        /// 无效文档哈希
        /// </summary>
        InvalidHash,
        /// <summary>
        /// 无效文档版本
        /// </summary>
        InvalidVersion,
        /// <summary>
        /// 无效文档补丁
        /// </summary>
        InvalidPatch,
    }

    /// <summary>
    /// 货币类型
    /// </summary>
    public enum CurrencyType
    {
        /// <summary>
        /// 金币
        /// </summary>
        Gold,
        /// <summary>
        /// 钻石
        /// </summary>
        Diamond,
        /// <summary>
        /// 人民币
        /// </summary>
        CNY,
        /// <summary>
        /// 灵魂
        /// </summary>
        Soul,
    }

    /// <summary>
    /// 每日签到结果。
    /// </summary>
    public enum DailyRewardResult
    {
        /// <summary>
        /// 成功。
        /// </summary>
        Success,
        /// <summary>
        /// 已经领取过。
        /// </summary>
        AlreadyClaimed,
        /// <summary>
        /// 签到破损。
        /// </summary>
        SignBroken,
        /// <summary>
        /// B类型广告完
        /// </summary>
        TypeBSuccess,
        /// <summary>
        /// 需要在线。
        /// </summary>
        NeedOnline,
    }

    /// <summary>
    /// 客户端运行设备平台
    /// </summary>
    public enum DevicePlatform
    {
        /// <summary>
        /// 安卓
        /// </summary>
        Android,
        /// <summary>
        /// 苹果
        /// </summary>
        iOS,
    }

    /// <summary>
    /// 好友请求通知状态
    /// </summary>
    public enum FriendNotificationState
    {
        /// <summary>
        /// 无状态
        /// </summary>
        None,
        /// <summary>
        /// 已接收请求
        /// </summary>
        Received,
        /// <summary>
        /// 接受请求
        /// </summary>
        Accepted,
        /// <summary>
        /// 拒绝请求
        /// </summary>
        Rejected,
        /// <summary>
        /// 已删除
        /// </summary>
        Deleted,
    }

    /// <summary>
    /// 好友结果
    /// </summary>
    public enum FriendResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 无效好友ID
        /// </summary>
        InvalidFriendID,
        /// <summary>
        /// 无效通知ID
        /// </summary>
        InvalidNotificationID,
        /// <summary>
        /// 无效通知状态
        /// </summary>
        InvalidNotificationState,
        /// <summary>
        /// 已经是好友关系了
        /// </summary>
        AlreadyBeenFriends,
    }

    /// <summary>
    /// 抽蛋结果
    /// </summary>
    public enum GachaboxResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效扭蛋机类型
        /// </summary>
        InvalidGachaboxType,
        /// <summary>
        /// 无效道具类型
        /// </summary>
        InvalidItemType,
        /// <summary>
        /// 无效道具ID
        /// </summary>
        InvalidItemID,
        /// <summary>
        /// 无效数量
        /// </summary>
        InvalidAmount,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble,
        /// <summary>
        /// 需要在线
        /// </summary>
        NeedOnline,
        /// <summary>
        /// 已经倒计时
        /// </summary>
        AlreadyCountdown,
        /// <summary>
        /// 其他道具已经倒计时
        /// </summary>
        OtherItemCountdown,
        /// <summary>
        /// 已经倒计时完成
        /// </summary>
        AlreadyCountdownComplete,
    }

    /// <summary>
    /// 游戏关卡模式
    /// </summary>
    public enum GameLevelModeType
    {
        /// <summary>
        /// 剧情模式
        /// </summary>
        StoryMode,
        /// <summary>
        /// 无尽X模式
        /// </summary>
        EndlessMode,
        /// <summary>
        /// 引导模式
        /// </summary>
        TutorialModel,

        /// <summary>
        /// 错误类型
        /// </summary>
        None
    }

    /// <summary>
    /// 游戏状态结果
    /// </summary>
    public enum GameStateResult
    {
        /// <summary>
        /// Success is the first member, so it is also the default value of a GameStateResult.
        /// </summary>
        Success,
        /// <summary>
        /// General failure with no more detailed reason.
        /// </summary>
        Failed,
        /// <summary>
        /// The level sent through SetPlayerLevel was rejected.
        /// </summary>
        InvalidPlayerLevel,

    }

    /// <summary>
    /// 领取礼品结果
    /// </summary>
    public enum GiftResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效兑换码
        /// </summary>
        InvalidCode,
        /// <summary>
        /// 兑换码过期
        /// </summary>
        ExpiredCode,
        /// <summary>
        /// 已经兑换过了
        /// </summary>
        AlreadyRedeemed,
        /// <summary>
        /// 需要在线
        /// </summary>
        NeedOnline,
    }

    /// <summary>
    /// 成长道具类型
    /// </summary>
    public enum GrowthItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 角色
        /// </summary>
        Role,
        /// <summary>
        /// 武器
        /// </summary>
        Weapon,
        /// <summary>
        /// 附件
        /// </summary>
        Equipment,
        /// <summary>
        /// 宠物
        /// </summary>
        Pet
    }

    /// <summary>
    /// 体力购买结果
    /// </summary>
    [Gravity.ExcelSerializer.IgnoreEnumValidation]
    public enum HeartResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效商品
        /// </summary>
        InvalidShopItem,
        /// <summary>
        /// 无效物品ID
        /// </summary>
        InvalidItemID,
        /// <summary>
        /// 无效物品数量
        /// </summary>
        InvalidAmount,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble,
        /// <summary>
        /// 体力不足
        /// </summary>
        NotEnoughHeart,
        /// <summary>
        /// 达到容器最大上限
        /// </summary>
        ReachMaxContainerCapacity,
        /// <summary>
        /// 购买体力达到每日上限
        /// </summary>
        ReachHeartDailyBuyMaxNumber,
        /// <summary>
        /// 购买体力容器上限达到每日上限
        /// </summary>
        ReachContainerDailyBuyMaxNumber
    }

    /// <summary>
    /// 背包操作结果
    /// </summary>
    [Gravity.ExcelSerializer.IgnoreEnumValidation]
    public enum InventoryResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效实例ID
        /// </summary>
        InvalidInstanceID,
        /// <summary>
        /// 无效物品类型
        /// </summary>
        InvalidItemType,
        /// <summary>
        /// 无效物品ID
        /// </summary>
        InvalidItemID,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble,
        /// <summary>
        /// 无效支付
        /// </summary>
        InvalidPayment,
        /// <summary>
        /// 观看广告结果未成功
        /// </summary>
        ViewAdFail
    }

    /// <summary>
    /// 道具类型
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 货币
        /// </summary>
        Currency,
        /// <summary>
        /// 角色
        /// </summary>
        Character,
    }

    /// <summary>
    /// KPI相关类型枚举
    /// </summary>
    public enum KPICategory
    {
        /// <summary>
        /// 游戏行为
        /// </summary>
        Game = 0,

        /// <summary>
        /// 关卡
        /// </summary>
        Level = 1,

        /// <summary>
        /// 人物
        /// </summary>
        Character = 2,

        /// <summary>
        /// 克隆体
        /// </summary>
        Pet = 3,

        /// <summary>
        /// 武器
        /// </summary>
        Weapon = 4,

        /// <summary>
        /// 附件
        /// </summary>
        Equipment = 5,

        /// <summary>
        /// 碎片
        /// </summary>
        Fragment = 6,

        /// <summary>
        /// 福袋
        /// </summary>
        Gachabox = 7,

        /// <summary>
        /// 商店
        /// </summary>
        Shop = 8,

        /// <summary>
        /// 玩家
        /// </summary>
        Player = 9
    }

    /// <summary>
    /// KPI目标完成条件枚举
    /// </summary>
    public enum KPICompleteFunction
    {
        /// <summary>
        /// Never and Always sit at the two ends; the comparison members lie between them. Move none
        /// of them, because stored values depend on each member's position.
        /// </summary>
        Never,
        /// <summary>
        /// Compares the current value with the target in the order Less, LessEqual, Greater,
        /// GreaterEqual.
        /// </summary>
        Less,
        LessEqual,
        Greater,
        GreaterEqual,
        /// <summary>
        /// Equal and NotEqual are exact matches, so a value that passes the target is not counted
        /// as Equal.
        /// </summary>
        Equal,
        NotEqual,
        /// <summary>
        /// Always counts as completed whatever the value.
        /// </summary>
        Always
    }

    /// <summary>
    /// KPI目标类型枚举
    /// </summary>
    [Gravity.ExcelSerializer.IgnoreEnumValidation]
    public enum KPIType
    {
        /// <summary>
        /// 参见BuyRubleCount
        /// </summary>
        BuyRubleCount,

        /// <summary>
        /// 完成指定关卡至少N星
        /// </summary>
        LevelStarCount,

        /// <summary>
        /// 使用加速区间N次
        /// </summary>
        AcclerationZoneTimes,

        /// <summary>
        /// 扫荡N次
        /// </summary>
        AddMopUpLimit,

        /// <summary>
        /// 任意克隆体升级N次
        /// </summary>
        AnyPetUpgradeCount,

        /// <summary>
        /// 任意克隆体升至N级
        /// </summary>
        AnyPetUpgradeTo,

        /// <summary>
        /// 任意角色升级N次
        /// </summary>
        AnyRoleUpgradeCount,

        /// <summary>
        /// 任意角色升至N级
        /// </summary>
        AnyRoleUpgradeTo,

        /// <summary>
        /// 任意角色升星N次
        /// </summary>
        AnyRoleUpStarCount,

        /// <summary>
        /// 任意角色升至N星
        /// </summary>
        AnyRoleUpStarTo,

        /// <summary>
        /// 参见AccumulativeAutoBrokenCrate
        /// </summary>
        AutoBrokenCrate,

        /// <summary>
        /// 无尽X击败历史最高分N次
        /// </summary>
        BeyondEndlessBestScore,

        /// <summary>
        /// 加速累计破坏N宝箱
        /// </summary>
        BoostBrokenCrate,

        /// <summary>
        /// 加速累计破坏N障碍物
        /// </summary>
        BoostBrokenObstacle,

        /// <summary>
        /// 加速累计移动N距离 
        /// </summary>
        BoostDistance,

        /// <summary>
        /// 加速累计持续N时间
        /// </summary>
        BoostDuration,

        /// <summary>
        /// 加速累计杀死N敌人
        /// </summary>
        BoostKillEnemy,

        /// <summary>
        /// 购买至少N钻石
        /// </summary>
        BuyRubleTime,

        /// <summary>
        /// 破坏N宝箱
        /// </summary>
        BrokenCrate,

        /// <summary>
        /// 破坏N障碍物
        /// </summary>
        BrokenObstacle,

        /// <summary>
        /// 被城市中弹簧弹飞至少N次
        /// </summary>
        BumperTimes,

        /// <summary>
        /// 在商店中购买N次任意消耗型道具
        /// </summary>
        BuyAnyShopConsumeProp,

        /// <summary>
        /// 体力购买N次
        /// </summary>
        BuyStaminaOnce,

        /// <summary>
        /// 单局游戏收集N宝箱
        /// </summary>
        BuyHeartCount,

        /// <summary>
        /// 当前N金币
        /// </summary>
        Coin,

        /// <summary>
        /// 通过金币热跑累计持续N时间
        /// </summary>
        CoinFeverTime,

        /// <summary>
        /// 单局游戏收集N金币
        /// </summary>
        CollectCoin,

        /// <summary>
        /// 单局游戏收集N符文
        /// </summary>
        CollectRunes,

        /// <summary>
        /// 保持N次连击
        /// </summary>
        ComboNumber,

        /// <summary>
        /// 当前移动N距离
        /// </summary>
        Distance,

        /// <summary>
        /// 当前N狗粮
        /// </summary>
        DogFood,

        /// <summary>
        /// 完成N成就任务
        /// </summary>
        DoneAchievementTaskCount,

        /// <summary>
        /// 完成任意角色无尽模式关卡N次
        /// </summary>
        DoneEndlessLevelCount,

        /// <summary>
        /// 完成角色个人剧情关卡
        /// </summary>
        DoneSomeOneStoryLevel,

        /// <summary>
        /// 参见DoneStoryLevelCount
        /// </summary>
        DoneStoryLevelCount,

        /// <summary>
        /// 单局游戏获得N三星
        /// </summary>
        DoneThreeStarCount,

        /// <summary>
        /// 无尽X曾经击败历史最高分
        /// </summary>
        EndlessGetScore,

        /// <summary>
        /// 无尽X单局钻石到达N
        /// </summary>
        EndlessGetDiamond,

        /// <summary>
        /// 单局进入过N次金币热跑
        /// </summary>
        EnterFeverTimes,

        /// <summary>
        /// 装备任意附件N次
        /// </summary>
        EquipOneEquipment,

        /// <summary>
        /// 拥有N好友
        /// </summary>
        FriendCountTo,

        /// <summary>
        /// 累计获得N个武器
        /// </summary>
        GetWeaponCount,

        /// <summary>
        /// 能够赠送好友N次体力
        /// </summary>
        GetFriendGiveStaminaCount,

        /// <summary>
        /// 累计领取好友赠送的N次体力
        /// </summary>
        GetFriendRewardCount,

        /// <summary>
        /// 累计获得N个宠物碎片
        /// </summary>
        GetPetFragmentCount,

        /// <summary>
        /// 累计获得N个角色
        /// </summary>
        GetRoleCount,

        /// <summary>
        /// 任意角色升星时获取碎片
        /// </summary>
        GetRoleUpStarFragment,

        /// <summary>
        /// 无尽X单局金币收集到N
        /// </summary>
        GetSomeCountCoinInEndless,

        /// <summary>
        /// 累计赠送N好友赠送体力
        /// </summary>
        GiveFriendStaminaCount,

        /// <summary>
        /// 到达终点
        /// </summary>
        GoalZone,

        /// <summary>
        /// 点击前往商店中任意道具
        /// </summary>
        GoToShopBuyAnyItem,

        /// <summary>
        /// 累计邀请N次成功
        /// </summary>
        InviteFriendSuccessCount,

        /// <summary>
        /// 杀死N个Boss敌方士兵
        /// </summary>
        KillBossEnemy,

        /// <summary>
        /// 杀死N个放弹机器
        /// </summary>
        KillDefender,

        /// <summary>
        /// 杀死N个发射机器
        /// </summary>
        KillRushEnemy_S,

        /// <summary>
        /// 杀死N个专家敌方士兵
        /// </summary>
        KillEliteEnemy,

        /// <summary>
        /// 单局游戏杀死N敌人
        /// </summary>
        KillEnemy,

        /// <summary>
        /// 杀死N个空军敌方士兵
        /// </summary>
        KillFlyingEnemy,

        /// <summary>
        /// 杀死N个海军敌方士兵
        /// </summary>
        KillNavagationEnemy,

        /// <summary>
        /// 杀死N个步兵敌方士兵
        /// </summary>
        KillNormalEnemy,

        /// <summary>
        /// 累计投币获得N个附件
        /// </summary>
        LotteryOneEquipment,

        /// <summary>
        /// 累计投币获得任意宠物N次
        /// </summary>
        LotteryOnePet,

        /// <summary>
        /// 单局游戏拾取磁铁N个
        /// </summary>
        MagnetDuration,

        /// <summary>
        /// 参见CountCoin
        /// </summary>
        None,

        /// <summary>
        /// 精英轮盘N次
        /// </summary>
        OpenAdvancedLottery,

        /// <summary>
        /// 任意轮盘N次
        /// </summary>
        OpenAnyLottery,

        /// <summary>
        /// 高级轮盘N次
        /// </summary>
        OpenMiddleLottery,

        /// <summary>
        /// 普通轮盘N次
        /// </summary>
        OpenNormalLottery,

        /// <summary>
        /// 单局游戏中无损失收集N金币
        /// </summary>
        PerfectCollection,

        /// <summary>
        /// N次连击未损杀敌
        /// </summary>
        PerfectComboKillEnemy,

        /// <summary>
        /// 无尽X无损失击杀敌人N个
        /// </summary>
        PerfectKillEnemy,

        /// <summary>
        /// 达到N级
        /// </summary>
        PlayerLevelTo,

        /// <summary>
        /// 持有N金币
        /// </summary>
        PlayerCoinCount,

        /// <summary>
        /// 当前N分
        /// </summary>
        Score,

        /// <summary>
        /// 通过积分热跑累计存在至少N时间
        /// </summary>
        ScoreFeverTime,

        /// <summary>
        /// 单局游戏拾取护盾N个
        /// </summary>
        ShiledDuration,

        /// <summary>
        /// 侧绕N次障碍物
        /// </summary>
        SideOverObstacle,

        /// <summary>
        /// 累计通关角色剧情关卡N个
        /// </summary>
        StoryLevelTo,

        /// <summary>
        /// 参见TimeTicks
        /// </summary>
        TimeTicks,

        /// <summary>
        /// 单局游戏使用磁铁N个
        /// </summary>
        UseMagnetEffect,

        /// <summary>
        /// 单局游戏使用复活道具N个
        /// </summary>
        UseReviveEffect,

        /// <summary>
        /// 单局游戏使用护盾N个
        /// </summary>
        UseShieldEffect,

        /// <summary>
        /// 参见Activity
        /// </summary>
        Activity,

        /// <summary>
        /// 参见Achievement
        /// </summary>
        AchievementActivity,

        /// <summary>
        /// 累计懒惰士兵杀死放弹器1次
        /// </summary>
        RemoteKillDefender,

        /// <summary>
        /// 累计懒惰士兵杀死平民N次
        /// </summary>
        RemoteKillNormalEnemy,

        /// <summary>
        /// 加速区间累计破坏N宝箱
        /// </summary>
        AccumulativeBoostBrokenCrate,

        /// <summary>
        /// 加速区间累计破坏N障碍物
        /// </summary>
        AccumulativeBoostBrokenObstacle,

        /// <summary>
        /// 加速区间累计移动N距离 
        /// </summary>
        AccumulativeBoostDistance,

        /// <summary>
        /// 加速区间累计持续N时间
        /// </summary>
        AccumulativeBoostDuration,

        /// <summary>
        /// 加速区间累计杀死N敌人
        /// </summary>
        AccumulativeBoostKillEnemy,

        /// <summary>
        /// 累计破坏N宝箱
        /// </summary>
        AccumulativeBrokenCrate,

        /// <summary>
        /// 累计破坏N障碍物
        /// </summary>
        AccumulativeBrokenObstacle,

        /// <summary>
        /// 累计被城市中弹簧弹飞N次
        /// </summary>
        AccumulativeBumperTimes,

        /// <summary>
        /// 当前N金币
        /// </summary>
        AccumulativeCoin,

        /// <summary>
        /// 通过金币热跑累计持续N时间
        /// </summary>
        AccumulativeCoinFeverTime,

        /// <summary>
        /// 累计收集大型金币N枚
        /// </summary>
        AccumulativeCollectBigCoin,

        /// <summary>
        /// 累计收集N金币
        /// </summary>
        AccumulativeCollectCoin,

        /// <summary>
        /// 累计吸取N金币
        /// </summary>
        AccumulativeCollectCoinMagnet,

        /// <summary>
        /// 累计收集特效N个
        /// </summary>
        AccumulativeCollectEffect,

        /// <summary>
        /// 累计收集金币N枚
        /// </summary>
        AccumulativeCollectGoldCoin,

        /// <summary>
        /// 当前N分
        /// </summary>
        AccumulativeCollectScore,

        /// <summary>
        /// 通过积分热跑累计存在至少N时间
        /// </summary>
        AccumulativeCollectScoreFeverTime,

        /// <summary>
        /// 累计吸取N积分
        /// </summary>
        AccumulativeCollectScoreMagnet,

        /// <summary>
        /// 累计收集宝箱N个
        /// </summary>
        AccumulativeCollectTreasure,

        /// <summary>
        /// 保持N次连击
        /// </summary>
        AccumulativeComboNumber,

        /// <summary>
        /// 当前移动N距离
        /// </summary>
        AccumulativeDistance,

        /// <summary>
        /// 累计单局进入过N次金币热跑
        /// </summary>
        AccumulativeEnterFeverTimes,

        /// <summary>
        /// 巨人区间累计破坏N宝箱
        /// </summary>
        AccumulativeGiantBrokenCrate,

        /// <summary>
        /// 巨人区间累计破坏N障碍物
        /// </summary>
        AccumulativeGiantBrokenObstacle,

        /// <summary>
        /// 巨人区间累计杀死N敌人
        /// </summary>
        AccumulativeGiantKillEnemy,

        /// <summary>
        /// 累计滑铲N次
        /// </summary>
        AccumulativeGlideGroundTimes,

        /// <summary>
        /// 累计杀死N个Boss敌方士兵
        /// </summary>
        AccumulativeKillBossEnemy,

        /// <summary>
        /// 累计杀死N个放弹机器
        /// </summary>
        AccumulativeKillDefender,

        /// <summary>
        /// 累计杀死N个专家敌方士兵
        /// </summary>
        AccumulativeKillEliteEnemy,

        /// <summary>
        /// 累计击杀敌人N个
        /// </summary>
        AccumulativeKillEnemy,

        /// <summary>
        /// 累计杀死N个空军敌方士兵
        /// </summary>
        AccumulativeKillFlyingEnemy,

        /// <summary>
        /// 累计杀死N个海军敌方士兵
        /// </summary>
        AccumulativeKillNavagationEnemy,

        /// <summary>
        /// 累计杀死N个步兵敌方士兵
        /// </summary>
        AccumulativeKillNormalEnemy,

        /// <summary>
        /// 累计杀死N个发射机器
        /// </summary>
        AccumulativeRemoteKillDefender,

        /// <summary>
        /// 累计懒惰士兵杀死平民N次
        /// </summary>
        AccumulativeRemoteKillNormalEnemy,

        /// <summary>
        /// 累计无尽X无损失收集N金币
        /// </summary>
        AccumulativePerfectCollection,

        /// <summary>
        /// 累计N次连击未损杀敌
        /// </summary>
        AccumulativePerfectComboKillEnemy,

        /// <summary>
        /// 累计无尽X无损失击杀敌人N个
        /// </summary>
        AccumulativePerfectKillEnemy,

        /// <summary>
        /// 当前N分
        /// </summary>
        AccumulativeScore,

        /// <summary>
        /// 通过积分热跑累计存在至少N时间
        /// </summary>
        AccumulativeScoreFeverTime,

        /// <summary>
        /// 护盾区间累计存在至少N时间
        /// </summary>
        AccumulativeShiledDuration,

        /// <summary>
        /// 累计侧绕障碍物N次
        /// </summary>
        AccumulativeSideOverObstacle,

        /// <summary>
        /// 累计生存时间N
        /// </summary>
        AccumulativeTimeTicks,

        /// <summary>
        /// 使用N次巨人效果
        /// </summary>
        AccumulativeUseGaintEffect,

        /// <summary>
        /// 使用N次磁铁效果
        /// </summary>
        AccumulativeUseMagnetEffect,

        /// <summary>
        /// 使用N次复活效果
        /// </summary>
        AccumulativeUseReviveEffect,

        /// <summary>
        /// 使用N次护盾效果
        /// </summary>
        AccumulativeUseShieldEffect,

        /// <summary>
        /// 使用N次弹跳效果
        /// </summary>
        AccumulativeUseSpringEffect,

        /// <summary>
        /// 累计行走墙面N次
        /// </summary>
        AccumulativeWallRunTimes,

        /// <summary>
        /// 累计完成N个任务
        /// </summary>
        DoneAnyMissionCount,

        /// <summary>
        /// 累计完成N个剧情任务
        /// </summary>
        DoneStoryLineMissionCount,

        /// <summary>
        /// 累计完成N个日常任务
        /// </summary>
        DoneDailyMissionCount,

        /// <summary>
        /// 拥有N宠物
        /// </summary>
        GetPetCount,

        /// <summary>
        /// 拥有N附件
        /// </summary>
        GetAccessoryCount,

        /// <summary>
        /// 拥有N个S级碎片
        /// </summary>
        GetSGradePetCount,

        /// <summary>
        /// 合成宠物N次
        /// </summary>
        FragmentExchangePetCount,

        /// <summary>
        /// 装备宠物N次
        /// </summary>
        EquipOnePet,

        /// <summary>
        /// 购买N个特定礼包
        /// </summary>
        BuySomeShopPackage,

        /// <summary>
        /// 达到N名
        /// </summary>
        ReachEndlessRank,

        /// <summary>
        /// 超过历史赛季最高排名N次
        /// </summary>
        BeyondEndlessRankCount,

        /// <summary>
        /// 单局游戏使用技能N次
        /// </summary>
        UseSkillTimes,

        /// <summary>
        /// 累计使用技能N次
        /// </summary>
        AccumulativeUseSkillTimes,

        /// <summary>
        /// 购买N个道具中的增益类道具
        /// </summary>
        BuyBoostPowerUpItemCount,

        /// <summary>
        /// 无尽X开启无尽扭蛋机N次
        /// </summary>
        OpenEndlessGachaboxCount,

        /// <summary>
        /// 累计修改用户名N次
        /// </summary>
        ChangeUserNameCount,

        /// <summary>
        /// 累计进行2钻石单抽N次
        /// </summary>
        DailyDiamonDrawTimes,

        /// <summary>
        /// 当前终极钢炼等级为N级
        /// </summary>
        UpgradeZGLLevel,

        /// <summary>
        /// 当前终启晚间机等级为N级
        /// </summary>
        UpgradeZWJLevel,

        /// <summary>
        /// 当前神盾等级为N级
        /// </summary>
        UpgradeSTLevel,

        /// <summary>
        /// 当前圣血壁等级为N级
        /// </summary>
        UpgradeSXBLevel,

        /// <summary>
        /// 当前幽魂刃等级为N级
        /// </summary>
        UpgradeYQHLevel,

        /// <summary>
        /// 拥有任意一把武器达到N级
        /// </summary>
        AnyWeaponUpgradeLevelTo,

        /// <summary>
        /// 提升任意一把武器等级N次
        /// </summary>
        AnyWeaponUpgradeLevelCount,

        /// <summary>
        /// 拥有任意一把武器达到N星
        /// </summary>
        AnyWeaponEvolveTo,

        /// <summary>
        /// 提升任意一把武器星级N次
        /// </summary>
        AnyWeaponEvolveCount,

        /// <summary>
        /// 累计获得N个时装
        /// </summary>
        GetFashionCount,

        /// <summary>
        /// 累计获得N个帽子
        /// </summary>
        GetHatCount,

        /// <summary>
        /// 累计获得N个鞋子
        /// </summary>
        GetShoesCount,

        /// <summary>
        /// 累计获得N个背包
        /// </summary>
        GetBackpackCount,

        /// <summary>
        /// 累计购买N个任意礼包
        /// </summary>
        BuyPackageCount,

        /// <summary>
        /// 累计付费N次
        /// </summary>
        DoneAccumulatePaymentCount,

        /// <summary>
        /// 累计充值总额达N元
        /// </summary>
        AccumulativePaymentValue,

        /// <summary>
        /// 累计充值N次
        /// </summary>
        PaymentCount,

        /// <summary>
        /// 当前打滑N次
        /// </summary>
        SlideUnderObstacle,

        /// <summary>
        /// 当前闪躲N次
        /// </summary>
        JumpOverObstacle,

        /// <summary>
        /// 累计滑铲N次
        /// </summary>
        AccumulativeSlideUnderObstacle,

        /// <summary>
        /// 累计闪躲N次
        /// </summary>
        AccumulativeJumpOverObstacle
    }

    /// <summary>
    /// KPI目标值操作类型
    /// </summary>
    public enum KPIValueOperation
    {
        /// <summary>
        /// 累加值
        /// </summary>
        Add,

        /// <summary>
        /// 覆写值
        /// </summary>
        Overwrite,

        /// <summary>
        /// 取最大值
        /// </summary>
        OverTop
    }

    /// <summary>
    /// 天梯段位赛升段位结果。
    /// </summary>
    public enum LadderGroupUpResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,

        /// <summary>
        /// 失败
        /// </summary>
        Failed
    }

    /// <summary>
    /// 无尽天梯段位。
    /// </summary>
    public enum LadderTournamentGroup
    {
        /// <summary>
        /// 青铜5。
        /// </summary>
        Bronze5,
        /// <summary>
        /// 青铜4。
        /// </summary>
        Bronze4,
        /// <summary>
        /// 青铜3。
        /// </summary>
        Bronze3,
        /// <summary>
        /// 青铜2。
        /// </summary>
        Bronze2,
        /// <summary>
        /// 青铜1。
        /// </summary>
        Bronze1,

        /// <summary>
        /// 白银5。
        /// </summary>
        Silver5,
        /// <summary>
        /// 白银4。
        /// </summary>
        Silver4,
        /// <summary>
        /// 白银3。
        /// </summary>
        Silver3,
        /// <summary>
        /// 白银2。
        /// </summary>
        Silver2,
        /// <summary>
        /// 白银1。
        /// </summary>
        Silver1,

        /// <summary>
        /// 黄金5。
        /// </summary>
        Gold5,
        /// <summary>
        /// 黄金4。
        /// </summary>
        Gold4,
        /// <summary>
        /// 黄金3。
        /// </summary>
        Gold3,
        /// <summary>
        /// 黄金2。
        /// </summary>
        Gold2,
        /// <summary>
        /// 黄金1。
        /// </summary>
        Gold1,

        /// <summary>
        /// 白金5。
        /// </summary>
        Platinum5,
        /// <summary>
        /// 白金4。
        /// </summary>
        Platinum4,
        /// <summary>
        /// 白金3。
        /// </summary>
        Platinum3,
        /// <summary>
        /// 白金2。
        /// </summary>
        Platinum2,
        /// <summary>
        /// 白金1。
        /// </summary>
        Platinum1,

        /// <summary>
        /// 钻石5。
        /// </summary>
        Diamond5,
        /// <summary>
        /// 钻石4。
        /// </summary>
        Diamond4,
        /// <summary>
        /// 钻石3。
        /// </summary>
        Diamond3,
        /// <summary>
        /// 钻石2。
        /// </summary>
        Diamond2,
        /// <summary>
        /// 钻石1。
        /// </summary>
        Diamond1,

        /// <summary>
        /// 大师5。
        /// </summary>
        Master5,
        /// <summary>
        /// 大师4。
        /// </summary>
        Master4,
        /// <summary>
        /// 大师3。
        /// </summary>
        Master3,
        /// <summary>
        /// 大师2。
        /// </summary>
        Master2,
        /// <summary>
        /// 大师1。
        /// </summary>
        Master1,

        /// <summary>
        /// 宗师。
        /// </summary>
        Ace,
    }

    /// <summary>
    /// 无尽天梯排位。
    /// </summary>
    public enum LadderTournamentResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 无效天梯排位标记
        /// </summary>
        InvalidToken,
        /// <summary>
        /// 分数不足
        /// </summary>
        NoScore,
    }

    /// <summary>
    /// 关卡结果
    /// </summary>
    [Gravity.ExcelSerializer.IgnoreEnumValidation]
    public enum LevelResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效关卡ID
        /// </summary>
        InvalidLevelID,
        /// <summary>
        /// 无效数量
        /// </summary>
        InvalidCount,
        /// <summary>
        /// 上一章节未通关
        /// </summary>
        LockedLevelChapter,
        /// <summary>
        /// 上一关未通关
        /// </summary>
        LockedLevel,
        /// <summary>
        /// 挑战次数不足
        /// </summary>
        NotEnoughChallengeCount,
        /// <summary>
        /// 体力不足
        /// </summary>
        NotEnoughHeart,
        /// <summary>
        /// 星级总数不足
        /// </summary>
        NotEnoughStarNumber,
        /// <summary>
        /// 入场卷不足
        /// </summary>
        NotEnoughLevelTicket,
        /// <summary>
        /// 未开始游戏
        /// </summary>
        NotStarted,
        /// <summary>
        /// 已经达到最大挑战次数
        /// </summary>
        ChallengeCountReachMax,
        /// <summary>
        /// 提升挑战次数已经达到上限
        /// </summary>
        ResetChallengeCountReachUpperLimit,
        /// <summary>
        /// 已经解锁章节了
        /// </summary>
        ALreadyUnlockChapter,
        /// <summary>
        /// 无效章节ID
        /// </summary>
        InvalidChapterID,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble,
        /// <summary>
        /// 不使用付费解锁
        /// </summary>
        NotUsePayForUnlock,

    }

    /// <summary>
    /// 关卡视图类型。
    /// </summary>
    public enum LevelViewState
    {
        /// <summary>
        /// 通关。
        /// </summary>
        Completed,
        /// <summary>
        /// 已解锁。
        /// </summary>
        Unlocked,
        /// <summary>
        /// 看AD解锁。
        /// </summary>
        ViewAd,
        /// <summary>
        /// 未解锁。
        /// </summary>
        Lock,
    }

    /// <summary>
    /// 登录结果
    /// </summary>
    public enum LoginResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效参数
        /// </summary>
        InvalidArgument,
        /// <summary>
        /// 账户不存在
        /// </summary>
        AccountNotExists,
        /// <summary>
        /// 账户密码不匹配
        /// </summary>
        AccountPasswordNotMatch,
        /// <summary>
        /// 无效登录令牌
        /// </summary>
        InvalidLoginToken,
    }

    /// <summary>
    /// 登录类型
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        DeviceID,
        /// <summary>
        /// 账户名+密码
        /// </summary>
        GameAccount
    }

    /// <summary>
    /// 邮件内容类型
    /// </summary>
    public enum MailContentType
    {
        /// <summary>
        /// 富文本类型
        /// </summary>
        RichText,
        /// <summary>
        /// HTML内容
        /// </summary>
        Html,
        /// <summary>
        /// 使用Unity WWW类下载指定URL内的文本内容并加载
        /// </summary>
        URL
    }

    /// <summary>
    /// 邮件过期类型
    /// </summary>
    public enum MailExpireType
    {
        /// <summary>
        /// 从不过期
        /// </summary>
        Never,
        /// <summary>
        /// 执行邮件发送操作后过期
        /// </summary>
        AfterSend,
        /// <summary>
        /// 指定具体过期时间
        /// </summary>
        SpecifiedDateTime
    }

    /// <summary>
    /// 邮件阅读结果
    /// </summary>
    public enum MailResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效邮件ID
        /// </summary>
        InvalidMailID,
    }

    /// <summary>
    /// 邮件状态
    /// </summary>
    public enum MailState
    {
        /// <summary>
        /// 未读
        /// </summary>
        Unread,
        /// <summary>
        /// 已读
        /// </summary>
        Read,
        /// <summary>
        /// 已领取附件
        /// </summary>
        RewardClaimed,
    }

    /// <summary>
    /// 邮件类型
    /// </summary>
    public enum MailType
    {
        /// <summary>
        /// 系统邮件
        /// </summary>
        System,
        /// <summary>
        /// 用户邮件
        /// </summary>
        User,
    }

    /// <summary>
    /// 任务领取结果
    /// </summary>
    public enum MissionResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效任务ID
        /// </summary>
        InvalidMissionID,
        /// <summary>
        /// 任务未完成
        /// </summary>
        UncompletedMission,
        /// <summary>
        /// 已经领取过奖励了
        /// </summary>
        AlreadyClaimed,
        /// <summary>
        /// 需要玩家在线
        /// </summary>
        NeedOnline,
    }

    /// <summary>
    /// 任务状态
    /// </summary>
    public enum MissionState
    {
        /// <summary>
        /// 未完成
        /// </summary>
        Uncompleted,

        /// <summary>
        /// 已完成
        /// </summary>
        Completed,

        /// <summary>
        /// 已领取
        /// </summary>
        Claimed
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    public enum MissionType
    {
        /// <summary>
        /// 剧情任务
        /// </summary>
        Storyline,

        /// <summary>
        /// 关卡任务
        /// </summary>
        Level,

        /// <summary>
        /// 日常任务
        /// </summary>
        Daily,

        /// <summary>
        /// 星级任务
        /// </summary>
        Star,

        /// <summary>
        /// 活动任务
        /// </summary>
        Activity,
    }

    /// <summary>
    /// 月卡领取奖励结果。
    /// </summary>
    public enum MonthCardRewardResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 已经领取过
        /// </summary>
        AlreadyClaimed,
        /// <summary>
        /// 没有月卡。
        /// </summary>
        NoMonthCard,
        /// <summary>
        /// 需要玩家在线
        /// </summary>
        NeedOnline,
        /// <summary>
        /// 超时。
        /// </summary>
        Timeout,
    }

    /// <summary>
    /// 公告内容类型
    /// </summary>
    public enum NoticeboardContentType
    {
        /// <summary>
        /// 富文本类型
        /// </summary>
        RichText,
        /// <summary>
        /// HTML内容
        /// </summary>
        Html,
        /// <summary>
        /// 使用Unity WWW类下载指定URL内的文本内容并加载
        /// </summary>
        URL
    }

    /// <summary>
    /// 领取公告栏结果
    /// </summary>
    public enum NoticeboardResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效渠道ID
        /// </summary>
        InvalidChannelID
    }

    /// <summary>
    /// 弹窗领取按钮文字类型。
    /// </summary>
    public enum PopupBuyButtonText
    {
        /// <summary>
        /// 按价格显示。
        /// </summary>
        Normal,
        /// <summary>
        /// 显示为领取。
        /// </summary>
        Claim,
    }

    /// <summary>
    /// 弹窗领取按钮类型。
    /// </summary>
    public enum PopupBuyButtonType
    {
        /// <summary>
        /// 普通方式为传入的order。
        /// </summary>
        Normal,
        /// <summary>
        /// 额外发送作弊请求为cheat。
        /// </summary>
        Cheat,
    }

    /// <summary>
    /// 弹窗关闭按钮类型。
    /// </summary>
    public enum PopupCloseButtonType
    {
        /// <summary>
        /// 普通显示。
        /// </summary>
        Normal,
        /// <summary>
        /// 显示时有半透明卡片。
        /// </summary>
        Dim,
    }

    /// <summary>
    /// 弹窗触发条件。
    /// </summary>
    public enum PopupCondition
    {
        /// <summary>
        /// 无。
        /// </summary>
        None,
        /// <summary>
        /// 完成一关。
        /// </summary>
        ClearLevelSuccess,
        /// <summary>
        /// 进入角色界面。
        /// </summary>
        EnterRole,
        /// <summary>
        /// 进入宠物界面。
        /// </summary>
        EnterPet,
        /// <summary>
        /// 进入武器界面。
        /// </summary>
        EnterWeapon,
        /// <summary>
        /// 其他。
        /// </summary>
        Other,
    }

    /// <summary>
    /// 领取弹窗奖励结果。
    /// </summary>
    public enum PopupResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效渠道ID
        /// </summary>
        InvalidChannelID
    }

    /// <summary>
    /// 特权应答结果
    /// </summary>
    public enum PrivilegeResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 产品已购买
        /// </summary>
        AlreadyBought,
        /// <summary>
        /// 已经领取过奖励了
        /// </summary>
        AlreadyClaimed,
        /// <summary>
        /// 产品价格不足
        /// </summary>
        NotEnoughPrice,
        /// <summary>
        /// 未购买
        /// </summary>
        NotPurchased,
        /// <summary>
        /// 错误的内购ID
        /// </summary>
        InvalidRefID,
    }

    /// <summary>
    /// 礼包购买结果类型
    /// </summary>
    public enum PurchaseResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
    }

    /// <summary>
    /// 礼包购买类型
    /// </summary>
    public enum PurchaseType
    {
        /// <summary>
        /// 金币
        /// </summary>
        Gold,
        /// <summary>
        /// 人民币
        /// </summary>
        CNY,
        /// <summary>
        /// 广告
        /// </summary>
        Ad,
    }
    
    /// <summary>
    /// 提问结果
    /// </summary>
    public enum PutQuestionResult
    {
        /// <summary>
        /// 成功。
        /// </summary>
        Success,
        /// <summary>
        /// 无提问题
        /// </summary>
        NoQuestion,
        /// <summary>
        /// 非法提问
        /// </summary>
        InvalidID,
    }

    /// <summary>
    /// 排行榜查询结果
    /// </summary>
    public enum RankResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效分数
        /// </summary>
        InvalidScore,
        /// <summary>
        /// 无效排名数字
        /// </summary>
        InvalidRankIndex,
        /// <summary>
        /// 无效排名关卡积分
        /// </summary>
        InvalidLevelScore,
        /// <summary>
        /// 无效关卡积分消息
        /// </summary>
        InvalidLevelScoreMessage,
    }

    /// <summary>
    /// 移除道具新标记操作结果
    /// </summary>
    public enum RemoveItemNewFlagResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效ID
        /// </summary>
        InvalidID,
        /// <summary>
        /// 无效类型
        /// </summary>
        InvalidType
    }

    /// <summary>
    /// 回复弹窗结果
    /// </summary>
    public enum ReplyPopupResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 已支付
        /// </summary>
        AlreadyPay
    }

    /// <summary>
    /// 复活处理结果
    /// </summary>
    public enum ReviveResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 金币不足
        /// </summary>
        NotEnoughGold,
        /// <summary>
        /// 钻石不足
        /// </summary>
        NotEnoughRuble,
        /// <summary>
        /// 灵魂不足
        /// </summary>
        NotEnoughSoul,
        /// <summary>
        /// 失败
        /// </summary>
        Fail,
    }

    /// <summary>
    /// 战前挑选物品正确性结果
    /// </summary>
    public enum SelectionResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效实例ID
        /// </summary>
        InvalidInstanceID,
        /// <summary>
        /// 无效位置
        /// </summary>
        InvalidSlot,
        /// <summary>
        /// 无效武器
        /// </summary>
        InvalidWeapon,
        /// <summary>
        /// 存档通关进度不足，还未解锁该功能
        /// </summary>
        FeatureLocked,
        /// <summary>
        /// 已经选择过了
        /// </summary>
        AlreadySelected,
        /// <summary>
        /// 类型错误
        /// </summary>
        InvalidType,
        /// <summary>
        ///  不匹配
        /// </summary>
        NotMatch,
        /// <summary>
        /// 选择武器数量不足
        /// </summary>
        CountNotEnough
    }

    /// <summary>
    /// 服务器错误
    /// </summary>
    public enum ServerError
    {
        /// <summary>
        /// 未知原因
        /// </summary>
        None,

        /// <summary>
        /// 无效会话
        /// </summary>
        InvalidSession
    }

    /// <summary>
    /// 服务器运行模式
    /// </summary>
    public enum ServerMode
    {
        /// <summary>
        /// 运行在远程服务器
        /// </summary>
        RemoteServer,
        /// <summary>
        /// 运行在本地服务器
        /// </summary>
        LocalServer
    }

    /// <summary>
    /// 管理员服务器网络服务消息类型
    /// </summary>
    public enum ServerNetworkAdminServiceMsgType
    {
        /// <summary>
        /// Admin RPC codes are a separate set; they must not repeat any value used in the request
        /// enums.
        /// </summary>
        AdminRPC0 = 13126, // 管理员RPC命令0
        /// <summary>
        /// Numbered by index only; the enum gives no meaning for each command.
        /// </summary>
        AdminRPC1 = 62343, // 管理员RPC命令1
        /// <summary>
        /// A new admin command needs a new code that no other request uses.
        /// </summary>
        AdminRPC2 = 62151, // 管理员RPC命令2
    }

    /// <summary>
    /// 服务器网络服务消息
    /// </summary>
    public enum ServerNetworkServiceMsgType
    {
        /// <summary>
        /// The same code is CreateAccount in ServerServiceMsgType; both services share the account
        /// request codes.
        /// </summary>
        CreateAccount = 3795, // 创建账户请求
        /// <summary>
        /// Shared with ServerServiceMsgType.Login; keep both equal.
        /// </summary>
        Login = 47378, // 登入请求
        /// <summary>
        /// Shared with ServerServiceMsgType.Logout.
        /// </summary>
        Logout = 56275, // 登出请求
        /// <summary>
        /// Only this service has reconnect; it is answered by
        /// ClientNetworkServiceMsgType.ReplyReconnect.
        /// </summary>
        Reconnect = 50356, // 重连请求
        /// <summary>
        /// Answered with ReplyGetServerVersion and an int version code.
        /// </summary>
        GetServerVersion = 8152, // 请求服务器最新的版本号
        /// <summary>
        /// Shared with ServerServiceMsgType.SetUsername.
        /// </summary>
        SetUsername = 24157, // 重置用户名
        /// <summary>
        /// Shared with ServerServiceMsgType.SetUserIcon.
        /// </summary>
        SetUserIcon = 36278, // 设置用户头像图标
        /// <summary>
        /// Answered with a GameStateResult.
        /// </summary>
        SetPlayerLevel = 27444, // 设置玩家等级
        /// <summary>
        /// The device token is checked with AccountResult.InvalidDeviceToken.
        /// </summary>
        SetDeviceToken = 29208, // 设置推送令牌
        /// <summary>
        /// Sends PlatformInfo; it fails with InvalidPlatform, InvalidChannelID or
        /// InvalidPlatformInfo.
        /// </summary>
        SetPlatformInfo = 5729, // 设置统计信息
        /// <summary>
        /// Answered by PushAccountData, not by a Reply code.
        /// </summary>
        GetAccountData = 49181, // 获取账户数据
        /// <summary>
        /// Answered by PushGameStateData.
        /// </summary>
        GetGameStateData = 49799, // 获取游戏数据
        /// <summary>
        /// Answered by PushMailboxData.
        /// </summary>
        GetMailboxData = 16075, // 请求邮箱数据
        /// <summary>
        /// Answered by PushSocialData.
        /// </summary>
        GetSocialData = 50008, // 请求社会数据
        /// <summary>
        /// Answered by ReplyReadMail, which returns the mail ID with a MailResult.
        /// </summary>
        ReadMail = 38304, // 请求阅读邮件
        /// <summary>
        /// No client reply code is listed for this request.
        /// </summary>
        ClaimMailReward = 11975, // 领取邮件中包含的奖励
        /// <summary>
        /// Only IServerNetworkServiceDesign has this call; it is not in IServerNetworkService.
        /// </summary>
        StartLadderTournament = 13395, // 开始天梯赛
        /// <summary>
        /// Takes no arguments.
        /// </summary>
        GetLadderRank = 35230, // 获取分区天梯信息
        /// <summary>
        /// Sends a LadderTournamentGroup together with a start and end rank.
        /// </summary>
        GetLadderLeaderboard = 16623, // 获取天梯榜单
        /// <summary>
        /// The result arrives as a push message.
        /// </summary>
        GetNoticeboard = 3955, // 获取公告栏
        /// <summary>
        /// The outcome maps to GiftResult values such as ExpiredCode or AlreadyRedeemed.
        /// </summary>
        RedeemGift = 5964, // 兑换兑换码
        /// <summary>
        /// Answered by ReplySendServiceMail with a ServiceMailResult.
        /// </summary>
        SendServiceMail = 11426, // 发送客服邮件
        /// <summary>
        /// The result arrives as a push message.
        /// </summary>
        GetPopup = 54145, // 获取弹窗信息
        /// <summary>
        /// Answered by ReplyDownloadCloudDocument.
        /// </summary>
        DownloadCloudDocument = 1810, // 下载云文档
        /// <summary>
        /// Full upload; it may fail with InvalidHash or InvalidVersion.
        /// </summary>
        UploadCloudDocument = 16464, // 上传云文档
        /// <summary>
        /// Sends a patch; it may fail with InvalidPatch.
        /// </summary>
        SyncCloudDocument = 2737, // 同步云文档
    }

    /// <summary>
    /// 服务器游戏服务消息类型
    /// </summary>
    public enum ServerServiceMsgType
    {
        /// <summary>
        /// The account codes equal those in ServerNetworkServiceMsgType; change them in both places
        /// or neither.
        /// </summary>
        CreateAccount = 3795, // 创建账户请求
        Login = 47378, // 登录账户请求
        Logout = 56275, // 登出账户请求
        SetUsername = 24157, // 修改账户名称
        SetUserIcon = 36278, // 修改账户图标
        /// <summary>
        /// Answered by ClientServiceMsgType.PushPlayerData.
        /// </summary>
        GetPlayerData = 41605, // 获取玩家数据请求
        /// <summary>
        /// Answered by PushInventoryData.
        /// </summary>
        GetInventoryData = 18886, // 获取玩家背包数据请求
        /// <summary>
        /// Answered by PushStateData.
        /// </summary>
        GetStateData = 24355, // 获取玩家状态数据
        /// <summary>
        /// Answered by ReplyBuyCharacterItem with an InventoryResult.
        /// </summary>
        BuyCharacterItem = 58084, // 购买角色道具
        /// <summary>
        /// Ending a level that was never started is reported as LevelResult.NotStarted.
        /// </summary>
        StartGame = 60045, // 开始游戏
        /// <summary>
        /// Sends the level ID and the star count.
        /// </summary>
        EndGame = 21444, // 结束游戏
        /// <summary>
        /// Answered by ReplyChangeCharacter.
        /// </summary>
        ChangeCharacter = 32359, // 设置角色道具
        /// <summary>
        /// The reply carries no result code.
        /// </summary>
        RemoveItemNewFlag = 42760, // 移除道具新标记
        /// <summary>
        /// The gold amount is repeated in the reply.
        /// </summary>
        CollectGold = 43030, // 收集金币
        /// <summary>
        /// A failure is reported as an InventoryResult, not a LevelResult.
        /// </summary>
        UnlockLevel = 37975, // 解锁关卡
        /// <summary>
        /// Answered by ReplyClaimDailyReward.
        /// </summary>
        ClaimDailyReward = 20124, // 领取每日签到
        /// <summary>
        /// Answered by ReplyBuyRemoveAd with a PurchaseResult.
        /// </summary>
        BuyRemoveAd = 27413, // 购买去广告
    }

    /// <summary>
    /// 服务器邮件
    /// </summary>
    public enum ServiceMailResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 无效留言
        /// </summary>
        InvalidMessage,
        /// <summary>
        /// 无效内容
        /// </summary>
        InvalidContent,
    }

    /// <summary>
    /// 技能位置
    /// </summary>
    public enum SkillConfigPosition
    {
        /// <summary>
        ///  增强治疗
        /// </summary>
        A,
        /// <summary>
        /// 增益效果
        /// </summary>
        B,
        /// <summary>
        /// 辅助恢复
        /// </summary>
        C,
        /// <summary>
        /// 护盾
        /// </summary>
        D,
        /// <summary>
        /// 持续伤害
        /// </summary>
        E,
        /// <summary>
        /// 潜行
        /// </summary>
        F,
        /// <summary>
        /// 迟缓
        /// </summary>
        G,
    }

    /// <summary>
    /// 技能位置
    /// </summary>
    public enum SkillPosition
    {
        /// <summary>
        /// 第一技能
        /// </summary>
        FirstSkill,
        /// <summary>
        /// 第二技能
        /// </summary>
        SecondSkill,
        /// <summary>
        /// 第三技能
        /// </summary>
        ThirdSkill,
        /// <summary>
        /// 无效技能
        /// </summary>
        None
    }

    /// <summary>
    /// 系统事件类型
    /// </summary>
    public enum SystemEventType
    {
        /// <summary>
        /// 强制登出
        /// </summary>
        ForceLogout,
    }

    /// <summary>
    /// 教程应用结果
    /// </summary>
    public enum TutorialResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失败
        /// </summary>
        Fail
    }

    /// <summary>
    /// 观看广告出结果结果。
    /// </summary>
    public enum ViewAdResult
    {
        /// <summary>
        /// 完整播放广告。
        /// </summary>
        Finished,
        /// <summary>
        /// 提前跳过广告。
        /// </summary>
        Skipped,
        /// <summary>
        /// 播放器出现错误。
        /// </summary>
        Failed,
        /// <summary>
        /// 广告内容没有准备好。
        /// </summary>
        NotReady,
        /// <summary>
        /// 已经达到广告播放上限。
        /// </summary>
        AlreadyMaxViewCount,
        /// <summary>
        /// 已经观看广告。
        /// </summary>
        AlreadyViewAd,
    }
}
