using System;
using System.Security.Cryptography;

namespace Gravity.Chicken
{
    public static class Utility
    {
        /// <summary>
        /// A random Int32 over its whole range, negative values included.
        /// </summary>
        public static int GenerateRandomInt32()
        {
            return BitConverter.ToInt32(RandomNumberGenerator.GetBytes(4), 0);
        }

        public static void Swap<T>(ref T lhs, ref T rhs)
        {
            T temp = lhs;
            lhs = rhs;
            rhs = temp;
        }
    }
}
