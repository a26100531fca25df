/*
 * Level-progress save document that wraps a StateMessageEx. LevelItems, CurrentLevelID and
 * PreviousPlayLevel are numbered 0 to 2 and written through MarkableObject.SetProperty.
 * GetMessageBuffer serializes the message into a Lidgren outgoing message from the NetworkCore
 * client.
 */
using Gravity.Network;
using Lidgren.Network;

namespace Gravity.Chicken {


    public class State : MarkableObject {

        private StateMessageEx message;

        public State(){
            message = new StateMessageEx();
        }

        public NetBuffer GetMessageBuffer(){
            NetOutgoingMessage buffer = NetworkCore.Instance.Client.CreateMessage();
            this.message.Serialize(buffer);
            return buffer;
        }

        public void Reset()
        {
            
        }


        public System.Collections.Generic.Dictionary<int, LevelItem> LevelItems
        {
            get
            {
                return this.message.LevelItems;
            }
            set
            {
                // Replacing the dictionary goes through SetProperty. Getters return the message's
                // own dictionary.
                SetProperty(this.message.LevelItems, value, x => this.message.LevelItems = x, 0);
            }
        }

        public int CurrentLevelID
        {
            get
            {
                return this.message.CurrentLevelID;
            }
            set
            {
                SetProperty(this.message.CurrentLevelID, value, x => this.message.CurrentLevelID = x, 1);
            }
        }

        public int PreviousPlayLevel
        {
            get
            {
                return this.message.PreviousPlayLevel;
            }
            set
            {
                SetProperty(this.message.PreviousPlayLevel, value, x => this.message.PreviousPlayLevel = x, 2);
            }
        }
    }
}
