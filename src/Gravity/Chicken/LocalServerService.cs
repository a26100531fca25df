/*
 * Implements the server side of the game locally. It loads the player, inventory and state from
 * DatabaseService and applies client requests to them, then saves, pushes the updated data back
 * through ClientService and replies with a result event. Init needs clientService assigned first
 * and must run before BeginGame; it also hooks session login and logout to switch the network
 * mode, and hooks the purchase provider. Store purchases, level unlocks and some character
 * purchases wait on the store or on rewarded ads, so their replies come from callbacks rather than
 * within the request call. Most mutating requests follow one order: change the model, Save, Sync,
 * reply.
 */
using UnityEngine;
using System;
using Gravity.Platform;

namespace Gravity.Chicken {
    public class LocalServerService : IServerService {
        #region IAP Fields
        /// <summary>
        /// Registers every product from the game data with the provider before the provider's Init,
        /// then subscribes to purchase results. gameData must already be initialized, and Init
        /// ensures this by calling this method last.
        /// </summary>
        private void InitIAP() {
            var provider = ServiceProviderManager.Instance;
            foreach(ProductData data in gameData.productDataDictionary.Values) {
                provider.Products.AddProductData(data);
            }
            provider.Init();

            provider.PurchaseSucceeded += OnPurchaseSucceeded;
            provider.PurchaseFailed += OnPurchaseFailed;
            provider.RestoreProductItem += OnRestoreProductItem;
        }

        private void OnRestoreProductItem(Platform.PurchaseArgs product) {
            // Restored and successful purchases both grant the product by its category. Only
            // RemoveAd is handled; other categories are logged. The product ID is expected to
            // resolve in the game data, because item is used directly.
            var item = gameData.GetProductData(product.productID);

            var type = item.itemRef.category;

            switch(type) {
                case ProductDataRef.Category.RemoveAd:
                    LocalByRemoveAd();
                    break;
                default:
                    logger.Error("Unhandled orderType {0}", type);
                    break;
            }
        }

        private void OnPurchaseFailed(Platform.PurchaseArgs product, string error) {
            var item = gameData.GetProductData(product.productID);

            var type = item.itemRef.category;

            switch(type) {
                case ProductDataRef.Category.RemoveAd:
                    // A failed remove-ad purchase changes nothing and only reports Failed to the
                    // client.
                    clientService.RaiseReplyBuyRemoveAdEvent(PurchaseResult.Failed);
                    break;
                default:
                    logger.Error("Unhandled orderType {0}", type);
                    break;
            }
        }

        private void OnPurchaseSucceeded(Platform.PurchaseArgs product) {
            var item = gameData.GetProductData(product.productID);

            var type = item.itemRef.category;

            switch(type) {
                case ProductDataRef.Category.RemoveAd:
                    LocalByRemoveAd();
                    break;
                default:
                    logger.Error("Unhandled orderType {0}", type);
                    break;
            }
        }

        /// <summary>
        /// Only starts the store purchase; the outcome comes back through OnPurchaseSucceeded or
        /// OnPurchaseFailed, which InitIAP subscribed.
        /// </summary>
        private void PurchaseProductItem(string productID) {
            PurchaseArgs args = new PurchaseArgs();
            args.productID = productID;
            ServiceProviderManager.Instance.Purchase(args);
        }
        #endregion

        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public enum NetworkMode {
            Offline,
            Online,
        }

        /// <summary>
        /// Starts as Offline; only the session login and logout handlers change it, and each raises
        /// NetworkModeChanged.
        /// </summary>
        private NetworkMode networkMode = NetworkMode.Offline;

        public NetworkMode Mode { get { return networkMode; } }
        public event System.Action NetworkModeChanged;

        private string ladderTournamentToken = null;

        private void InitRemote() {
            var clientNetwork = ClientNetworkService.Instance;
        }

        private void ClearRemote() {
            var clientNetwork = ClientNetworkService.Instance;
            if(clientNetwork != null) {
            }
        }

        /// <summary>
        /// Loaded from the database in Init and written back by the Save methods; the request
        /// handlers below read and change these three models.
        /// </summary>
        private Player player = null;
        private Inventory inventory = null;
        private State state = null;
        private GameStateMessage gameStateMessage = null;
        private AccountMessage accountMessage = null;

