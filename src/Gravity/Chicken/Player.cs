/*
 * Player save document that wraps a PlayerMessage. Each property reads straight from the message
 * and writes through MarkableObject.SetProperty, passing the old value, the new value, a setter
 * lambda and the property's own number. The numbers run from 0 to 7 in declaration order, with no
 * two alike. GetMessageBuffer serializes the whole message into a Lidgren outgoing message created
 * by the NetworkCore client.
 */
using Gravity.Network;
using Lidgren.Network;


namespace Gravity.Chicken
{
    public class Player : MarkableObject
    {
        private PlayerMessage message;

        public Player()
        {
            message = new PlayerMessage();
        }


        /// <summary>
        /// Serializes the entire message each time it is called, not only the properties that
        /// changed.
        /// </summary>
        public NetBuffer GetMessageBuffer()
        {
            NetOutgoingMessage buffer = NetworkCore.Instance.Client.CreateMessage();
            this.message.Serialize(buffer);
            return buffer;
        }



        //*********************************************
        public string UserID
        {
            get
            {
                return this.message.UserID;
            }
            set
            {
                // Each setter hands SetProperty the current message value as the old value, so
                // SetProperty sees both values before the lambda stores the new one.
                SetProperty(this.message.UserID, value, x => this.message.UserID = x, 0);
            }
        }

        //*********************************************
        public string Username
        {
            get
            {
                return this.message.Username;
            }
            set
            {
                SetProperty(this.message.Username, value, x => this.message.Username = x, 1);
            }
        }

        //*********************************************
        public string UserIcon
        {
            get
            {
                return this.message.UserIcon;
            }
            set
            {
                SetProperty(this.message.UserIcon, value, x => this.message.UserIcon = x, 2);
            }
        }

        //*********************************************
        public long Gold
        {
            get
            {
                return this.message.Gold;
            }
            set
            {
                // Gold and Diamond are longs, numbered 3 and 4.
                SetProperty(this.message.Gold, value, x => this.message.Gold = x, 3);
            }
        }

        //*********************************************
        public long Diamond
        {
            get
            {
                return this.message.Diamond;
            }
            set
            {
                SetProperty(this.message.Diamond, value, x => this.message.Diamond = x, 4);
            }
        }

        //*********************************************
        public string CurrentCharacter
        {
            get
            {
                return this.message.CurrentCharacter;
            }
            set
            {
                SetProperty(this.message.CurrentCharacter, value, x => this.message.CurrentCharacter = x, 5);
            }
        }

        //*********************************************
        public System.DateTime GotRewardTime
        {
            get
            {
                return this.message.GotRewardTime;
            }
            set
            {
                // Numbered 6. The value goes into the message unchanged.
                SetProperty(this.message.GotRewardTime, value, x => this.message.GotRewardTime = x, 6);
            }
        }

        //*********************************************
        public bool RemoveAD
        {
            get
            {
                return this.message.RemoveAD;
            }
            set
            {
                // RemoveAD takes the last number, 7. A new property would need a number not
                // already used here.
                SetProperty(this.message.RemoveAD, value, x => this.message.RemoveAD = x, 7);
            }
        }
    }
}
