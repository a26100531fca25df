/*
 * Runs the game server inside the client process and wires the client to it. Init connects
 * ClientService to a queueing wrapper around LocalServerService and points the network services at
 * a proxy over NetworkCore's client. It then swaps in the client network handlers and starts the
 * session with BeginGame. Each Update call reads network messages and then runs the actions
 * collected by the wrapper. The two message classes serialize inventory and level state as
 * dictionary deltas, and for state also bit-flagged scalar fields.
 */
using System.Collections.Generic;
using Gravity.DataBinding;
using Lidgren.Network;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Gravity.Chicken {
    public class LocalServer : IServer {
        private LocalServerService localServerService = null;
        private ServerServiceWrapper serverServiceWrapper = null;
        private NetworkCore networkClient = null;

        public LocalServer() {
        }

        public void Init() {
            networkClient = NetworkCore.Instance;

            ClientService clientService = ClientService.Instance;
            ClientNetworkService clientNetworkService = ClientNetworkService.Instance;
            ServerNetworkServiceProxy serverProxy = new ServerNetworkServiceProxy(networkClient.Client);

            localServerService = LocalServerService.Instance;
            // The service's dependencies are assigned before its Init runs; BeginGame later pushes
            // data through clientService, so clientService has to be set by then.
            localServerService.clientService = clientService;
            localServerService.remoteServerService = serverProxy;
            localServerService.Init();

            // Client requests go through the wrapper rather than straight to the service, and the
            // wrapper's queue is drained in Update.
            serverServiceWrapper = new ServerServiceWrapper(localServerService);
            clientNetworkService.ServerService = serverProxy;
            clientService.ServerService = serverServiceWrapper;

            // Client's message handler
            networkClient.Handlers.ClearHandler();
            // Handlers are cleared first so that only the client network service's handlers answer
            // incoming messages.
            networkClient.Handlers.AddHandlers(clientNetworkService.handlers);

            // The client starts with the saved player, inventory and state; EndGame in Shutdown
            // is its counterpart.
            localServerService.BeginGame();
        }

        public void Update() {
            // Message from server to client
            networkClient.GetMessage();

            // Actions run in the order they were queued. An action that queues another during the
            // loop also runs in this same Update, because the count is checked again on each pass.
            Queue<System.Action> queue = serverServiceWrapper.GetQueue();
            while (queue.Count > 0) {
                System.Action action = queue.Dequeue();
                action.Invoke();
            }
        }

        public void Shutdown() {
            // EndGame saves player, inventory and state, so it runs before the service's Shutdown,
            // which shuts the database down.
            networkClient.Shutdown();
            localServerService.EndGame();
            localServerService.Shutdown();
        }
    }

    [MessageCodeGeneration(true, true)]
    public class InventoryMessageEx : MarkableObject, IMessage, INotifyPropertyChanged {
        private Dictionary<string, CharacterItem> characterItems = null;
        public Dictionary<string, CharacterItem> CharacterItems { get { return characterItems; } set { characterItems = value; } }
        /// <summary>
        /// Private second dictionary handed to WriteMessageDictionaryDelta together with
        /// characterItems; Deserialize does not touch it.
        /// </summary>
        private Dictionary<string, CharacterItem> _characterItems = null;

        public InventoryMessageEx() : base() {
            characterItems = new Dictionary<string, CharacterItem>();

            _characterItems = new Dictionary<string, CharacterItem>();
        }

        public void Serialize(NetBuffer buffer) {
            // There are no scalar fields here, so the dirty flags are cleared without being
            // written. Deserialize reads no flag byte, and the stream holds only the dictionary
            // delta.
            dirtyFlags = 0;

            buffer.WriteMessageDictionaryDelta(characterItems, _characterItems);
        }

        public void Deserialize(NetBuffer buffer) {
            buffer.ReadMessageDictionaryDelta(characterItems);
        }

        public event System.Action<object, string> PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName) {
            if(PropertyChanged != null)
                PropertyChanged(this, propertyName);
        }
    }

    [MessageCodeGeneration(true, true)]
    public class StateMessageEx : MarkableObject, IMessage, INotifyPropertyChanged {
        private Dictionary<int, LevelItem> levelItems = null;
        public Dictionary<int, LevelItem> LevelItems { get { return levelItems; } set { levelItems = value; } }
        private int currentLevelID = 0;
        public int CurrentLevelID {
            get { return currentLevelID; }
            set {
                SetProperty(ref currentLevelID, value, 0);
                NotifyPropertyChanged("CurrentLevelID");
            }
        }
        private int previousPlayLevel = 0;
        public int PreviousPlayLevel {
            get { return previousPlayLevel; }
            set {
                SetProperty(ref previousPlayLevel, value, 1);
                NotifyPropertyChanged("PreviousPlayLevel");
            }
        }
        private Dictionary<int, LevelItem> _levelItems = null;

        public StateMessageEx() : base() {
            levelItems = new Dictionary<int, LevelItem>();

            _levelItems = new Dictionary<int, LevelItem>();
        }

        public void Serialize(NetBuffer buffer) {
            // Layout: the flag value, then CurrentLevelID if bit 1 is set, then PreviousPlayLevel
            // if bit 2 is set, then the level dictionary delta; Deserialize reads in the same
            // order. Example: flags equal to 2 write only PreviousPlayLevel before the delta.
            buffer.Write(dirtyFlags);
            if((dirtyFlags & 1) != 0) {
                buffer.Write(this.CurrentLevelID);
            }
            if((dirtyFlags & 2) != 0) {
                buffer.Write(this.PreviousPlayLevel);
            }

            // Flags are cleared after the fields are written, so the next Serialize carries only
            // later changes.
            dirtyFlags = 0;

            buffer.WriteMessageDictionaryDelta(levelItems, _levelItems);
        }

        public void Deserialize(NetBuffer buffer) {
            // The flags are read back as a single byte, and bits 1 and 2 select which fields
            // follow.
            int dirtyFlags = buffer.ReadByte();
            if((dirtyFlags & 1) != 0) {
                // Assigning through the setters raises PropertyChanged on the receiving object for
                // each field received.
                this.CurrentLevelID = buffer.ReadInt32();
            }
            if((dirtyFlags & 2) != 0) {
                this.PreviousPlayLevel = buffer.ReadInt32();
            }

            buffer.ReadMessageDictionaryDelta(levelItems);
        }

        public event System.Action<object, string> PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName) {
            if(PropertyChanged != null)
                PropertyChanged(this, propertyName);
        }
    }
}