        public GameStateMessage GameStateMessage { get { return gameStateMessage; } }
        public AccountMessage AccountMessage { get { return accountMessage; } }

        public event System.Action MessageCreated;

        private TimeSpan endlessLevelElapseTime = TimeSpan.Zero;

        internal ClientService clientService = null;
        internal IServerNetworkService remoteServerService = null;
        private TimeService timeService = null;
        private DatabaseService database = null;
        private GameDataSet gameData = null;
        private ObjectiveManager objectiveManager = null;
        private System.Random random = null;
        private int currentLevelID = 0;

        /// <summary>
        /// Singleton created through the nested class's static initializer.
        /// </summary>
        public static LocalServerService Instance { get { return Nested.instance; } }
        private class Nested {
            internal static readonly LocalServerService instance = new LocalServerService();
        }

        public LocalServerService() {
        }

        public void Init() {
            // The random generator gets a fresh seed from the shared utility on each Init.
            int seed = Utility.GenerateRandomInt32();
            random = new System.Random(seed);
            objectiveManager = new ObjectiveManager();

            database = DatabaseService.Instance;
            // Load reports whether the save is new, and the Find calls below depend on it having
            // run.
            var isNew = database.Load();
            gameData = GameDataSet.Instance;
            gameData.Init();

            GameDataSet.Instance.Init();

            timeService = TimeService.Instance;

            player = database.FindPlayer();
            inventory = database.FindInventory();
            state = database.FindState();
            if(isNew) {
            }

            // Subscribed here and removed in Shutdown, so Init and Shutdown must be paired to
            // avoid duplicate handlers.
            ConnectionController.Instance.SessionController.LoggedIn += SessionController_LoggedIn;
            ConnectionController.Instance.SessionController.LoggedOut += SessionController_LoggedOut;
            InitRemote();

            InitIAP();
        }

        public void Shutdown() {
            var connection = ConnectionController.Instance;
            if(connection != null && connection.SessionController != null) {
                ConnectionController.Instance.SessionController.LoggedIn -= SessionController_LoggedIn;
                ConnectionController.Instance.SessionController.LoggedOut -= SessionController_LoggedOut;
            }
            ClearRemote();
            objectiveManager = null;
            gameData = null;
            database.Shutdown();
        }

        private void SessionController_LoggedIn() {
            // New message objects are created on each login and announced through MessageCreated
            // before the remote data requests go out, so listeners can bind to them first.
            gameStateMessage = new GameStateMessage();
            accountMessage = new AccountMessage();

            if(MessageCreated != null)
                MessageCreated();

            ClientNetworkService.Instance.ServerService.GetGameStateData();
            ClientNetworkService.Instance.ServerService.GetAccountData();
            ClientNetworkService.Instance.ServerService.GetMailboxData();
            ClientNetworkService.Instance.ServerService.GetSocialData();
            ClientNetworkService.Instance.ServerService.GetPopup();

            // The mode switches to Online only after all five requests have been sent.
            networkMode = NetworkMode.Online;
            if(NetworkModeChanged != null)
                NetworkModeChanged();
        }

        private void SessionController_LoggedOut() {
            networkMode = NetworkMode.Offline;

            if(NetworkModeChanged != null)
                NetworkModeChanged();
        }

        public void BeginGame() {
            // Writes the loaded models back first, then pushes player, state and inventory so the
            // client starts from the saved data.
            DateTime appNow = TimeUtility.Now();

            SavePlayer();
            SaveState();
            SaveInventory();

            SyncPlayer();
            SyncState();
            SyncInventory();
        }

        public void EndGame() {
            // Saves only; nothing is pushed to the client on the way out.
            SavePlayer();
            SaveInventory();
            SaveState();
        }

        void DailyReset() {
        }

        public void SyncPlayer() {
            // Each Sync sends the model's current message buffer, so it belongs after the change
            // and the Save.
            clientService.RaisePushPlayerDataEvent(player.GetMessageBuffer());
        }

