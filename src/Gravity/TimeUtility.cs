using System;

namespace Gravity
{
    /// <summary>
    /// The game's clock for rewards and cool-downs.
    /// </summary>
    public static class TimeUtility
    {
        public static DateTime Now()
        {
            return DateTime.Now;
        }
    }
}
