/*
 * Initializes the AssetBundleManager from either a patch server or the bundles shipped in
 * streaming assets. It chooses local bundles when there is no network, or when the config that
 * DownloadConfigTask stores in MasterServer does not enable the patch server or does not list
 * currentPatchVersion. A failed server load resets the manager and retries locally. The task is
 * only marked done on success; a local failure opens a message box whose Yes button quits the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using UnityEngine;

public class CheckPatchTask : MonoBehaviour, ITask
{
	public int currentPatchVersion = 100;
	public string bundleUri;
	public string messageBoxName;

	public bool enableDebug;

	private float progress;
	private bool isDone = false;
	private bool successFlag;

	public float Progress
	{
		get { return this.progress; }
	}

	public bool IsDone
	{
		get { return this.isDone; }
	}

	public void StartTask()
	{
		StartCoroutine(this.Initialize());
	}
	/// <summary>
	/// Reduces the manager's logging to errors only.
	/// </summary>
	private IEnumerator Initialize()
	{
		AssetBundleManager.logMode = AssetBundleManager.LogMode.JustErrors;

		string localPath = string.Format("{0}/AssetBundles/", Application.streamingAssetsPath);
		// Android's streaming assets path has its own scheme (jar:file://); elsewhere it is a plain path.
		if (Application.platform != RuntimePlatform.Android)
		{
			localPath = string.Format("file://{0}", localPath);
		}

		bool useLocal = false;

        MasterServer.Config config = MasterServer.Instance.currentConfig;
        if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			useLocal = true;
		}
        else
        {
            if (config.enablePatchServer &&
                config.patchVersions.Contains(currentPatchVersion))
            {
                useLocal = false;
            }
            else
            {
                useLocal = true;
            }
        }

        if (useLocal)
        {
            // successFlag is set by InitializeManager and read right after each call.
            yield return StartCoroutine(InitializeManager(localPath));
        }
        else
        {
            // For example, with bundleUri "bundles" and version 100 this is the CDN URL followed
            // by "/bundles/v100/".
            string serverUrl = string.Format(
                "{0}/{1}/v{2}/",
                MasterServer.Instance.cdnUrl,
                this.bundleUri,
                currentPatchVersion);
            yield return StartCoroutine(InitializeManager(serverUrl));
        }
		if (successFlag)
		{
			OnAssetBundleSuccess();
		}
		else
		{
			if (useLocal)
			{
				OnLocalAssetBundleFailed();
			}
			else
			{
				if (enableDebug)
				{
					Debug.Log("Failed to download server AssetBundles, use local instead.");
				}
				// The manager is reset before the retry, so the local load does not start from the
				// failed server state.
				AssetBundleManager.Reset();
				yield return StartCoroutine(InitializeManager(localPath));
				if (successFlag)
				{
					OnAssetBundleSuccess();
				}
				else
				{
					OnLocalAssetBundleFailed();
				}
			}
		}
	}

	private void OnLocalAssetBundleFailed()
	{
		if (enableDebug)
		{
			Debug.LogFormat("Failed to load local AssetBundle.");
		}

		var args = new MessageBoxManager.MessageBoxArgs();
		args.titleText = "数据错误";
		args.messageText = "游戏资源错误\n请重新安装游戏！";
		args.yesText = "确定";
		args.resultCallback = OnMessageBox;

		MessageBoxManager.Instance.Open(messageBoxName, args);
	}

	private void OnAssetBundleSuccess()
	{
		if (enableDebug)
		{
			Debug.LogFormat("AssetBundle initialized.");
		}
		this.isDone = true;
		this.progress = 1f;

	}

	private void OnMessageBox(MessageBoxResult result)
	{
		if (result == MessageBoxResult.Yes)
		{
			Application.Quit();
		}
		// The box is closed for every result; only Yes also quits.
		MessageBoxManager.Instance.Close(messageBoxName, true);
	}

	/// <summary>
	/// A null url selects the development server; any other url becomes the bundle source. Success
	/// means the manifest was loaded.
	/// </summary>
	private IEnumerator InitializeManager(string url)
	{
		if (url == null)
		{
			if (enableDebug)
			{
				Debug.LogFormat("Initialize Manager with development mode.");
			}
			AssetBundleManager.SetDevelopmentAssetBundleServer();
		}
		else
		{
			if (enableDebug)
			{
				Debug.LogFormat("Initialize Manager. url={0}", url);
			}
			AssetBundleManager.SetSourceAssetBundleURL(url);
		}

		var request = AssetBundleManager.Initialize();
		if (request != null)
		{
			yield return StartCoroutine(request);
		}
		successFlag = AssetBundleManager.AssetBundleManifestObject != null;
		
	}
}