        public void SyncInventory() {
            clientService.RaisePushInventoryDataEvent(inventory.GetMessageBuffer());
        }

        public void SyncState() {
            clientService.RaisePushStateDataEvent(state.GetMessageBuffer());
        }

        public void SavePlayer() {
            database.Update(player);
        }

        public void SaveInventory() {
            database.Update(inventory);
        }

        public void SaveState() {
            database.Update(state);
        }

        public void CreateAccount(string username, string password) {
            // Account requests succeed locally without looking at their arguments.
            clientService.RaiseReplyCreateAccountEvent(AccountResult.Success, string.Empty);
        }

        public void Login(string username, string password) {
            clientService.RaiseReplyLoginEvent(LoginResult.Success, string.Empty);
        }

        public void Logout() {
            clientService.RaiseReplyLogoutEvent(LoginResult.Success);
        }

        public void SetUsername(string username) {
            // Username and icon changes are saved before being pushed, and a success reply
            // follows.
            player.Username = username;

            SavePlayer();

            SyncPlayer();

            clientService.RaiseReplySetUsernameEvent(AccountResult.Success);
        }

        public void SetUserIcon(string icon) {
            player.UserIcon = icon;

            SavePlayer();

            SyncPlayer();

            clientService.RaiseReplySetUserIconEvent(AccountResult.Success);
        }

        public void GetPlayerData() {
            SyncPlayer();
        }

        public void GetInventoryData() {
            SyncInventory();
        }

        public void GetStateData() {
            SyncState();
        }

        public void BuyCharacterItem(string itemID) {
            CharacterItem characterItem = null;
            // Unknown item IDs are rejected before any state changes.
            var data = gameData.GetCharacterData(itemID);

            if(data == null) {
                clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.InvalidItemID);
                return;
            }

            // An owned gold item cannot be bought again. An owned ad-unlocked item falls through
            // so that more ads can count toward it.
            if(inventory.CharacterItems.TryGetValue(itemID, out characterItem) == true) {
                if(data.PurchaseType == PurchaseType.Gold) {
                    clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.InvalidItemID);
                    return;
                }
            }

