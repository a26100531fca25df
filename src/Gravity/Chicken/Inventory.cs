/*
 * Inventory save document that wraps an InventoryMessageEx. Its CharacterItems setter passes the
 * old value, the new value and a setter to MarkableObject.SetProperty under number 0.
 * GetMessageBuffer serializes the message into a Lidgren outgoing message created by the
 * NetworkCore client.
 */
using Gravity.Network;
using Lidgren.Network;

namespace Gravity.Chicken {
    public class Inventory : MarkableObject{

        private InventoryMessageEx message;

        public Inventory(){
            message = new InventoryMessageEx();
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int CurrentCellCount()
        {
            int count =0;
            return count;
        }
        public NetBuffer GetMessageBuffer(){
            NetOutgoingMessage buffer = NetworkCore.Instance.Client.CreateMessage();
            this.message.Serialize(buffer);
            return buffer;
        }


        public void Clear()
        {
            
            
        }



        public System.Collections.Generic.Dictionary<string, CharacterItem> CharacterItems
        {
            get
            {
                return this.message.CharacterItems;
            }
            set
            {
                // Writes go through SetProperty with this property's number, 0, rather than
                // assigning the message directly.
                SetProperty(this.message.CharacterItems, value, x => this.message.CharacterItems = x, 0);
            }
        }

        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
