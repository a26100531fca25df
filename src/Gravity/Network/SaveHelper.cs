using System.IO;
using System.Linq;
using Gravity.Chicken;
using Newtonsoft.Json;

namespace Gravity.Network
{
    /// <summary>
    /// Save files: the object's JSON, encrypted by the EncryptionService, after the HMAC of the
    /// encrypted bytes. A file whose HMAC does not match loads as null.
    /// </summary>
    public static class SaveHelper
    {
        public static void Save(object obj, string path, EncryptionService encryption, JsonConverter converter)
        {
            var data = encryption.EncodeString(JsonConvert.SerializeObject(obj, converter));
            var hmac = encryption.GetHmac(data);
            File.WriteAllBytes(path, hmac.Concat(data).ToArray());
        }

        public static T Load<T>(string path, EncryptionService encryption)
        {
            var file = File.ReadAllBytes(path);
            int hmacSize = encryption.Hmac.HashSize / 8;
            var data = file.Skip(hmacSize).ToArray();
            if (!encryption.GetHmac(data).SequenceEqual(file.Take(hmacSize)))
                return default(T);

            return JsonConvert.DeserializeObject<T>(encryption.DecodeString(data));
        }
    }
}
