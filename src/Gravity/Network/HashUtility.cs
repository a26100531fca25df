using System;
using System.Security.Cryptography;
using System.Text;

namespace Gravity.Network
{
    public static class HashUtility
    {
        /// <summary>
        /// MD5 of the string's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string GetMD5Hash(string data)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(data))).ToLowerInvariant();
        }
    }
}
