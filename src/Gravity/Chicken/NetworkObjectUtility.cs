/*
 * Helpers for network objects keyed by InstanceID: creating one with a given ID, rekeying a
 * dictionary by its values' IDs, and drawing random positive keys that avoid given collections.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;

namespace Gravity.Chicken {
    public static class NetworkObjectUtility {
        const int UniqueKeyMaxIterationCount = 10;

        public static T CreateObject<T>(int instanceID) where T : INetworkObject, new() {
            T obj = new T();
            obj.InstanceID = instanceID;
            return obj;
        }

        public static void RebuildDictionary<T>(IDictionary<int, T> dictionary) where T : INetworkObject {
            // Values are copied out before Clear so they can be re-added under their own
            // InstanceID. A duplicate InstanceID makes Add throw, which leaves the dictionary only
            // partly rebuilt.
            List<T> list = new List<T>(dictionary.Values);
            dictionary.Clear();

            foreach(T value in list) {
                dictionary.Add(value.InstanceID, value);
            }
        }

        public static int GenerateKey(ICollection<int> keys) {
            int result;
            int iterator = 0;
            do {
                // At most ten draws are made, and running out throws ApplicationException.
                if(iterator >= UniqueKeyMaxIterationCount) {
                    throw new ApplicationException("Key generation failed");
                }
                // Masking off the sign bit keeps keys non-negative, so -5 becomes 2147483643. A
                // zero is drawn again, so 0 is never returned.
                result = Gravity.Chicken.Utility.GenerateRandomInt32() & int.MaxValue;
                iterator++;
            } while(keys.Contains(result) || result == 0);

            return result;
        }

        public static int GenerateKey(ICollection<int> keys, ICollection<int> cacheKeys) {
            int result;
            int iterator = 0;
            do {
                if(iterator >= UniqueKeyMaxIterationCount) {
                    throw new ApplicationException("Key generation failed");
                }
                result = Gravity.Chicken.Utility.GenerateRandomInt32() & int.MaxValue;
                // The key must be absent from both collections, so it is unused in either one.
                iterator++;
            } while(keys.Contains(result) || cacheKeys.Contains(result) || result == 0);

            return result;
        }

        public static int GenerateKey() {
            int result;
            int iterator = 0;
            do {
                if(iterator >= UniqueKeyMaxIterationCount) {
                    throw new ApplicationException("Key generation failed");
                }
                result = Gravity.Chicken.Utility.GenerateRandomInt32() & int.MaxValue;
                iterator++;
            } while(result == 0);

            return result;
        }
    }
}