            // When the player is short of gold, a rewarded ad is offered instead, and the rest of
            // the purchase runs in its callback.
            if(data.PurchaseType == PurchaseType.Gold && data.Price > player.Gold) {
                AdvertisementItem adItem = gameData.GetAdvertisementItemData(AdCategory.Reward);
                AdvertisementManager.Instance.Show(adItem.AdSceneID, adItem.ItemAdsType, result => {
                    if(result == AdsResult.Finished) {
                        // Finishing the ad grants 15 gold, and then the price is checked again.
                        // Example: a price of 100 with 90 gold becomes 105, the item is bought and
                        // 5 remain. With 80 gold the total of 95 is still short, and NotEnoughGold
                        // is returned.
                        player.Gold += 15; //Add bonus gold

                        if(data.Price > player.Gold) {
                            clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.NotEnoughGold);
                            return;
                        }

                        // A new entry is created only when the item was not already owned;
                        // otherwise the captured characterItem is reused.
                        if(characterItem == null) {
                            characterItem = new CharacterItem {
                                ItemID = itemID,
                                IsNew = true
                            };

                            GetCharacterAvater analytics = new GetCharacterAvater();
                            analytics.itemID = itemID;
                            AnalyticsManager.Instance.SendEvent(analytics);

                            inventory.CharacterItems.Add(itemID, characterItem);
                        }

                        player.Gold -= data.Price;
                        // Ownership is marked by setting the item's State to Completed.
                        characterItem.State = MissionState.Completed;

                        SaveInventory();
                        SavePlayer();

                        SyncInventory();
                        SyncPlayer();

                        clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.Success);
                    } else {
                        // Any ad result other than Finished fails the request with no changes.
                        clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.ViewAdFail);
                    }
                });
            } else {

                // Reached when the gold price is affordable or the item is ad-unlocked. The entry
                // is added before payment so that the ad callback can update it.
                if(characterItem == null) {
                    characterItem = new CharacterItem {
                        ItemID = itemID,
                        IsNew = true
                    };

                    inventory.CharacterItems.Add(itemID, characterItem);
                }

                if(data.PurchaseType == PurchaseType.Gold) {
                    player.Gold -= data.Price;
                    characterItem.State = MissionState.Completed;
                } else {
                    // Ad-unlocked items count finished ads and turn Completed once ViewAdCount
                    // reaches the price. Example: a price of 3 needs three finished ads; after the
                    // second ad the state stays Uncompleted, but Success is still replied.
                    AdvertisementManager.Instance.Show("Pause", AdsType.RewardedVideo, result => {
                        if(result == AdsResult.Finished) {
                            characterItem.ViewAdCount += 1;
                            characterItem.State = characterItem.ViewAdCount >= data.Price ? MissionState.Completed : MissionState.Uncompleted;

                            SaveInventory();
                            SavePlayer();

                            SyncInventory();
                            SyncPlayer();

                            clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.Success);
                        } else {
                            clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.ViewAdFail);
                        }
                    });
                    // Returns at once, because saving and the reply happen in the ad callback; the
                    // analytics event below is sent only for gold purchases.
                    return;
                }

                GetCharacterAvater analytics = new GetCharacterAvater();
                analytics.itemID = itemID;
                AnalyticsManager.Instance.SendEvent(analytics);

                SaveInventory();
                SavePlayer();

                SyncInventory();
                SyncPlayer();

                clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.Success);
            }
        }

        public void StartGame(int levelID) {
            // The level is recorded before validation, and EndGame checks its levelID against it.
            currentLevelID = levelID;
            // IDs up to one past CurrentLevelID may be started, and so may the ID two past it;
            // anything higher is rejected. Example: with CurrentLevelID 5, every ID up to 7 passes
            // and 8 is rejected.
            if(levelID > state.CurrentLevelID + 1 && levelID != state.CurrentLevelID + 2) {
                clientService.RaiseReplyStartGameEvent(levelID, LevelResult.InvalidLevelID);
                return;
            }

            // PreviousPlayLevel changes in memory only and is stored with the next SaveState.
            state.PreviousPlayLevel = levelID;

            clientService.RaiseReplyStartGameEvent(levelID, LevelResult.Success);
        }

        public void EndGame(int levelID, int starNumber) {
            if(levelID != currentLevelID) {
                clientService.RaiseReplyStartGameEvent(levelID, LevelResult.InvalidLevelID);
                return;
            }

            // Zero stars means the level failed: only analytics are sent, and the stored state is
            // untouched.
            if(starNumber == 0) {
                LevelFailed analytics = new LevelFailed();
                analytics.levelID = levelID + string.Empty;
                AnalyticsManager.Instance.SendEvent(analytics);

                clientService.RaiseReplyStartGameEvent(levelID, LevelResult.Success);
                return;
            }

            LevelItem levelItem = null;
            // The best star count is kept, so a replay with fewer stars does not lower it.
            if(state.LevelItems.TryGetValue(levelID, out levelItem) == false) {
                levelItem = new LevelItem {
                    ItemID = levelID,
                    StarNumber = starNumber
                };

                state.LevelItems.Add(levelID, levelItem);
            } else {
                if(levelItem.StarNumber < starNumber)
                    levelItem.StarNumber = starNumber;
            }

            // CurrentLevelID tracks the highest cleared level and is not moved backward here.
            if(state.CurrentLevelID < levelID) {
                state.CurrentLevelID = levelID;
            }

            LevelSuccess analyticsEvent = new LevelSuccess();
            analyticsEvent.levelID = levelID + string.Empty;
            AnalyticsManager.Instance.SendEvent(analyticsEvent);

            SaveState();
            SyncState();

            clientService.RaiseReplyStartGameEvent(levelID, LevelResult.Success);
        }

        public void ChangeCharacter(string itemID) {
            CharacterItemData data = gameData.GetCharacterData(itemID);
            // Switching fails with InvalidItemID for an unknown item, an item not in the
            // inventory, or the character already selected; the replies use the buy-character
            // event.
            if(data == null) {
                clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.InvalidItemID);
                return;
            }

            if(inventory.CharacterItems.ContainsKey(itemID) == false) {
                clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.InvalidItemID);
                return;
            }

            if(player.CurrentCharacter == itemID) {
                clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.InvalidItemID);
                return;
            }

            player.CurrentCharacter = itemID;

            SavePlayer();

            SyncPlayer();

            clientService.RaiseReplyBuyCharacterItemEvent(itemID, InventoryResult.Success);
        }

        public void RemoveItemNewFlag(string itemID, ItemType itemType) {
            if(itemType == ItemType.Character) {
                // An item ID that is missing from the inventory is skipped silently, yet the
                // inventory is still saved and synced.
                if(inventory.CharacterItems.ContainsKey(itemID) == true) {
                    inventory.CharacterItems[itemID].IsNew = false;
                }
            }

            SaveInventory();
            SyncInventory();
        }

        public void CollectGold(int gold) {
            // The amount is added as given, with no range check.
            player.Gold += gold;

            SavePlayer();

            SyncPlayer();

            clientService.RaiseReplyCollectGoldEvent(gold, InventoryResult.Success);
        }

        public void UnlockLevel(int levelID) {
            // Only the level two past CurrentLevelID can be unlocked, and only after a finished
            // ad.
            if(state.CurrentLevelID + 2 != levelID) {
                clientService.RaiseReplyUnlockLevelEvent(levelID, InventoryResult.InvalidItemID);
                return;
            }

            AdvertisementItem adItem = gameData.GetAdvertisementItemData(AdCategory.UnlockLevel);

            AdvertisementManager.Instance.Show(adItem.AdSceneID, adItem.ItemAdsType, result => {
                if(result == AdsResult.Finished) {
                    // Fills in zero-star entries for the skipped levels, starting at
                    // CurrentLevelID and skipping ID 0. Example: CurrentLevelID 0 and levelID 2
                    // add level 1 only, while CurrentLevelID 4 and levelID 6 visit 4 and 5.
                    for(int i = state.CurrentLevelID; i < levelID; ++i) {
                        if(i == 0) {
                            continue;
                        }

                        LevelItem levelItem = null;
                        if(state.LevelItems.TryGetValue(i, out levelItem) == false) {
                            levelItem = new LevelItem { ItemID = i, StarNumber = 0 };
                            state.LevelItems.Add(i, levelItem);
                        } else {
                            logger.Error("Logic error");
                        }
                    }

                    // CurrentLevelID moves to one below the unlocked level, so StartGame accepts
                    // that level as the next one.
                    state.CurrentLevelID = levelID - 1;
                    state.PreviousPlayLevel = levelID;

                    SaveState();
                    SyncState();

                    clientService.RaiseReplyUnlockLevelEvent(levelID, InventoryResult.Success);
                } else {
                    clientService.RaiseReplyUnlockLevelEvent(levelID, InventoryResult.InvalidItemID);
                }
            });
        }

        public void ClaimDailyReward(int count) {
            // The claim window is Config.DailyRewardSpan hours from the last claim. Example: if
            // the span is 24, a claim 23 hours after GotRewardTime is refused with InvalidPayment.
            TimeSpan timeSpan = new TimeSpan(Config.DailyRewardSpan, 0, 0);
            if(TimeUtility.Now() - player.GotRewardTime < timeSpan) {
                clientService.RaiseReplyClaimDailyRewardEvent(count, InventoryResult.InvalidPayment);
                return;
            }

            // The amount supplied by the client is added as is, and the claim time is reset to
            // now.
            player.Gold += count;
            player.GotRewardTime = TimeUtility.Now();
            SavePlayer();
            SyncPlayer();

            clientService.RaiseReplyClaimDailyRewardEvent(count, InventoryResult.Success);
        }

        public void BuyRemoveAd() {
            // Starts the store purchase for the fixed product ID; the reply comes from the
            // purchase callbacks.
            PurchaseProductItem("AdProductID");
        }

        private void LocalByRemoveAd() {
            // Shared by successful and restored purchases, so a restore repeats the same save,
            // sync and Success reply.
            player.RemoveAD = true;

            SavePlayer();

            SyncPlayer();

            clientService.RaiseReplyBuyRemoveAdEvent(PurchaseResult.Success);
        }
    }
}
