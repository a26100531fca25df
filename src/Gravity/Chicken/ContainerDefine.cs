/*
 * Defines plain data shapes, with almost no logic, for store products, ads, characters, currency,
 * hints, translations, levels, rewards, KPIs, achievements, ladder missions, mail templates and
 * menu settings, along with cloud-save document and patch packages. Many fields carry DisplayName
 * labels from the ExcelSerializer namespace. The container classes hold one list per kind of row.
 * The only real behaviour is ItemReferenceData's value equality, which gives item references
 * identity by type and ID, and Reward's conversions to and from it.
 */
using System;
using System.Collections.Generic;

using Gravity.Json;
using Gravity.Chicken;

namespace Gravity.Chicken
{
	using ExcelSerializer;

	/// <summary>
	/// Links a purchase ID to the item it refers to.
	/// </summary>
	public class IAPData
	{
		public string ID;
		public ItemReferenceData Item;
	}

	public class ProductDataRef
	{
		public Category category;
		public string itemID;
		/// <summary>
		/// RemoveAd, with value 0, is the only category.
		/// </summary>
		public enum Category
		{
			RemoveAd = 0,
		}
	}

	public class ProductData
	{
		/// <summary>
		/// One product record carries separate IDs for each store plus a decimal default price,
		/// which avoids binary rounding in money values.
		/// </summary>
		public string productID;
		public string productName;
		public string appleAppStoreID;
		public string googlePlayID;
		[DisplayName("物品引用")]
		public ProductDataRef itemRef;
		[DisplayName("商品备注")]
		public string comment;
		[DisplayName("默认价格")]
		public decimal defaultPrice;
		public int VIGamePayCode;
	}

	public class AdvertisementItem
	{
		/// <summary>
		/// Countdown and daily-count settings each come as a bool next to the value it labels.
		/// </summary>
		public string ItemID;
		public AdCategory Category;
		[DisplayName("广告类型")]
		public AdsType ItemAdsType;
		[DisplayName("广告ID")]
		public string AdSceneID;
		public string ItemIcon;
		[DisplayName("是否启用倒计时")]
		public bool EnableCountdown;
		[DisplayName("CD时间")]
		public TimeSpan CountDown;
		[DisplayName("是否启用每日次数限制")]
		public bool EnableDailyCount;
		[DisplayName("每天可用次数")]
		public int DailyCount;
		[DisplayName("奖励物品")]
		public List<Reward> RewardItems;
		[DisplayName("描述")]
		public string Description;
	}

	public class RemoveAdsItem
	{
		public string itemID;
		public int TargetPayment;
	}

	public class CharacterItemData
	{
		public string ItemID;
		public string AvatarAsset;
		public string ItemName;
		public string Description;
		public int Price;
		public PurchaseType PurchaseType;
		public WeaponType WeaponType;
		public string AttackAnimation;
		public string FailAnimation;
		public List<string> FailIdleAnimation;
		public List<string> SuccessAnimation;
		[DisplayName("商城背景图片")]
		public string ShopBG;
		[DisplayName("按钮背景图片")]
		public string BuyButtonBG;
	}

	/// <summary>
	/// ItemType and ItemID are auto-properties that satisfy IItemData and carry no DisplayName,
	/// unlike the other fields.
	/// </summary>
	public class CurrencyItemData : IItemData
	{
		[DisplayName("货币类型")]
		public CurrencyType CurrencyType;
		[DisplayName("货币数量")]
		public int Amount;
		/// <summary>
		/// Holds an item ID, as its label asks, rather than a reward object.
		/// </summary>
		[DisplayName("额外赠送(填ItemID)")]
		public string Extra;
		[DisplayName("图标名")]
		public string IconName;
		[DisplayName("物品名")]
		public string Name;
		[DisplayName("描述")]
		public string Description;
		[DisplayName("特效颜色")]
		public string FxColorKey;
		public ItemType ItemType { get; set; }
		public string ItemID { get; set; }
	}

	/// <summary>
	/// Whole-number price; FloatPayment below holds the same pair with a fractional price.
	/// </summary>
	public class Payment
	{
		public CurrencyType Currency;
		public int Price;
	}

