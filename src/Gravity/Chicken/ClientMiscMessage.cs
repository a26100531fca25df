/*
 * Plain data classes for client requests and item lists, with public fields and no serialization
 * code of their own.
 */
using System.Collections.Generic;

namespace Gravity.Chicken 
{
    public class PlatformInfo
    {
        public DevicePlatform devicePlatform;
        public string dataEyeID;
        public string channelID;
        public string clientVersionCode;
    }

    public class ServiceMailMessage
    {
        public string content;
        public string contact;
    }

    public class ConsumeFragmentMessage
    {
        /// <summary>
        /// Each entry names an item, its type and a count. The constructor creates an empty list,
        /// so the field is not null before items are added.
        /// </summary>
        public List<ConsumeFragementItem> fragmentList;

        public ConsumeFragmentMessage()
        {
            fragmentList = new List<ConsumeFragementItem>();
        }
    }

    public class ConsumeFragementItem
    {
        public string itemID;
        public ItemType itemType;
        public int number;

        //used for instance
        public int instanceID;
    }

    public class ItemListMessage
    {
        /// <summary>
        /// Created empty by the constructor, like the fragment list above.
        /// </summary>
        public List<ItemData> itemList;

        public ItemListMessage()
        {
            itemList = new List<ItemData>();
        }
    }

    public class ItemData
    {
        public string itemID;
        public ItemType itemType;

        //used for instance
        public int instanceID;

        public int number; //表示个数
    }

}
