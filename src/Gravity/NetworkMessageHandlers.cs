/*
 * Maps ushort message type codes to NetworkMessageDelegate handlers, with at most one handler per
 * code. RegisterHandler replaces an existing handler with a warning. AddHandlers merges another
 * table's entries in. GetHandler returns null for an unknown code.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Gravity
{
    public class NetworkMessageHandlers
    {
        
        private static readonly ILogger logger = new UnityLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Dictionary<ushort, NetworkMessageDelegate> handlers = new Dictionary<ushort, NetworkMessageDelegate>();

        public NetworkMessageHandlers()
        {
        }

        public void RegisterHandler(ushort msgType, NetworkMessageDelegate handler)
        {
            // Nulls are rejected here, and AddHandlers copies only entries that came through this
            // method. A null from GetHandler therefore always means the code has no handler.
            if (handler == null)
            {
                logger.Error("Handler is null");
                return;
            }

            if (handlers.ContainsKey(msgType))
            {
                logger.Warn("Replace replace {0}", msgType);
                // Removing before Add keeps Add from throwing on the duplicate key.
                handlers.Remove(msgType);
            }

            logger.Trace("RegisterHandler msgType: {0} handler {1}", msgType, handler.Method.Name);

            handlers.Add(msgType, handler);
        }

        public void UnregisterHandler(ushort msgType)
        {
            if (!handlers.ContainsKey(msgType))
            {
                logger.Warn("Unregistered msgType " + msgType);
                return;
            }

            logger.Trace("UnregisterHandler msgType: {0}", msgType);
            handlers.Remove(msgType);
        }

        public void AddHandlers(NetworkMessageHandlers newHandlers)
        {
            foreach(KeyValuePair<ushort ,NetworkMessageDelegate> kvp in newHandlers.handlers)
            {
                // Dictionary.Add throws on a code already present here, unlike RegisterHandler.
                // Entries copied before that point stay added.
                handlers.Add(kvp.Key, kvp.Value);
            }
        }


        public NetworkMessageDelegate GetHandler(ushort msgType)
        {
            if (handlers.ContainsKey(msgType))
                return handlers[msgType];

            return null;
        }

        public void ClearHandler()
        {
            if(handlers != null)
            {
                handlers.Clear();
            }
        }
    }
}