	public class FloatPayment
	{
		public CurrencyType Currency;
		public float Price;
	}

	public class CurrencyItemContainer
	{
		public List<CurrencyItemData> CurrencyItems;
	}

    public class HintDataContainer
    {
        public List<HintItemData> HintItems;
    }

	/// <summary>
	/// Translations are split into seven lists, one per section of the game.
	/// </summary>
	public class LanguageContainer
	{
        public List<Translation> Menu;
        public List<Translation> Game;
        public List<Translation> Tutorial;
        public List<Translation> Hint;
        public List<Translation> Enum;
        public List<Translation> Data;
        public List<Translation> Store;
	}

	public class TranslationKeyContainer
	{
		public List<TranslationKey> Keys;
	}

	public class TranslationValueContainer
	{
		public List<TranslationValue> Values;
	}

	/// <summary>
	/// Levels and chapters are loaded together in one container.
	/// </summary>
	public class LevelDataContainer
	{
		public List<LevelData> LevelItems;
		public List<ChapterData> ChapterItems;
	}

	public class CharacterDataContainer
	{
        public List<CharacterItemData> CharacterItems;
	}

	public class ProductContainer
	{
        public List<ProductData> Products;
	}

	public class AdvertisementContainer
	{
        public List<AdvertisementItem> AdvertisementItems;
	}

    public class HintItemData
    {
    	/// <summary>
    	/// Values must match the Tag text in the data. Most equal their own names, but
    	/// AdventureHintTag, LoadingTag, WeaponComposeTag and WeaponUpgradeTag drop a suffix, while
    	/// WareHouseTag keeps its own. Renaming a constant does not change its value.
    	/// </summary>
    	public const string AdventureHintTag = "Adventure";
    	public const string LoadingTag = "Loading";
		public const string WeaponComposeTag = "WeaponCompose";
		public const string WeaponUpgradeTag = "WeaponUpgrade";
		public const string WareHouseTag = "WareHouseTag";
		public const string WareHouseTalkOnNoItemTag = "WareHouseTalkOnNoItemTag";
        public const string SkillCollocateTalkOnNoItemTag = "SkillCollocateTalkOnNoItemTag";
        public const string SkillUpgradeTalkOnNoItemTag = "SkillUpgradeTalkOnNoItemTag";
        public const string WeaponComposeTalkOnNoItemTag = "WeaponComposeTalkOnNoItemTag";
        public const string AlchemyMessageBoxTag = "AlchemyMessageBoxTag";
        public const string TelepoterToastMessage = "TelepoterToastMessage";
        public const string InGameCharacterSelectEmptyEquipShowText = "InGameCharacterSelectEmptyEquipShowText";
        public const string GameFailedMessageBoxAlchemyItemListEmptyHint = "GameFailedMessageBoxAlchemyItemListEmptyHint";
        public const string GameFailedMessageBoxRuneItemListEmptyHint = "GameFailedMessageBoxRuneItemListEmptyHint";
    	[DisplayName("类别TAG")]
    	public string Tag;
        [DisplayName("描述")]
        public string Description;
    }

    public class HintTextItemData
    {
        public string ItemText;
    }

	public class SceneLoadTipsItemData
	{
		public string tipsText;
	}
    
    public class PlayerAvaterItemData
    {
        public string iconName;
    }

	/// <summary>
	/// Has no setters after construction, so its hash stays fixed while it is used as a dictionary
	/// key or in a set.
	/// </summary>
	public class ItemReferenceData : IItemData, IEquatable<ItemReferenceData>
	{
		private ItemType itemType;
		private string itemID;

		public ItemReferenceData(ItemType itemType, string itemID)
		{
			this.itemType = itemType;
			this.itemID = itemID;
		}

		public ItemType ItemType
		{
			get
			{
				return itemType;
			}
		}

		public string ItemID
		{
			get
			{
				return itemID;
			}
		}

