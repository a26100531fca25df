/*
 * Plain data for a pushed system event: its type plus one string of arguments.
 */
using Lidgren.Network;

namespace Gravity.Chicken 
{
    /// <summary>
    /// 系统事件
    /// </summary>
    public class SystemEventMessage
    {
        public SystemEventType type;
        public string args;
    }
}
