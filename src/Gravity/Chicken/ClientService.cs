/*
 * Decodes the game server's reply and push messages on the client and republishes them as typed C#
 * events for the rest of the game. The single instance builds a NetworkMessageHandlers table in
 * its constructor. The table maps each ClientServiceMsgType code to a private handler, and
 * RemoteServer.Init later copies these handlers into the network core's table. Each handler reads
 * its fields from the incoming message in a fixed order and raises the matching event. The three
 * push handlers instead pass the unread message to subscribers. The public Raise methods fire the
 * same events from supplied values, so subscribers get the same callbacks whether the data came
 * off the wire or not.
 */
using System.Reflection;
using Lidgren.Network;

namespace Gravity.Chicken
{
	public class ClientService
	{
		static readonly ILogger logger = new UnityLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		/// <summary>
		/// Holds the one instance in a static field, which the runtime initializes once and
		/// thread-safely, so Instance needs no locking.
		/// </summary>
		private class Nested
		{
			internal static readonly ClientService instance = new ClientService ();
		}

		/// <summary>
		/// Assigned from outside through ServerService. RemoteServer.Init stores a
		/// ServerServiceProxy here, so callers can send requests through the same object whose
		/// events they subscribe to.
		/// </summary>
		private IServerService serverService;

		/// <summary>
		/// Internal so RemoteServer can look up handlers by message code. The constructor fills it
		/// once through RegisterHandlers.
		/// </summary>
		internal NetworkMessageHandlers handlers;

		/// <summary>
		/// Private, so other classes cannot create a second service or a second handler table;
		/// Instance returns the one built in Nested.
		/// </summary>
		private ClientService ()
		{
			handlers = new NetworkMessageHandlers ();
			RegisterHandlers ();
		}
		#region events
		/// <summary>
		/// With no subscriber, the matching handler still reads its fields from the message and
		/// then drops the values.
		/// </summary>
		public event System.Action<ServerError> NotifyErrorEvent;

		public event System.Action<AccountResult, string> ReplyCreateAccountEvent;

		public event System.Action<LoginResult, string> 		ReplyLoginEvent;

		public event System.Action<LoginResult>		ReplyLogoutEvent;

		public event System.Action<AccountResult> 		ReplySetUsernameEvent;

		public event System.Action<AccountResult> 		ReplySetUserIconEvent;

		public event System.Action<NetBuffer> 			PushPlayerDataEvent;
		public event System.Action<NetBuffer> 			PushInventoryDataEvent;
		public event System.Action<NetBuffer> 			PushStateDataEvent;

		public event System.Action<string, InventoryResult> ReplyBuyCharacterItemEvent;

		public event System.Action<int, LevelResult> 		ReplyStartGameEvent;

		public event System.Action<int, int, LevelResult> 	ReplyEndGameEvent;

		public event System.Action<string, InventoryResult> ReplyChangeCharacterEvent;

		public event System.Action<string, ItemType> 		ReplyRemoveItemNewFlagEvent;

		public event System.Action<int, InventoryResult> 	ReplyCollectGoldEvent;

		public event System.Action<int, InventoryResult> 	ReplyUnlockLevelEvent;

		public event System.Action<int, InventoryResult>	ReplyClaimDailyRewardEvent;

		public event System.Action<PurchaseResult>			ReplyBuyRemoveAdEvent;
		#endregion

