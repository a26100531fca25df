// Stand-in for the AssetBundles manager plug-in. Bundles come in their plainest form from a folder
// or URL: "manifest.json" there lists the bundle names (a JSON array), and an asset of a bundle is
// the file "<bundle name>/<asset name>" with the extension .json, .txt or .bytes, read as a TextAsset.
// Loads run through WWW; the operations are done when they are handed back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace AssetBundles
{
    public static class AssetBundleManager
    {
        public enum LogMode
        {
            All,
            JustErrors,
        }

        private static readonly string[] assetExtensions = { ".json", ".txt", ".bytes" };

        public static LogMode logMode { get; set; }

        /// <summary>The folder or URL the manifest and bundles are read from.</summary>
        public static string BaseDownloadingURL { get; private set; }

        /// <summary>The loaded manifest; null until Initialize found one.</summary>
        public static AssetBundleManifest AssetBundleManifestObject { get; private set; }

        public static void Reset()
        {
            BaseDownloadingURL = null;
            AssetBundleManifestObject = null;
        }

        /// <summary>Development mode: the bundles that ship under the streaming-assets folder.</summary>
        public static void SetDevelopmentAssetBundleServer()
        {
            SetSourceAssetBundleURL(Application.streamingAssetsPath + "/AssetBundles/");
        }

        public static void SetSourceAssetBundleURL(string url)
        {
            BaseDownloadingURL = url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>Loads the manifest from BaseDownloadingURL.</summary>
        public static AssetBundleLoadOperation Initialize()
        {
            AssetBundleManifestObject = null;
            var www = new WWW(BaseDownloadingURL + "manifest.json");
            string error = www.error;
            if (error == null)
            {
                try
                {
                    AssetBundleManifestObject = new AssetBundleManifest(JsonSerializer.Deserialize<string[]>(www.text));
                }
                catch (JsonException e)
                {
                    error = e.Message;
                }
            }
            Log(error == null ? LogType.Log : LogType.Error, "Manifest from " + BaseDownloadingURL + ": " + (error ?? "loaded"));
            return new AssetBundleLoadOperation();
        }

        /// <summary>Loads a text asset of a bundle that the manifest lists; GetAsset gives null when there is none.</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            var operation = new AssetBundleLoadAssetOperation();
            if (AssetBundleManifestObject == null || !AssetBundleManifestObject.Contains(assetBundleName) || !type.IsAssignableFrom(typeof(TextAsset)))
            {
                Log(LogType.Error, string.Format("There is no {0} asset {1} in bundle {2}", type.Name, assetName, assetBundleName));
                return operation;
            }
            foreach (var extension in assetExtensions)
            {
                var www = new WWW(BaseDownloadingURL + assetBundleName + "/" + assetName + extension);
                if (www.error == null)
                {
                    operation.asset = new TextAsset(www.text) { name = assetName };
                    return operation;
                }
            }
            Log(LogType.Error, string.Format("Failed to load asset {0} of bundle {1}", assetName, assetBundleName));
            return operation;
        }

        private static void Log(LogType type, string text)
        {
            if (type == LogType.Error)
                Debug.LogError("[AssetBundleManager] " + text);
            else if (logMode == LogMode.All)
                Debug.Log("[AssetBundleManager] " + text);
        }
    }

    /// <summary>The bundle names a manifest lists.</summary>
    public class AssetBundleManifest
    {
        private readonly HashSet<string> bundles;

        internal AssetBundleManifest(IEnumerable<string> bundleNames)
        {
            bundles = new HashSet<string>(bundleNames);
        }

        internal bool Contains(string assetBundleName)
        {
            return bundles.Contains(assetBundleName);
        }
    }

    /// <summary>A load that a coroutine can wait for; the loads here are done when handed back.</summary>
    public class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        internal UnityEngine.Object asset;

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return asset as T;
        }
    }
}
