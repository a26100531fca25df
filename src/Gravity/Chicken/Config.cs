using System;
using UnityEngine;

namespace Gravity.Chicken
{
    /// <summary>
    /// Game-wide settings. Const values are compiled into callers, so changing one needs that code
    /// rebuilt; HeartRefillTime is static readonly and read at run time. BackButtonAdsP is a chance
    /// in 0..1. At 6 minutes per heart, refilling from 0 to MaxHeartCapacity 99 takes 594 minutes.
    /// NewWeaponComposeMessageDes takes one format argument and InShopIconDes takes three.
    /// string.Format throws FormatException when given fewer.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// 最大物品数量
        /// </summary>
        public const int MaxItemCount = 9999;

        /// <summary>
        /// 心每日可购买次数
        /// </summary>
        public const int MaxDailyHeartContainerBuyCount = 10;

        /// <summary>
        /// 最大体力值
        /// </summary>
        public const int MaxHeartCapacity = 99;

        /// <summary>
        /// 复活需要花费的人民币数量
        /// </summary>
        public const int ReviveCostCNY = 2;

        /// <summary>
        /// 复活需要的钻石数量
        /// </summary>
        public const int ReviveCostDiamond = 25;

        /// <summary>
        /// 复活需要的金币数量
        /// </summary>
        public const int ReviveCost = 0;

        /// <summary>
        /// 第一次死亡之后免费复活
        /// </summary>
        public const int FreeReviveLevel = 2;

        /// <summary>
        /// 最大冲关复活次数
        /// </summary>
        public const int StoryLevelReviveMaxCount = 30000;

        /// <summary>
        /// 连续抽取10次抽奖盒子
        /// </summary>
        public const int SequenceGachaBoxCount = 10;

        /// <summary>
        /// 最大技能配置数量
        /// </summary>
        public const int MaxSkillConfigCount = 7;

        /// <summary>
        /// 解锁碎片冲关的关卡号,结算时解锁
        /// </summary>
        public const int UnlockCrushStoryLevel = 8;

        /// <summary>
        /// 默认头像
        /// </summary>
        public const string defaultIcon = "Icon_juese_touxiang_1";

        /// <summary>
        /// 排位赛名次数列表
        /// </summary>
        public const int LadderGroupRankEnd = 49;

        /// <summary>
        /// 碎片最大堆叠数量
        /// </summary>
        public const int FragmentStackNumber = 10;

        /// <summary>
        /// 邮箱的最大容量
        /// </summary>
        public const int MaxMailCapacity = 30;

        /// <summary>
        /// 默认购买时间次数
        /// </summary>
        public const int DefaultHeartBuyCount = 3;

        /// <summary>
        /// 最大背包格子数量
        /// </summary>
        public const int MaxInventoryCellCount = 30;

        /// <summary>
        /// 炼金转换获取的金币数量
        /// </summary>
        public const int AlchemyGlodCost = 20;

        /// <summary>
        /// 64格背包使用容量
        /// </summary>
        public const int CostContainer = 45;

        /// <summary>
        /// 每日奖励周期
        /// </summary>
        public const int MaxDailyRewardDays = 7;

        /// <summary>
        /// 单局无尽最大使用奖池数量
        /// </summary>
        public const int MaxEndlessGachabox = 4;

        /// <summary>
        /// 每次开启盒子最多允许的数量
        /// </summary>
        public const int MaxOpenGachaboxAmount = 1;

        /// <summary>
        /// 开启无尽消耗心的数量
        /// </summary>
        public const int EndlessUseHesrt = 30;

        /// <summary>
        /// 游戏中BackButton触发全屏广告概率
        /// </summary>
        public const float BackButtonAdsP = 0.5f;

        /// <summary>
        /// 周卡天数
        /// </summary>
        public const int WeeksCardValidity = 7;

        /// <summary>
        /// 最短账户名长度
        /// </summary>
        public const int AccountMinLength = 6;

        /// <summary>
        /// 最短密码长度
        /// </summary>
        public const int PasswordMinLength = 8;

        /// <summary>
        /// 新武器掉落提示文本
        /// </summary>
        public const string NewWeaponComposeMessageDes = "你解锁了{0}的掉落！";

        /// <summary>
        /// inshop物品图标和颜色tag
        /// </summary>
        public const string InShopIconDes = "<color=\"#00000000\"><quad name={0} size=70 /></color><color={1}>{2}</color>";

        /// <summary>
        /// 体力恢复时间
        /// </summary>
        public static readonly TimeSpan HeartRefillTime = TimeSpan.FromMinutes(6);

        /// <summary>
        /// 每日奖励时间间隔
        /// </summary>
        public const int DailyRewardSpan = 24;
        
        public const string AdPruductID = "AdProductID";
    }
}
