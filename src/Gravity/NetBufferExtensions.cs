using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lidgren.Network;
using Newtonsoft.Json;

namespace Gravity
{
    /// <summary>
    /// Values that NetBuffer has no pair for: DateTime, the changes of a message dictionary, and
    /// whole objects (as JSON text).
    /// </summary>
    public static class NetBufferExtensions
    {
        public static void Write(this NetBuffer buffer, DateTime value)
        {
            buffer.Write(value.ToBinary());
        }

        public static DateTime ReadDateTime(this NetBuffer buffer)
        {
            return DateTime.FromBinary(buffer.ReadInt64());
        }

        /// <summary>
        /// Writes the entries of current that are new or changed since last, then the keys that are
        /// gone, and makes last a copy of current.
        /// </summary>
        public static void WriteMessageDictionaryDelta<TKey, TValue>(this NetBuffer buffer, IDictionary<TKey, TValue> current, IDictionary<TKey, TValue> last) where TValue : IMessage, IMarkable
        {
            var changed = current.Where(pair => {
                TValue sent;
                return !last.TryGetValue(pair.Key, out sent) || !ReferenceEquals(sent, pair.Value) || pair.Value.DirtyFlags != 0;
            }).ToList();
            var removed = last.Keys.Where(key => !current.ContainsKey(key)).ToList();

            buffer.Write(changed.Count);
            foreach (var pair in changed)
            {
                buffer.Write(Convert.ToString(pair.Key, CultureInfo.InvariantCulture));
                pair.Value.Serialize(buffer);
            }
            buffer.Write(removed.Count);
            foreach (var key in removed)
            {
                buffer.Write(Convert.ToString(key, CultureInfo.InvariantCulture));
            }

            last.Clear();
            foreach (var pair in current)
            {
                last.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Applies what WriteMessageDictionaryDelta wrote: changed entries are read into the
        /// existing value, new ones are added, and gone ones removed.
        /// </summary>
        public static void ReadMessageDictionaryDelta<TKey, TValue>(this NetBuffer buffer, IDictionary<TKey, TValue> dictionary) where TValue : IMessage, new()
        {
            int count = buffer.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TKey key = ReadKey<TKey>(buffer);
                TValue value;
                if (dictionary.TryGetValue(key, out value))
                {
                    value.Deserialize(buffer);
                }
                else
                {
                    value = new TValue();
                    value.Deserialize(buffer);
                    dictionary.Add(key, value);
                }
            }

            count = buffer.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                dictionary.Remove(ReadKey<TKey>(buffer));
            }
        }

        private static TKey ReadKey<TKey>(NetBuffer buffer)
        {
            return (TKey)Convert.ChangeType(buffer.ReadString(), typeof(TKey), CultureInfo.InvariantCulture);
        }

        public static void WriteObject(this NetBuffer buffer, object value)
        {
            buffer.Write(JsonConvert.SerializeObject(value));
        }

        public static object ReadObject(this NetBuffer buffer, Type type)
        {
            return JsonConvert.DeserializeObject(buffer.ReadString(), type);
        }
    }
}