		public bool Equals(ItemReferenceData other)
		{
			if (other == null)
			{
				return false;
			}

			// Two references are equal when both the type and the ID match; string Equals compares
			// the IDs ordinally and case-sensitively.
			if (this.itemType.Equals(other.itemType) && this.itemID.Equals(other.itemID))
			{
				return true;
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			
			ItemReferenceData other = obj as ItemReferenceData;
			if (other == null)
			{
				return false;
			}
			return Equals(other);
		}

		public override int GetHashCode()
		{
			// Equal pairs always give equal hashes. XOR mixes the two parts, so different pairs
			// can collide.
			return itemType.GetHashCode() ^ itemID.GetHashCode();
		}

		public static bool operator ==(ItemReferenceData lhs, ItemReferenceData rhs)
		{
			// Casting to object stops this operator from calling itself; with a null operand,
			// Object.Equals returns true only when both are null.
			if ((object)lhs == null || (object)rhs == null)
			{
				return System.Object.Equals(lhs, rhs);
			}
			return lhs.Equals(rhs);
		}

		public static bool operator !=(ItemReferenceData lhs, ItemReferenceData rhs)
		{
			if ((object)lhs == null || (object)rhs == null)
			{
				return !System.Object.Equals(lhs, rhs);
			}
			return (!lhs.Equals(rhs));
		}

		public override string ToString()
		{
			// Prints both parts, for example "[ItemReferenceData: ItemType=X, ItemID=abc]".
			return string.Format("[ItemReferenceData: ItemType={0}, ItemID={1}]", itemType, itemID);
		}
	}

    public class LevelData
    {
    	public int ItemID;
    	public int ChapterID;
    	/// <summary>
    	/// Time thresholds stored per level, with LevelConfig naming the layout data as a string.
    	/// </summary>
    	public float ThreeStarTime;
    	public float TwoStarTime;
    	public string LevelConfig;
    	public string Description;
        public string ItemBG;
    }

	public class ChapterData
	{
		public int ItemID;
        /// <summary>
        /// Marks the chapter's range of level IDs by its two ends.
        /// </summary>
        public int StartLevelID;
        public int EndLevelID;
        public string ItemName;
        public string Background;
	}
    
	public class Reward
	{
		public ItemType ItemType;
		public string ItemID;
		public int Amount;

		/// <summary>
		/// Declaring other constructors removes the implicit parameterless one, so this keeps new
		/// Reward() and reflection-based creation working.
		/// </summary>
		public Reward()
		{
		}

		public Reward(ItemType itemType, string itemID, int amount)
		{
			this.ItemType = itemType;
			this.ItemID = itemID;
			this.Amount = amount;
		}

		/// <summary>
		/// Copies the type and ID out of itemRef; a null itemRef throws NullReferenceException.
		/// </summary>
		public Reward(ItemReferenceData itemRef, int amount)
		{
			this.ItemType = itemRef.ItemType;
			this.ItemID = itemRef.ItemID;
			this.Amount = amount;
		}

		/// <summary>
		/// Returns a new object on each call, which still compares equal to any other reference
		/// with the same pair.
		/// </summary>
		public ItemReferenceData GetItemRef()
		{
			return new ItemReferenceData(this.ItemType, this.ItemID);
		}
	}

	public class KPIConfig
	{
		/// <summary>
		/// Each row ties a KPI type to an operation, a completion function, a category and a
		/// related KPI type.
		/// </summary>
		[DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("计算方法")]
        public KPIValueOperation Operation;
        [DisplayName("判定函数")]
        public KPICompleteFunction Function;
        [DisplayName("类别")]
        public KPICategory Category;
        [DisplayName("关联KPI类型")]
        public KPIType RelatedType;
        [DisplayName("注释")]
        public string Description;
	}

    public class AchievementMissionData
    {
        [DisplayName("任务ID")]
        public int MissionID;
        [DisplayName("任务名字")]
        public string AchievmentName;
        [DisplayName("任务描述")]
        public string Description;
        public int MaxLevel;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("任务初始值")]
        public int InitialValue;
        /// <summary>
        /// Target values are long and activity scores int, each kept in a list column.
        /// </summary>
        [DisplayName("目标数值")]
        public ListDataColumn<long> TargetValues;
        [DisplayName("活跃度")]
        public ListDataColumn<int> ActivityScores;
        [DisplayName("奖励列表")]
        public List<string> RewardIDList;
        public string GotoWayItemID;
    }

