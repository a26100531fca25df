/*
 * Loads each listed data file from asset bundles as a TextAsset and hands it to
 * DataManager.PreLoad. Items are loaded one at a time, and progress grows with each item. A failed
 * item opens an error message box, but the loop goes on with the next item, and the task still
 * ends done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using UnityEngine;

public class DataPreloadTask : MonoBehaviour, ITask
{
    [Serializable]
    public class DataItem
    {
        /// <summary>
        /// A path under the Data folder; its directory part selects the bundle and its file name
        /// the asset.
        /// </summary>
        public string path;
        /// <summary>
        /// Resolved with Type.GetType, which gives null for a name it cannot find.
        /// </summary>
        public string typeName;
    }

    public string messageBoxName;
    public List<DataItem> dataList;
    private float progress;
    private bool done;

    public float Progress
    {
        get { return this.progress;  }
    }

    public bool IsDone
    {
        get { return this.done;  }
    }

    public void StartTask()
    {
        StartCoroutine(this.PreLoadData());
    }
    
    /// <summary>
    /// The message box's Yes button quits the app, and the box is closed after any answer.
    /// </summary>
    private void OnAssetBundleFailed(DataItem item)
    {
        Debug.LogErrorFormat("Failed to load data {0}", item.path);

        var args = new MessageBoxManager.MessageBoxArgs();
        args.titleText = "数据错误";
        args.messageText = "游戏资源读取错误！";
        args.yesText = "确定";
        args.resultCallback = OnMessageBox;

        MessageBoxManager.Instance.Open(messageBoxName, args);
    }

    private void OnMessageBox(MessageBoxResult result)
    {
        if (result == MessageBoxResult.Yes)
        {
            Application.Quit();
        }
        MessageBoxManager.Instance.Close(messageBoxName, true);
    }

    private IEnumerator PreLoadData()
    {
        for (int i = 0; i < this.dataList.Count; i++)
        {
            var item = this.dataList[i];
            yield return StartCoroutine(LoadFromAssetBundle(item));

            // For example, with four items progress is 0.5 after the second. An empty list skips
            // the loop and ends at once with progress 1.
            this.progress = (float)(i + 1) / this.dataList.Count;
            yield return null;
        }

        this.progress = 1f;
        this.done = true;
    }

    private IEnumerator LoadFromAssetBundle(DataItem item)
    {
        const string folderName = "Data";
        var bundlePath = string.Format("{0}/{1}", folderName, item.path); // 文件夹路径拼迎文件路径
        Type type = Type.GetType(item.typeName);

        // The bundle name is the lowercased directory; for path "Level/stage1" it comes from
        // "Data/Level" and the asset name is "stage1".
        var assetBundleName = Path.GetDirectoryName(bundlePath).ToLower();
        var assetName = Path.GetFileName(bundlePath);

        var request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(TextAsset));
        if (request == null)
        {
            this.OnAssetBundleFailed(item);
            yield break;
        }
        yield return StartCoroutine(request);
        
        TextAsset asset = request.GetAsset<TextAsset>();
        if (asset == null)
        {
            this.OnAssetBundleFailed(item);
            yield break;
        }

        DataManager.Instance.PreLoad(item.path, type, asset);
    }
}