		/// <summary>
		/// Each code registered here is paired with a handler whose read order must match the order
		/// in which the server wrote the fields. RemoteServer copies only the codes that
		/// ClientNetworkService has not already claimed.
		/// </summary>
		private void RegisterHandlers ()
		{
			RegisterHandler ((ushort)ClientServiceMsgType.NotifyError, NotifyError);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyCreateAccount, ReplyCreateAccount);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyLogin, ReplyLogin);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyLogout, ReplyLogout);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplySetUsername, ReplySetUsername);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplySetUserIcon, ReplySetUserIcon);

			RegisterHandler ((ushort)ClientServiceMsgType.PushPlayerData, PushPlayerData);
			RegisterHandler ((ushort)ClientServiceMsgType.PushInventoryData, PushInventoryData);
			RegisterHandler ((ushort)ClientServiceMsgType.PushStateData, PushStateData);
		
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyBuyCharacterItem, ReplyBuyCharacterItem);
		
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyStartGame, ReplyStartGame);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyEndGame, ReplyEndGame);

			RegisterHandler ((ushort)ClientServiceMsgType.ReplyChangeCharacter, ReplyChangeCharacter);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyRemoveItemNewFlag, ReplyRemoveItemNewFlag);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyCollectGold, ReplyCollectGold);
			RegisterHandler ((ushort)ClientServiceMsgType.ReplyUnlockLevel, ReplyUnlockLevel);

			RegisterHandler ((ushort)ClientServiceMsgType.ReplyClaimDailyReward, ReplyClaimDailyReward);

			RegisterHandler ((ushort)ClientServiceMsgType.ReplyBuyRemoveAd, ReplyBuyRemoveAd);
			
		}

		private void RegisterHandler (ushort msgType, NetworkMessageDelegate handler)
		{
			handlers.RegisterHandler (msgType, handler);
		}
		#region handlers
		/// <summary>
		/// The int is cast to ServerError without a range check, so an unknown code reaches
		/// subscribers as an undefined enum value instead of raising an error.
		/// </summary>
		void NotifyError (NetIncomingMessage im)
		{
			var error = (ServerError)im.ReadInt32 ();

			if (NotifyErrorEvent != null) {
				NotifyErrorEvent (error);
			}
		}

		/// <summary>
		/// Reads the int result first and the uid string second; this order must match the server's
		/// write order or both values are misparsed.
		/// </summary>
		void ReplyCreateAccount (NetIncomingMessage im)
		{
			var result = (AccountResult)im.ReadInt32 ();
			var uid = im.ReadString ();

			if (ReplyCreateAccountEvent != null) {
				ReplyCreateAccountEvent (result, uid);
			}
		}

		void ReplyLogin (NetIncomingMessage im)
		{
			var result = (LoginResult)im.ReadInt32 ();
			var sessionId = im.ReadString ();

			if (ReplyLoginEvent != null) {
				ReplyLoginEvent (result, sessionId);
			}
		}

		void ReplyLogout (NetIncomingMessage im)
		{
			var result = (LoginResult)im.ReadInt32 ();

			if (ReplyLogoutEvent != null) {
				ReplyLogoutEvent (result);
			}
		}

		void ReplySetUsername (NetIncomingMessage im)
		{
			var result = (AccountResult)im.ReadInt32 ();

			if (ReplySetUsernameEvent != null) {
				ReplySetUsernameEvent (result);
			}
		}

		void ReplySetUserIcon (NetIncomingMessage im)
		{
			var result = (AccountResult)im.ReadInt32 ();

			if (ReplySetUserIconEvent != null) {
				ReplySetUserIconEvent (result);
			}
		}

		/// <summary>
		/// Passes the message itself, still unread, as a NetBuffer (NetIncomingMessage derives from
		/// it), so the subscriber parses the whole payload. With no subscriber the payload is never
		/// read.
		/// </summary>
		void PushPlayerData (NetIncomingMessage im)
		{
			if (PushPlayerDataEvent != null) {
				PushPlayerDataEvent (im);
			}
		}

		void PushInventoryData (NetIncomingMessage im)
		{
			if (PushInventoryDataEvent != null) {
				PushInventoryDataEvent (im);
			}
		}

		void PushStateData (NetIncomingMessage im)
		{
			if (PushStateDataEvent != null) {
				PushStateDataEvent (im);
			}
		}

		/// <summary>
		/// Unlike the account replies, this message puts the item id string before the int result.
		/// </summary>
		void ReplyBuyCharacterItem (NetIncomingMessage im)
		{
			var itemId = im.ReadString ();
			var result = (InventoryResult)im.ReadInt32 ();

			if (ReplyBuyCharacterItemEvent != null) {
				ReplyBuyCharacterItemEvent (itemId, result);
			}
		}

		void ReplyStartGame (NetIncomingMessage im)
		{
			var levelId = im.ReadInt32 ();
			var result = (LevelResult)im.ReadInt32 ();

			if (ReplyStartGameEvent != null) {
				ReplyStartGameEvent (levelId, result);
			}
		}

		/// <summary>
		/// Reads three ints in order: level id, star count, then result. For example, a payload of
		/// 3, 2 and a LevelResult code raises ReplyEndGameEvent(3, 2, that result).
		/// </summary>
		void ReplyEndGame (NetIncomingMessage im)
		{
			var levelId = im.ReadInt32 ();
			var starNumber = im.ReadInt32 ();
			var result = (LevelResult)im.ReadInt32 ();

			if (ReplyEndGameEvent != null) {
				ReplyEndGameEvent (levelId, starNumber, result);
			}
		}

		void ReplyChangeCharacter (NetIncomingMessage im)
		{
			var itemId = im.ReadString ();
			var result = (InventoryResult)im.ReadInt32 ();

			if (ReplyChangeCharacterEvent != null) {
				ReplyChangeCharacterEvent (itemId, result);
			}
		}

		/// <summary>
		/// The second int is cast to ItemType rather than a result code, so this reply carries no
		/// success or failure status.
		/// </summary>
		void ReplyRemoveItemNewFlag (NetIncomingMessage im)
		{
			var itemId = im.ReadString ();
			var itemType = (ItemType)im.ReadInt32 ();

			if (ReplyRemoveItemNewFlagEvent != null) {
				ReplyRemoveItemNewFlagEvent (itemId, itemType);
			}
		}

		/// <summary>
		/// The gold value is passed on exactly as sent; nothing here adds it to any balance.
		/// </summary>
		void ReplyCollectGold (NetIncomingMessage im)
		{
			var gold = im.ReadInt32 ();
			var result = (InventoryResult)im.ReadInt32 ();

			if (ReplyCollectGoldEvent != null) {
				ReplyCollectGoldEvent (gold, result);
			}
		}

		void ReplyUnlockLevel (NetIncomingMessage im)
		{
			var levelId = im.ReadInt32 ();
			var result = (InventoryResult)im.ReadInt32 ();

			if (ReplyUnlockLevelEvent != null) {
				ReplyUnlockLevelEvent (levelId, result);
			}
		}

		/// <summary>
		/// The count comes before the result, the same layout as the other inventory replies that
		/// lead with an int.
		/// </summary>
		void ReplyClaimDailyReward (NetIncomingMessage im)
		{
			var count = im.ReadInt32 ();
			var result = (InventoryResult)im.ReadInt32 ();

			if (ReplyClaimDailyRewardEvent != null) {
				ReplyClaimDailyRewardEvent (count, result);
			}
		}

		void ReplyBuyRemoveAd (NetIncomingMessage im)
		{
			var result = (PurchaseResult)im.ReadInt32 ();

			if (ReplyBuyRemoveAdEvent != null) {
				ReplyBuyRemoveAdEvent (result);
			}
		}
		#endregion

		#region raise event
		/// <summary>
		/// Fires NotifyErrorEvent without a network message, producing the same callbacks the
		/// NotifyError handler would. Each Raise method below does the same for its own event.
		/// </summary>
		public void RaiseNotifyErrorEvent (ServerError error)
		{
			if (NotifyErrorEvent != null) {
				NotifyErrorEvent (error);
			}
		}

		public void RaiseReplyCreateAccountEvent (AccountResult result, string uid)
		{
			if (ReplyCreateAccountEvent != null) {
				ReplyCreateAccountEvent (result, uid);
			}
		}

		public void RaiseReplyLoginEvent (LoginResult result, string sessionId)
		{
			if (ReplyLoginEvent != null) {
				ReplyLoginEvent (result, sessionId);
			}
		}

		public void RaiseReplyLogoutEvent (LoginResult result)
		{
			if (ReplyLogoutEvent != null) {
				ReplyLogoutEvent (result);
			}
		}

		public void RaiseReplySetUsernameEvent (AccountResult result)
		{
			if (ReplySetUsernameEvent != null) {
				ReplySetUsernameEvent (result);
			}
		}

		public void RaiseReplySetUserIconEvent (AccountResult result)
		{
			if (ReplySetUserIconEvent != null) {
				ReplySetUserIconEvent (result);
			}
		}

		/// <summary>
		/// Subscribers read directly from the given buffer, so its current read position is where
		/// their parsing starts.
		/// </summary>
		public void RaisePushPlayerDataEvent (NetBuffer buffer)
		{
			if (PushPlayerDataEvent != null) {
				PushPlayerDataEvent (buffer);
			}
		}

		public void RaisePushInventoryDataEvent (NetBuffer buffer)
		{
			if (PushInventoryDataEvent != null) {
				PushInventoryDataEvent (buffer);
			}
		}

		public void RaisePushStateDataEvent (NetBuffer buffer)
		{
			if (PushStateDataEvent != null) {
				PushStateDataEvent (buffer);
			}
		}

		public void RaiseReplyBuyCharacterItemEvent (string itemID, InventoryResult result)
		{
			if (ReplyBuyCharacterItemEvent != null) {
				ReplyBuyCharacterItemEvent (itemID, result);
			}
		}

		public void RaiseReplyStartGameEvent (int levelID, LevelResult result)
		{
			if (ReplyStartGameEvent != null) {
				ReplyStartGameEvent (levelID, result);
			}
		}

		public void RaiseReplyEndGameEvent (int levelID, int starNumber, LevelResult result)
		{
			if (ReplyEndGameEvent != null) {
				ReplyEndGameEvent (levelID, starNumber, result);
			}
		}

		public void RaiseReplyChangeCharacterEvent (string itemID, InventoryResult result)
		{
			if (ReplyChangeCharacterEvent != null) {
				ReplyChangeCharacterEvent (itemID, result);
			}
		}

		public void RaiseReplyRemoveItemNewFlagEvent (string itemID, ItemType itemType)
		{
			if (ReplyRemoveItemNewFlagEvent != null) {
				ReplyRemoveItemNewFlagEvent (itemID, itemType);
			}
		}

		public void RaiseReplyCollectGoldEvent (int gold, InventoryResult result)
		{
			if (ReplyCollectGoldEvent != null) {
				ReplyCollectGoldEvent (gold, result);
			}
		}

		public void RaiseReplyUnlockLevelEvent (int levelID, InventoryResult result)
		{
			if (ReplyUnlockLevelEvent != null) {
				ReplyUnlockLevelEvent (levelID, result);
			}
		}

		public void RaiseReplyClaimDailyRewardEvent (int count, InventoryResult result)
		{
			if (ReplyClaimDailyRewardEvent != null) {
				ReplyClaimDailyRewardEvent (count, result);
			}
		}

		public void RaiseReplyBuyRemoveAdEvent(PurchaseResult result)
		{
			if (ReplyBuyRemoveAdEvent != null)
			{
				ReplyBuyRemoveAdEvent (result);
			}
		}
		#endregion
		public IServerService ServerService {
			get {
				return serverService;
			}
			set {
				serverService = value;
			}
		}

		/// <summary>
		/// Returns the instance held by Nested, whose construction registers all the message
		/// handlers.
		/// </summary>
		public static ClientService Instance {
			get { return Nested.instance; }
		}
	}
}
