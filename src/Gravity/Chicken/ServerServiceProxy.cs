/*
 * Turns each server request into one outgoing network message and sends it through a shared
 * Lidgren client. Each request method writes a ushort message-type tag first, then its arguments
 * in a fixed order. It then hands the message to SendMessage with reliable ordered delivery.
 * SendMessage passes the finished message through the codec before giving it to the client, so the
 * client and the codec are the only state shared across calls. The receiver must read the tag and
 * fields in exactly the order they are written here.
 */
namespace Gravity.Chicken
{
    using Gravity.Chicken.Protocol;
    using Lidgren.Network;
    public class ServerServiceProxy : IServerService
    {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private NetClient client;
        
        /// <summary>
        /// Built from the same client in the constructor; every outgoing message goes through it in
        /// SendMessage just before the client sends it.
        /// </summary>
        private MessageCodec messageEncoder;
        
        public ServerServiceProxy(NetClient client)
        {
            this.client = client;
            this.messageEncoder = new MessageCodec(client);
        }

        /// <summary>
        /// Writes the tag, then the username, then the password. Swapping the two string writes
        /// would swap the values on the receiving side, because nothing on the wire labels the
        /// fields.
        /// </summary>
        public void CreateAccount(string username, string password)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.CreateAccount);
            message.Write(username);
            message.Write(password);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void Login(string username, string password)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.Login);
            message.Write(username);
            message.Write(password);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Sends only the tag with no payload. The other parameterless requests (the Get calls and
        /// BuyRemoveAd) follow the same shape.
        /// </summary>
        public void Logout()
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.Logout);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        
        public void SetUsername(string username)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.SetUsername);
            message.Write(username);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void SetUserIcon(string icon)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.SetUserIcon);
            message.Write(icon);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetPlayerData()
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.GetPlayerData);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetInventoryData()
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.GetInventoryData);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void GetStateData()
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.GetStateData);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void BuyCharacterItem(string itemID)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.BuyCharacterItem);
            message.Write(itemID);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The level ID goes on the wire as a full int, so the reader must read an int and not a
        /// narrower type after the tag.
        /// </summary>
        public void StartGame(int levelID)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.StartGame);
            message.Write(levelID);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// Writes two ints in order: level ID first, then star number. For example, EndGame(3, 2)
        /// puts the tag, then 3, then 2.
        /// </summary>
        public void EndGame(int levelID, int starNumber)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.EndGame);
            message.Write(levelID);
            message.Write(starNumber);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void ChangeCharacter(string itemID)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.ChangeCharacter);
            message.Write(itemID);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        /// <summary>
        /// The item type is cast to int, so the enum travels as its underlying number. Renumbering
        /// ItemType members changes what the receiver sees for the same name.
        /// </summary>
        public void RemoveItemNewFlag(string itemID,ItemType itemType)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.RemoveItemNewFlag);
            message.Write(itemID);
            message.Write((int)itemType);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void CollectGold(int gold)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.CollectGold);
            message.Write(gold);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        public void UnlockLevel(int levelID)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.UnlockLevel);
            message.Write(levelID);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }
        
        /// <summary>
        /// The count is written as a single int after the tag. Its meaning and range are left to
        /// the receiving side, since nothing here checks it.
        /// </summary>
        public void ClaimDailyReward(int count)
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.ClaimDailyReward);
            message.Write(count);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }

        public void BuyRemoveAd()
        {
            NetOutgoingMessage message = this.CreateMessage();
            message.Write((ushort)ServerServiceMsgType.BuyRemoveAd);
            this.SendMessage(message, NetDeliveryMethod.ReliableOrdered);
        }

        
        /// <summary>
        /// Messages come from the client itself; request methods fill them and must pass them to
        /// SendMessage rather than sending them directly.
        /// </summary>
        public NetOutgoingMessage CreateMessage()
        {
            return this.client.CreateMessage();
        }

        /// <summary>
        /// Encoding runs after all fields are written and before the send. Sending through the
        /// client directly would skip the codec step. The request methods ignore the returned send
        /// result, so a failed send is not reported to their callers.
        /// </summary>
        public NetSendResult SendMessage(NetOutgoingMessage msg, NetDeliveryMethod method)
        {
            this.messageEncoder.EncodeMessage(msg);
            return this.client.SendMessage(msg, method);
        }
    }
}
