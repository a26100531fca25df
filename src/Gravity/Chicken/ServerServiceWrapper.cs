/*
 * Defers calls to a wrapped IServerService. Each public method queues a closure that makes the
 * same call with the captured arguments. Nothing reaches the wrapped service until a consumer
 * calls GetQueue and invokes the actions it gets back. GetQueue passes both queue fields by
 * reference to Utility.Swap and then returns readQueue, so the consumer drains readQueue while new
 * calls keep going into writeQueue.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Gravity.Chicken
{
    public class ServerServiceWrapper : IServerService
    {
        private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The real service. A queued action calls into it when the action is invoked, not when it
        /// is queued.
        /// </summary>
        private IServerService serverService;

        /// <summary>
        /// SendMessage adds only to writeQueue; GetQueue hands out only readQueue.
        /// </summary>
        private Queue<Action> writeQueue;
        private Queue<Action> readQueue;

        public ServerServiceWrapper(IServerService serverService)
        {
            this.serverService = serverService;

            // Both queues start empty.
            writeQueue = new Queue<Action>();
            readQueue = new Queue<Action>();
        }

        public void CreateAccount(string username, string password)
        {
            // The queued lambda captures the arguments, and the call runs later with these values.
            SendMessage(() => serverService.CreateAccount(username, password));
        }

        public void Login(string username, string password)
        {
            SendMessage(()=>serverService.Login(username, password));
        }

        public void Logout()
        {
            SendMessage(() => {
                serverService.Logout();
            });
        }

        public void SetUsername(string username)
        {
            SendMessage(()=>serverService.SetUsername(username));
        }

        public void SetUserIcon(string icon)
        {
            SendMessage(()=>serverService.SetUserIcon(icon));
        }
        public void GetPlayerData()
        {
            SendMessage(()=>serverService.GetPlayerData());
        }

        public void GetInventoryData()
        {
            SendMessage(()=>serverService.GetInventoryData());
        }

        public void GetStateData()
        {
            SendMessage(()=>serverService.GetStateData());
        }

        public void BuyCharacterItem(string itemID)
        {
            SendMessage(()=>serverService.BuyCharacterItem(itemID));
        }

        public void StartGame(int levelID)
        {
            SendMessage(()=>serverService.StartGame(levelID));
        }

        public void EndGame(int levelID, int starNumber)
        {
            SendMessage(() => serverService.EndGame(levelID, starNumber));
        }

        public void ChangeCharacter(string itemID)
        {
            SendMessage(()=>serverService.ChangeCharacter(itemID));
        }

        public void RemoveItemNewFlag(string itemID, ItemType itemType)
        {
            SendMessage(() => serverService.RemoveItemNewFlag(itemID, itemType));
        }

        public void CollectGold(int gold)
        {
            SendMessage(() => serverService.CollectGold(gold));
        }

        public void UnlockLevel(int levelID)
        {
            SendMessage(() => serverService.UnlockLevel(levelID));
        }

        public void ClaimDailyReward(int count)
        {
            SendMessage(() => serverService.ClaimDailyReward(count));
        }

        public void BuyRemoveAd()
        {
            SendMessage(() => serverService.BuyRemoveAd());
        }

        /// <summary>
        /// This only enqueues; the action does not run here. Because the queue is first-in
        /// first-out, the calls run in the order they were made once a consumer invokes them. Being
        /// public, it also accepts any other action a caller wants deferred.
        /// </summary>
        public void SendMessage(Action action)
        {
            writeQueue.Enqueue(action);
        }

        /// <summary>
        /// The returned queue is the consumer's to empty; its actions run only when the consumer
        /// invokes them.
        /// </summary>
        public Queue<Action> GetQueue()
        {
            Utility.Swap(ref writeQueue, ref readQueue);
            return readQueue;
        }

    }
}
