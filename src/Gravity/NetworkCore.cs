using System;
using Lidgren.Network;
using UnityEngine;

namespace Gravity
{
    /// <summary>
    /// Owns the network client and the table of message handlers. Initialized is raised in Start,
    /// once every object of the scene has subscribed in its Awake; GetMessage hands each message
    /// received to the handler of its type id, and each status change of the connection to
    /// StatusChanged.
    /// </summary>
    public class NetworkCore : MonoBehaviour
    {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static NetworkCore instance;
        private NetClient client;
        private NetworkMessageHandlers handlers = new NetworkMessageHandlers();

        public event Action Initialized;
        public event Action<NetConnectionStatus> StatusChanged;

        public NetClient Client
        {
            get { return client; }
        }

        public NetworkMessageHandlers Handlers
        {
            get { return handlers; }
        }

        public static NetworkCore Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(NetworkCore)) as NetworkCore;

                    if (!instance)
                        Debug.Log("Can not find NetworkCore instance");
                }

                return instance;
            }
        }

        void Awake()
        {
            instance = this;
            client = new NetClient();
        }

        void Start()
        {
            if (Initialized != null)
                Initialized();
        }

        void OnDisable()
        {
            instance = null;
        }

        public void GetMessage()
        {
            NetIncomingMessage message;
            while ((message = client.ReadMessage()) != null)
            {
                if (message.MessageType == NetIncomingMessageType.StatusChanged)
                {
                    if (StatusChanged != null)
                        StatusChanged((NetConnectionStatus)message.ReadByte());
                    continue;
                }
                ushort msgType = message.ReadUInt16();
                NetworkMessageDelegate handler = handlers.GetHandler(msgType);
                if (handler == null)
                {
                    logger.Warn("No handler for msgType {0}", msgType);
                    continue;
                }
                handler(message);
            }
        }

        public void Shutdown()
        {
            client.Shutdown("Shutdown");
        }
    }
}