    public class AchievementRewardData
    {
        public string ItemID;
        /// <summary>
        /// Pairs an ID with a single Reward, unlike the list-based reward fields elsewhere.
        /// </summary>
        public Reward RewardData;
    }
}

namespace Gravity.Chicken
{
	public class CloudDocument
	{
		/// <summary>
		/// Each document carries a version number, a hash and its data as a string.
		/// </summary>
		public int docVersion;
		public string hash;
		public string data;
	}

	public class CloudPatch 
	{
		/// <summary>
		/// Describes a diff that takes a document from the source version to the target version,
		/// with a hash alongside.
		/// </summary>
		public int sourceDocVersion;
		public int targetDocVersion;
		public string hash;
		public string diff;
	}

	/// <summary>
	/// The data wrapper for cloud
	/// </summary>
	public class CloudDocumentPackage
	{
		public CloudDocument player;
		public CloudDocument inventory;
		public CloudDocument state;

		// meta document
		public CloudDocument version;

		/// <summary>
		/// Creates every document up front, so callers can set fields on any of the four without
		/// null checks.
		/// </summary>
		public CloudDocumentPackage()
		{
			player = new CloudDocument();
			inventory = new CloudDocument();
			state = new CloudDocument();
			version = new CloudDocument();
		}
	}

	public class CloudPatchPackage
	{
		public CloudPatch player;
		public CloudPatch inventory;
		public CloudPatch state;

		public CloudPatch version;

		/// <summary>
		/// Same as the document package: all four patches exist right after construction.
		/// </summary>
		public CloudPatchPackage()
		{
			player = new CloudPatch();
			inventory = new CloudPatch();
			state = new CloudPatch();

			version = new CloudPatch();
		}
	}
}

namespace Gravity.Chicken
{
	using ExcelSerializer;

    public class MailTemplateData
    {
        [DisplayName("模板ID")]
        public string TemplateID;
        [DisplayName("类型")]
        public MailType Type;
        [DisplayName("正文类型")]
        public MailContentType ContentType;
        [DisplayName("失效类型")]
        public MailExpireType ExpireType;
        /// <summary>
        /// Expiry is held both as a span and as a fixed date, next to ExpireType.
        /// </summary>
        [DisplayName("失效时间")]
        public TimeSpan ExpireTimeSpan;
        [DisplayName("失效日期")]
        public DateTime ExpireDateTime;
        [DisplayName("标题")]
        public string Title;
        [DisplayName("正文")]
        public string Content;
        [DisplayName("奖励列表")]
        public List<Reward> Rewards;
    }
}

namespace Gravity.Chicken
{
	using ExcelSerializer;

	public class MenuConfig
	{
        /// <summary>
        /// Channel ID paired with a quick-pay switch.
        /// </summary>
        [DisplayName("渠道ID")]
		public string ChannelID;
        [DisplayName("启用快速购买")]
        public bool EnableQuickPay;
	}
}

namespace Gravity.Chicken
{
	using ExcelSerializer;

	/// <summary>
	/// 排位赛的层数与相关数据
	/// </summary>
	public class LadderRewardData
	{
		/// <summary>
		/// A reward ID maps to a list of rewards.
		/// </summary>
		[DisplayName("奖励ID")]
		public string RewardID;
		[DisplayName("奖励列表")]
		public List<Reward> Rewards;
	}

    /// <summary>
    /// 排位赛的每一小节的数据
    /// </summary>
    public class LadderMissionData
    {
        [DisplayName("任务ID")]
        public string MissionID;
        [DisplayName("任务描述")]
        public string Description;
        [DisplayName("KPI类型Icon")]
        public string TypeIconName;
        [DisplayName("KPI类型")]
        public KPIType Type;
        [DisplayName("KPI类型描述")]
        public string TypeFormatDescription;
        /// <summary>
        /// An integer goal, while achievement targets use long values.
        /// </summary>
        [DisplayName("目标数值")]
        public int TargetValue;
        [DisplayName("晋级奖励")]
        public List<Reward> Rewards;
    }
}
