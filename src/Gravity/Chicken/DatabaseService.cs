/*
 * Holds the four game documents (player, inventory, state and version) and a metadata record of
 * per-document write counts, and persists them as encrypted JSON files under persistentDataPath.
 * Load builds the paths and starts the save worker. It then reads the files, falling back to an
 * underscore-prefixed backup for each one, and seeds new documents from NewUserData if reading
 * fails. Game code changes a document and calls the matching Update, which takes a JSON snapshot
 * under saveLock, flags it, and wakes the worker. The worker's SaveDocuments writes the flagged
 * snapshots and bumps their counters. CreateDocumentPackage turns the live documents and counters
 * into a package for cloud sync. Load must run before Update, UpdateAll or Shutdown, because the
 * worker is created there.
 */
using Gravity.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Gravity.Chicken
{
    public class DatabaseService
    {

        private NewUserData newUserData;

        /// <summary>
        /// Live documents handed out by the Find methods. A change to one reaches disk only after
        /// the matching Update is called.
        /// </summary>
        internal Player playerDoc;
        internal Inventory inventoryDoc;
        internal State stateDoc;
        internal Version versionDoc;
        internal Metadata metadataDoc;

        /// <summary>
        /// Set by Update under saveLock and cleared by SaveDocuments just before it writes that
        /// document.
        /// </summary>
        private bool savePlayer;
        private bool saveInventory;
        private bool saveState;
        private bool saveVersion;

        // The documents as each Update found them: the worker writes these while the game goes on
        // changing the documents. saveLock guards them, the flags and the metadata counters.
        private JRaw playerSave;
        private JRaw inventorySave;
        private JRaw stateSave;
        private JRaw versionSave;
        private readonly object saveLock = new object();

        /// <summary>
        /// Created in Load. Its delegate is SaveDocuments.
        /// </summary>
        private WorkerThread worker;
        private EncryptionService encryptionService;
        private Newtonsoft.Json.Converters.StringEnumConverter enumConverter;
        private GameSaveManager gameSaveManager;
        private Stopwatch sw;

        /// <summary>
        /// Private and never assigned in this class, so it stays false and the debug logs and
        /// timing are skipped.
        /// </summary>
        private bool enableDebug;

        /// <summary>
        /// The static field of the nested class is initialized on first use, so the singleton is
        /// built the first time Instance is read.
        /// </summary>
        private class Nested
        {
            internal static readonly DatabaseService instance = new DatabaseService();
        }


        public static DatabaseService Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public string PlayerDocPath { get; private set; }
        public string InventoryDocPath { get; private set; }
        public string StateDocPath { get; private set; }
        public string VersionDocPath { get; private set; }
        public string MetadataDocPath { get; private set; }

        DatabaseService()
        {
            this.enumConverter = new Newtonsoft.Json.Converters.StringEnumConverter();
            this.gameSaveManager = new GameSaveManager();
            this.sw = new Stopwatch();
        }

        /// <summary>
        /// Stops the worker that Load started. Load must have run first.
        /// </summary>
        public void Shutdown()
        {
            this.worker.Stop();
        }

        /// <summary>
        /// Starts a run of the game: the documents live under the current persistentDataPath, are
        /// encrypted by the scene's EncryptionService and saved by a worker until Shutdown.
        /// </summary>
        public bool Load()
        {
            // The paths are rebuilt on every Load from the current persistentDataPath.
            this.PlayerDocPath = string.Format("{0}/{1}", Application.persistentDataPath, "Player.json");
            this.InventoryDocPath = string.Format("{0}/{1}", Application.persistentDataPath, "Inventory.json");
            this.StateDocPath = string.Format("{0}/{1}", Application.persistentDataPath, "State.json");
            this.VersionDocPath = string.Format("{0}/{1}", Application.persistentDataPath, "Version.json");
            this.MetadataDocPath = string.Format("{0}/{1}", Application.persistentDataPath, "Metadata.json");
            this.encryptionService = EncryptionService.Instance;
            this.worker = new WorkerThread(SaveDocuments);
            this.worker.Start();

            // Stays true unless all four files exist and read back correctly. The return value
            // tells the caller that a new save was created.
            var createFile = true;

            if (this.VerifyFile())
            {
                //load from file
                if (this.LoadData())
                {
                    createFile = false;
                }
                else
                {
                    if (this.enableDebug)
                        UnityEngine.Debug.LogFormat("Load data failed");
                }
            }


            if (createFile)
            {
                if (this.enableDebug)
                    Debug.Log("Create new save files.");
                // A DataManager of its own, so each new save starts from the file, not from the
                // documents of an earlier run that the shared cache would hand back.
                this.newUserData = new DataManager().Load<NewUserData>("Local/NewUserData");

                this.versionDoc = this.newUserData.version;
                this.playerDoc = this.newUserData.player;
                this.inventoryDoc = this.newUserData.inventory;
                this.stateDoc = this.newUserData.state;
                // Metadata is not passed to an Update, but SaveDocuments writes it on every run.
                this.metadataDoc = new Metadata();

                // Each call snapshots the new document and wakes the worker, so a fresh save
                // reaches disk without further calls.
                Update(this.versionDoc);
                Update(this.playerDoc);
                Update(this.inventoryDoc);
                Update(this.stateDoc);



            }

            return createFile;
        }

        /// <summary>
        /// Checks only the four document files. A missing Metadata.json shows up later, as a null
        /// result from LoadData.
        /// </summary>
        private bool VerifyFile()
        {
            if (!File.Exists(this.VersionDocPath))
            {
                if (this.enableDebug)
                    Debug.LogFormat("File {0} not exist", this.VersionDocPath);
                return false;
            }

            if (!File.Exists(this.PlayerDocPath))
            {
                if (this.enableDebug)
                    Debug.LogFormat("File {0} not exist", this.PlayerDocPath);
                return false;
            }

            if (!File.Exists(this.InventoryDocPath))
            {
                if (this.enableDebug)
                    Debug.LogFormat("File {0} not exist", this.InventoryDocPath);
                return false;
            }

            if (!File.Exists(this.StateDocPath))
            {
                if (this.enableDebug)
                    Debug.LogFormat("File {0} not exist", this.StateDocPath);
                return false;
            }

            return true;

        }

        /// <summary>
        /// The version document is read first. If its saveVersion differs from
        /// Version.CurrentVersion, the result of UpgradeSave is returned. Any exception, or any
        /// null document, makes this return false, which leads Load to create new saves.
        /// </summary>
        private bool LoadData()
        {

            try
            {

                this.versionDoc = LoadFromJson<Version>(this.VersionDocPath);

                if (this.versionDoc == null)
                    return false;

                if (versionDoc.saveVersion != Version.CurrentVersion)
                {
                    return this.UpgradeSave();
                }


                this.playerDoc = LoadFromJson<Player>(this.PlayerDocPath);
                this.inventoryDoc = LoadFromJson<Inventory>(this.InventoryDocPath);
                this.stateDoc = LoadFromJson<State>(this.StateDocPath);
                this.metadataDoc = LoadFromJson<Metadata>(this.MetadataDocPath);

                if (this.playerDoc == null ||
                    this.inventoryDoc == null ||
                    this.stateDoc == null ||
                    this.metadataDoc == null)
                {

                    return false;
                }



                return true;
            }
            catch (Exception)
            {
                Debug.LogWarning("Save file corrupted");
                return false;
            }
        }

        /// <summary>
        /// Tries the file, then its backup. For example, Player.json falls back to _Player.json,
        /// and default(T) is returned when neither yields a value.
        /// </summary>
        public T LoadFromJson<T>(string path)
        {

            var ret = TryLoadFromJson<T>(path);
            if (ret != null)
                return ret;

            var backupPath = GetBackupPath(path);
            ret = TryLoadFromJson<T>(backupPath);
            if (ret != null)
                return ret;

            return default(T);

        }

        /// <summary>
        /// A missing file gives default(T). Otherwise SaveHelper reads it with the current
        /// encryption service.
        /// </summary>
        private T TryLoadFromJson<T>(string path)
        {

            if (!File.Exists(path))
                return default(T);

            return SaveHelper.Load<T>(path, this.encryptionService);
        }

        /// <summary>
        /// Copies the current file over its backup before writing, so the backup always holds the
        /// contents from before the latest write.
        /// </summary>
        public void SaveToJson(object obj, string path)
        {


            if (File.Exists(path))
            {
                var backupPath = GetBackupPath(path);
                File.Copy(path, backupPath, true);
            }

            SaveHelper.Save(obj, path, this.encryptionService, this.enumConverter);




        }

        private string GetBackupPath(string path)
        {
            // For example, "<dir>/State.json" becomes "<dir>/_State.json", in the same directory.
            var backupPath = string.Format("{0}/_{1}", Path.GetDirectoryName(path), Path.GetFileName(path));
            return backupPath;

        }

        /// <summary>
        /// Hands the old version string to GameSaveManager. On success it stamps the current
        /// version and queues all four documents for saving.
        /// </summary>
        private bool UpgradeSave()
        {
            if (this.enableDebug)
                Debug.LogFormat("UpgradeSave");
            var success = this.gameSaveManager.UpdateSave(this.versionDoc.saveVersion);
            if (!success)
                return false;


            this.versionDoc.saveVersion = Version.CurrentVersion;
            this.Update(this.versionDoc);
            this.Update(this.playerDoc);
            this.Update(this.inventoryDoc);
            this.Update(this.stateDoc);

            return true;
        }

        /// <summary>
        /// Runs on the worker, and synchronously from UpdateAll. The lock is reentrant, so the
        /// nested acquisition from UpdateAll is allowed.
        /// </summary>
        private void SaveDocuments()
        {
            if (this.enableDebug)
            {
                this.sw.Reset();
                this.sw.Start();
            }


            lock (this.saveLock)
            {
                if (this.savePlayer)
                {
                    this.savePlayer = false;
                    this.SaveToJson(this.playerSave, this.PlayerDocPath);
                    // Counts completed writes of this document. CreateDocumentPackage sends this
                    // count as the document's version.
                    this.metadataDoc.playerDocVersion++;

                }

                if (this.saveInventory)
                {
                    this.saveInventory = false;
                    this.SaveToJson(this.inventorySave, this.InventoryDocPath);
                    this.metadataDoc.inventoryDocVersion++;
                }

                if (this.saveState)
                {
                    this.saveState = false;
                    this.SaveToJson(this.stateSave, this.StateDocPath);
                    this.metadataDoc.stateDocVersion++;
                }

                if (this.saveVersion)
                {
                    this.saveVersion = false;
                    this.SaveToJson(this.versionSave, this.VersionDocPath);
                    this.metadataDoc.versionDocVersion++;
                }

                // Written on every run, flagged or not, so the counters are saved alongside the
                // documents.
                this.SaveToJson(this.metadataDoc, this.MetadataDocPath);
            }
            if (this.enableDebug)
            {
                this.sw.Stop();
                UnityEngine.Debug.LogFormat("SaveDocuments cost: {0}ms", this.sw.Elapsed.TotalMilliseconds);
            }

        }

        /// <summary>
        /// The argument only selects the overload and names the log line. The snapshot is always
        /// taken from the playerDoc field.
        /// </summary>
        public void Update(Player doc)
        {
            if (this.enableDebug)
                UnityEngine.Debug.LogFormat("Update {0}", doc.GetType().Name);
            // The snapshot and flag are set together under the lock, so the worker never sees one
            // without the other.
            lock (this.saveLock)
            {
                this.playerSave = this.Snapshot(this.playerDoc);
                this.savePlayer = true;
            }
            // The worker is woken after the lock is released, so SaveDocuments can take it.
            this.worker.DoWork();
        }

        public void Update(Inventory doc)
        {
            if (this.enableDebug)
                UnityEngine.Debug.LogFormat("Update {0}", doc.GetType().Name);
            lock (this.saveLock)
            {
                this.inventorySave = this.Snapshot(this.inventoryDoc);
                this.saveInventory = true;
            }
            this.worker.DoWork();
        }

        public void Update(State doc)
        {
            if (this.enableDebug)
                UnityEngine.Debug.LogFormat("Update {0}", doc.GetType().Name);
            lock (this.saveLock)
            {
                this.stateSave = this.Snapshot(this.stateDoc);
                this.saveState = true;
            }
            this.worker.DoWork();
        }

        public void Update(Version doc)
        {
            if (this.enableDebug)
                UnityEngine.Debug.LogFormat("Update {0}", doc.GetType().Name);
            lock (this.saveLock)
            {
                this.versionSave = this.Snapshot(this.versionDoc);
                this.saveVersion = true;
            }
            this.worker.DoWork();
        }

        // The document as it is now, written later by the worker as it is saved.
        private JRaw Snapshot(object doc)
        {
            // JRaw holds the already-serialized text, so the later write emits this exact JSON
            // rather than re-reading the live object.
            return new JRaw(JsonConvert.SerializeObject(doc, this.enumConverter));
        }

        /// <summary>
        /// Snapshots all four documents and saves them on the calling thread before returning,
        /// instead of waiting for the worker.
        /// </summary>
        public void UpdateAll()
        {
            lock (this.saveLock)
            {
                this.playerSave = this.Snapshot(this.playerDoc);
                this.inventorySave = this.Snapshot(this.inventoryDoc);
                this.stateSave = this.Snapshot(this.stateDoc);
                this.versionSave = this.Snapshot(this.versionDoc);
                this.savePlayer = true;
                this.saveInventory = true;
                this.saveState = true;
                this.saveVersion = true;
                SaveDocuments();
            }
        }



        /// <summary>
        /// These return the live objects, not copies held here. Changes through them need an Update
        /// call to be saved.
        /// </summary>
        public Player FindPlayer()
        {
            return this.playerDoc;
        }

        public Inventory FindInventory()
        {
            return this.inventoryDoc;
        }

        public State FindState()
        {
            return this.stateDoc;
        }

        /// <summary>
        /// Serializes the live documents, not the saved snapshots, and stamps each with an MD5 hash
        /// and its write counter. For example, after two saves of Player in a new run,
        /// player.docVersion is 2.
        /// </summary>
        public CloudDocumentPackage CreateDocumentPackage()
        {
            var package = new CloudDocumentPackage();

            {
                var data = this.playerDoc.ToJson();
                var hash = HashUtility.GetMD5Hash(data);
                package.player.data = data;
                package.player.hash = hash;
                package.player.docVersion = this.metadataDoc.playerDocVersion;

            }
            {
                var data = this.inventoryDoc.ToJson();
                var hash = HashUtility.GetMD5Hash(data);
                package.inventory.data = data;
                package.inventory.hash = hash;
                package.inventory.docVersion = this.metadataDoc.inventoryDocVersion;
            }
            {
                var data = this.stateDoc.ToJson();
                var hash = HashUtility.GetMD5Hash(data);
                package.state.data =data;
                package.state.hash = hash;
                package.state.docVersion = this.metadataDoc.stateDocVersion;

            }
            {
                var data = this.versionDoc.ToJson();
                var hash = HashUtility.GetMD5Hash(data);
                package.version.data = data;
                package.version.hash = hash;
                package.version.docVersion = this.metadataDoc.versionDocVersion;

            }

            return package;

        }
    }
}
