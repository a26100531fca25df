/*
 * Downloads the server config JSON from the CDN and stores it as MasterServer's current config. A
 * download error, an empty body or JSON that fails to parse leaves the existing config untouched
 * and only logs. The task always ends with progress 1 and done, whether or not a config was
 * stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gravity;

public class DownloadConfigTask : MonoBehaviour, ITask
{
	/// <summary>
	/// The logger is tagged with this class's own type, found through reflection.
	/// </summary>
	private static readonly Gravity.ILogger logger = new UnityLogger(
		System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	private float progress;
	private bool done;

	public string configUri = "config/serverConfig.json";
	public float Progress
	{
		get { return this.progress; }
	}

	public bool IsDone
	{
		get { return this.done; }
	}

	public void StartTask()
	{
		StartCoroutine(DoWork());
	}

	/// <summary>
	/// The URL is the CDN URL and configUri joined by a slash.
	/// </summary>
	private IEnumerator DoWork()
	{
		string url = string.Format("{0}/{1}",
            MasterServer.Instance.cdnUrl,
			this.configUri);

		logger.Info("Download config from {0}", url);
		var www = new WWW(url);
		yield return www;

		MasterServer.Config config = null;
		if (string.IsNullOrEmpty(www.error))
		{
            string jsonString = www.text;
		    if (string.IsNullOrEmpty(jsonString))
		    {
                logger.Warn("Invalid config.");
            }
            else
            {
                // 解析json.
                try
                {
                    config = jsonString.FromJson<MasterServer.Config>();
                }

                catch (Exception)
                {
                    logger.Error("Invalid config.");
                }
            }
		}
        else
        {
            logger.Warn("Failed to download config.");
        }

        // Only a parsed config replaces the current one, so later readers keep the previous config
        // after any failure.
        if (config != null)
        {
	        logger.Info("Download config success. config={0}", config.ToJson());

            // save config.
	        MasterServer.Instance.currentConfig = config;
        }

		this.progress = 1f;
		this.done = true;
	}
}
