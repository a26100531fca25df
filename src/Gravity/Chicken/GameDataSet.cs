/*
 * Builds lookup tables once from static data loaded through DataManager: currencies, levels and
 * chapters, characters, hints grouped by tag, advertisements by ID and by category, and products.
 * Init fills them on its first call. Each getter returns the matching entry, or logs a warning and
 * returns null. Init must run before any getter, because the dictionaries stay null until then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.Chicken {
    public class GameDataSet {

        public Dictionary<string, CurrencyItemData> currencyItemDataDictionary;
        public Dictionary<string, List<string>> hintDataDictionary;

        public Dictionary<int, LevelData> levelDataDictionary;
        public Dictionary<string, CharacterItemData> characterDataDictionary;

        public Dictionary<int,ChapterData> chapterDataDictionary;

        public Dictionary<string, AdvertisementItem> advertisementItemDictionary;
        public Dictionary<AdCategory, AdvertisementItem> advertisementItemCategoryDictionary;

        public Dictionary<string, ProductData> productDataDictionary;

        /// <summary>
        /// Set only after LoadData completes, so a failed load lets a later Init try again.
        /// </summary>
        private bool initialized;
        private DataManager dm;

        /// <summary>
        /// Log lines are labeled with this class's type.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private class Nested
        {
            internal static readonly GameDataSet instance = new GameDataSet();
        }


        public static GameDataSet Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public void Init()
        {
            if (initialized)
                return;

            dm = DataManager.Instance;

            LoadData();

            initialized = true;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so any repeated ID in the data aborts the load
        /// and leaves the tables partly filled.
        /// </summary>
        private void LoadData()
        {
            var dataContainerCurrency = DataManager.Instance.Load<CurrencyItemContainer>("Common/CurrencyData");
            this.currencyItemDataDictionary = new Dictionary<string, CurrencyItemData>();
            foreach (CurrencyItemData itemData in dataContainerCurrency.CurrencyItems)
            {
                this.currencyItemDataDictionary.Add(itemData.ItemID, itemData);
            }



            var dataLevelData = DataManager.Instance.Load<LevelDataContainer>("Common/LevelData");
            this.levelDataDictionary = new Dictionary<int, LevelData>();
            this.chapterDataDictionary = new Dictionary<int, ChapterData>();


            foreach (LevelData itemData in dataLevelData.LevelItems)
            {
                this.levelDataDictionary.Add(itemData.ItemID, itemData);
            }

            foreach (ChapterData chapter in dataLevelData.ChapterItems)
            {
                this.chapterDataDictionary.Add(chapter.ItemID, chapter);
            }



            var dataCharacterData = DataManager.Instance.Load<CharacterDataContainer>("Common/CharacterData");
            this.characterDataDictionary = new Dictionary<string, CharacterItemData>();

            foreach (CharacterItemData itemData in dataCharacterData.CharacterItems)
            {
                this.characterDataDictionary.Add(itemData.ItemID, itemData);
            }

            var dataHintData = DataManager.Instance.Load<HintDataContainer>("Client/HintData");
            this.hintDataDictionary = new Dictionary<string, List<string>>();

            // Hints that share a tag are collected into one list in data order. For example, three
            // rows tagged "x" give a list of three descriptions.
            foreach (HintItemData hint in dataHintData.HintItems)
            {
                if (this.hintDataDictionary.ContainsKey(hint.Tag))
                {
                    this.hintDataDictionary[hint.Tag].Add(hint.Description);
                }
                else
                {
                    this.hintDataDictionary.Add(hint.Tag, new List<string>() { hint.Description });
                }
            }



            // dm was set to DataManager.Instance in Init, so this loads from the same manager as
            // the other calls.
            var dataAdvertisement = dm.Load<AdvertisementContainer>("Common/AdvertisementData");
            this.advertisementItemDictionary = new Dictionary<string, AdvertisementItem>();
            this.advertisementItemCategoryDictionary = new Dictionary<AdCategory, AdvertisementItem>();

            foreach (AdvertisementItem itemData in dataAdvertisement.AdvertisementItems)
            {
                this.advertisementItemDictionary.Add(itemData.ItemID, itemData);

                // Each category maps to a single item. A second item in the same category makes
                // Add throw.
                this.advertisementItemCategoryDictionary.Add(itemData.Category, itemData);
            }


            var dataProductData = DataManager.Instance.Load<ProductContainer>("Common/ProductData");
            this.productDataDictionary = new Dictionary<string, ProductData>();


            foreach (ProductData productData in dataProductData.Products)
            {
                this.productDataDictionary.Add(productData.productID, productData);
            }
        }

        /// <summary>
        /// On a miss, TryGetValue leaves ret null, so the warning is followed by a null return. A
        /// null key makes the lookup throw.
        /// </summary>
        public CurrencyItemData GetCurrencyItemData(string itemID)
        {
            CurrencyItemData ret = null;

            if (!this.currencyItemDataDictionary.TryGetValue(itemID, out ret))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return ret;
        }


        public LevelData GetLevelData(int itemID)
        {
            LevelData ret = null;

            if (!this.levelDataDictionary.TryGetValue(itemID, out ret))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return ret;
        }

        public ChapterData GetChapterData(int itemID)
        {
            ChapterData ret = null;

            if (!this.chapterDataDictionary.TryGetValue(itemID, out ret))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return ret;
        }

        public CharacterItemData GetCharacterData(string itemID)
        {
            CharacterItemData ret = null;

            if (!this.characterDataDictionary.TryGetValue(itemID, out ret))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return ret;
        }

        /// <summary>
        /// Returns a random hint for the tag, or null when the tag is unknown or its list is empty.
        /// Random.Range is exclusive at the top, so a list of 3 gives an index from 0 to 2.
        /// </summary>
        public string GetHintText(string tag)
        {
            List<string> list = null;

            if (!this.hintDataDictionary.TryGetValue(tag, out list))
            {
                logger.Warn("Invalid itemID {0}", tag);
            }

            if(list == null || list.Count == 0)
            {
                return null;
            }

            int randomNumber = UnityEngine.Random.Range(0, list.Count); 
            return list[randomNumber];
        }




        /// <summary>
        /// Looks up by category. The string overload below looks up by item ID.
        /// </summary>
        public AdvertisementItem GetAdvertisementItemData(AdCategory category)
        {
            AdvertisementItem ret = null;

            if (!this.advertisementItemCategoryDictionary.TryGetValue(category, out ret))
            {
                logger.Warn("Invalid AdCategory {0}", category);
            }

            return ret;
        }
        public AdvertisementItem GetAdvertisementItemData(string itemID)
        {
            AdvertisementItem ret = null;

            if (!this.advertisementItemDictionary.TryGetValue(itemID, out ret))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return ret;
        }

        public ProductData GetProductData(string productID)
        {
            ProductData ret = null;

            if (!this.productDataDictionary.TryGetValue(productID, out ret))
            {
                logger.Warn("Invalid product ID {0}", productID);
            }

            return ret;
        }
    }
}
