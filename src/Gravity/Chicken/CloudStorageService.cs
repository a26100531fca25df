/*
 * Keeps a cloud copy of the local save documents in step with the server. On login it downloads
 * the server's package; the reply calls Initialize, which takes that package as the baseline in
 * Diff mode, or takes no baseline in Full mode if the download failed, and then runs a first sync.
 * Each sync wakes a worker that builds a fresh local package from DatabaseService and then either
 * uploads it whole or sends per-document JSON patches against the baseline. The server's replies
 * decide the next mode and, on success, make the local package the new baseline. serverPackage,
 * localPackage and syncMode are shared by the worker and the reply handlers.
 */
using Gravity.Network;
using JsonDiffPatchDotNet;
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Gravity.Chicken
{
    public class CloudStorageService : MonoBehaviour
    {
        /// <summary>
        /// Full sends the whole local package. Diff sends patches against the last package the
        /// server confirmed.
        /// </summary>
        public enum SyncMode
        {
            Full,
            Diff,
        }

        /// <summary>
        /// Becomes the Timer's Duration. Each time Update finds it exceeded, a sync starts.
        /// </summary>
        public float syncPeriod = 60;
        /// <summary>
        /// Failed uploads allowed before periodic sync stops. With 2, the first two failures raise
        /// uploadCounter to 1 and 2, and the third finds 2 &gt;= 2 and clears enableSync.
        /// </summary>
        public int uploadRetry = 2;
        public bool enableDebug = true;
        /// <summary>
        /// Baseline for patches. It is null after a failed download, and Full mode then keeps
        /// CreatePatch, which reads it, from running.
        /// </summary>
        private CloudDocumentPackage serverPackage;
        /// <summary>
        /// Rebuilt by every worker run. It becomes serverPackage only when the server reports
        /// success.
        /// </summary>
        private CloudDocumentPackage localPackage;
        private JsonDiffPatch jdp;
        private SyncMode syncMode;
        /// <summary>
        /// Set by Initialize and cleared by Shutdown. While false, Update does nothing and Sync
        /// only logs an error.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Pauses the periodic sync without tearing anything down. OnReplyUploadCloudDocument
        /// clears it after repeated failures.
        /// </summary>
        private bool enableSync;
        private int uploadCounter;
        private WorkerThread worker;
        private Timer timer;
        private Stopwatch sw;
        private SessionController session;
        private static CloudStorageService instance;

        public bool EnableSync
        {
            get
            {
                return this.enableSync;
            }
            set
            {
                this.enableSync = value;
            }
        }

        /// <summary>
        /// Returns the cached component, or else searches the scene for one. It can return null, in
        /// which case it only logs.
        /// </summary>
        public static CloudStorageService Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(CloudStorageService)) as CloudStorageService;

                    if (!instance)
                        Debug.Log("Can not find CloudStorageService instance");
                }

                return instance;
            }
        }



        /// <summary>
        /// The three reply handlers subscribed here are removed again in OnDestroy.
        /// </summary>
        private void Awake()
        {
            instance = this;
            this.timer.Duration = this.syncPeriod;
            this.jdp = new JsonDiffPatch();
            this.sw = new Stopwatch();
            ClientNetworkService.Instance.ReplyDownloadCloudDocumentEvent += OnReplyDownloadCloudDocument;
            ClientNetworkService.Instance.ReplyUploadCloudDocumentEvent += OnReplyUploadCloudDocument;
            ClientNetworkService.Instance.ReplySyncCloudDocumentEvent += OnReplySyncCloudDocument;
        }

        /// <summary>
        /// A login starts a download whose reply initializes syncing. A logout shuts syncing down.
        /// </summary>
        private void Start()
        {
            this.session = ConnectionController.Instance.SessionController;
            this.session.LoggedIn += OnLoggedIn;
            this.session.LoggedOut += OnLoggedOut;
        }

        /// <summary>
        /// Syncs only when both initialized and enableSync are set. A new Timer replaces the old
        /// one, so the next period counts from the moment this sync fires.
        /// </summary>
        private void Update()
        {
            if (!this.initialized || !this.enableSync)
                return;

            this.timer.Update();
            if (this.timer.Exceed(this.timer.Duration))
            {
                this.timer = new Timer { Duration = this.syncPeriod };
                Sync();
            }
        }

        private void OnLoggedIn()
        {
            // Each session syncs anew, from the server's copy.
            ClientNetworkService.Instance.ServerService.DownloadCloudDocument();
        }

        private void OnLoggedOut()
        {
            if (this.initialized)
                Shutdown();
        }

        private void OnReplyDownloadCloudDocument(CloudStorageResult result, CloudDocumentPackage package)
        {
            // Without the server's copy, the first sync sends it all.
            if (result == CloudStorageResult.Success)
                Initialize(package, SyncMode.Diff);
            else
                Initialize(null, SyncMode.Full);
            // Initialize has already started the worker, so this first sync has something to wake.
            Sync();
        }

        /// <summary>
        /// Clearing the static field makes Instance search the scene again next time.
        /// </summary>
        private void OnDisable()
        {
            instance = null;
        }

        /// <summary>
        /// session is null if Start never ran, so the session events are only unsubscribed when it
        /// was set.
        /// </summary>
        private void OnDestroy()
        {
            if (this.session != null)
            {
                this.session.LoggedIn -= OnLoggedIn;
                this.session.LoggedOut -= OnLoggedOut;
            }
            ClientNetworkService.Instance.ReplyDownloadCloudDocumentEvent -= OnReplyDownloadCloudDocument;
            ClientNetworkService.Instance.ReplyUploadCloudDocumentEvent -= OnReplyUploadCloudDocument;
            ClientNetworkService.Instance.ReplySyncCloudDocumentEvent -= OnReplySyncCloudDocument;
        }

        /// <summary>
        /// Each call creates and starts a new worker. A null serverPackage must come with
        /// SyncMode.Full, because Diff mode reads it in CreatePatch.
        /// </summary>
        public void Initialize(CloudDocumentPackage serverPackage, SyncMode mode)
        {
            this.initialized = true;

            this.serverPackage = serverPackage;
            this.syncMode = mode;
            this.enableSync = true;

            this.worker = new WorkerThread(DoSyncToServer);
            this.worker.Start();
        }

        /// <summary>
        /// Flags are cleared first, so Update and Sync stop handing work to the worker before it is
        /// stopped.
        /// </summary>
        public void Shutdown()
        {
            this.initialized = false;
            this.enableSync = false;

            // The worker may be building a patch from the packages: it ends before they go.
            this.worker.Stop();
            this.serverPackage = null;
            this.localPackage = null;
        }

        /// <summary>
        /// Hands a run of DoSyncToServer to the worker that Initialize created.
        /// </summary>
        public void Sync()
        {
            if (!this.initialized)
            {
                Debug.LogError("CloudStorageService is not initialized.");
                return;
            }


            worker.DoWork();

        }


        /// <summary>
        /// After a failed patch, the server's copy can no longer be trusted as a baseline, so the
        /// next run uploads everything. After success, the package just patched becomes the
        /// baseline.
        /// </summary>
        private void OnReplySyncCloudDocument(CloudStorageResult result)
        {
            if (result != CloudStorageResult.Success)
            {
                Debug.LogErrorFormat("OnReplySyncCloudDocument, result={0}", result);
                this.syncMode = SyncMode.Full;
                return;
            }

            this.serverPackage = this.localPackage;
            this.syncMode = SyncMode.Diff;
        }

        /// <summary>
        /// A failure leaves the mode as it was, so the next periodic run retries. A success resets
        /// the failure count and starts patching from this package.
        /// </summary>
        private void OnReplyUploadCloudDocument(CloudStorageResult result)
        {
            if (result != CloudStorageResult.Success)
            {
                Debug.LogErrorFormat("OnReplyUploadCloudDocument, result={0}", result);
                if (this.uploadCounter >= this.uploadRetry)
                {
                    this.enableSync = false;
                }
                else
                {
                    this.uploadCounter++;
                }
                return;
            }

            this.uploadCounter = 0;
            this.syncMode = SyncMode.Diff;
            this.serverPackage = this.localPackage;
        }

        /// <summary>
        /// Calling order matters: CreatePatch rewrites the data and hash in localPackage with the
        /// patched, LF-only text. The baseline adopted after a successful sync therefore matches
        /// what was sent.
        /// </summary>
        private void DoSyncToServer()
        {
            if (this.enableDebug)
            {
                this.sw.Reset();
                this.sw.Start();
            }

            this.localPackage = DatabaseService.Instance.CreateDocumentPackage();
            // Only used in the debug log. It is false when a Diff run found nothing to send.
            var changed = true;

            if (this.syncMode == SyncMode.Full)
            {
                ClientNetworkService.Instance.ServerService.UploadCloudDocument(this.localPackage);
            }
            else
            {
                var package = CreatePatch();
                if (CheckChanged(package))
                {
                    ClientNetworkService.Instance.ServerService.SyncCloudDocument(package);
                }
                else
                {
                    changed = false;
                }
            }

            if (this.enableDebug)
            {
                this.sw.Stop();
                Debug.LogFormat("SyncToServer, elapsed={0}ms, mode={1}, changed={2}", this.sw.Elapsed.TotalMilliseconds, this.syncMode, changed);
            }
        }

        /// <summary>
        /// Uses |= rather than ||, so all four patches are always inspected. The result is true if
        /// any one of them carries a change.
        /// </summary>
        private bool CheckChanged(CloudPatchPackage package)
        {
            var result = false;
            result |= CheckChanged(package.player);
            result |= CheckChanged(package.inventory);
            result |= CheckChanged(package.state);
            result |= CheckChanged(package.version);
            return result;
        }

        /// <summary>
        /// A patch counts as a change when the document's version counter moved or the JSON
        /// differs.
        /// </summary>
        private bool CheckChanged(CloudPatch patch)
        {
            if (patch.sourceDocVersion != patch.targetDocVersion)
                return true;

            if (patch.diff != null)
                return true;

            return false;
        }

        /// <summary>
        /// Builds one patch per document, comparing serverPackage, which must not be null here,
        /// against localPackage.
        /// </summary>
        private CloudPatchPackage CreatePatch()
        {
            var package = new CloudPatchPackage();
            CalculatePatch(this.serverPackage.player, this.localPackage.player, package.player);
            CalculatePatch(this.serverPackage.inventory, this.localPackage.inventory, package.inventory);
            CalculatePatch(this.serverPackage.state, this.localPackage.state, package.state);
            CalculatePatch(this.serverPackage.version, this.localPackage.version, package.version);

            return package;
        }


        /// <summary>
        /// Formats the string. Converts all CRLF line endings to LF.
        /// </summary>
        /// <param name="str">String.</param>
        public static string FormatString(string str)
        {
            // For example, "a\r\nb" becomes "a\nb". A lone "\r" is left as it is.
            var newstr = str.Replace("\r\n", "\n");
            return newstr;
        }

        /// <summary>
        /// The version numbers are always copied. When Diff returns null, patch.diff stays unset
        /// and target keeps its own data. Otherwise the diff is applied to the source text, the
        /// result is normalized to LF and hashed with MD5, and the same text and hash are written
        /// back into target and into the patch.
        /// </summary>
        private void CalculatePatch(CloudDocument source, CloudDocument target, CloudPatch patch)
        {

            patch.sourceDocVersion = source.docVersion;
            patch.targetDocVersion = target.docVersion;

            var diff = this.jdp.Diff(source.data, target.data);
            if (diff != null)
            {

                string data = this.jdp.Patch(source.data, diff);
                data = CloudStorageService.FormatString(data);
                string hash = HashUtility.GetMD5Hash(data);

                target.data = data;
                target.hash = hash;

                patch.diff = diff;
                patch.hash = hash;



            }



        }
    }
}
