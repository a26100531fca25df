// The start's tasks: the master server (pointed at the --cdn setting), the message boxes, the log
// viewer, the splash ad, and the tasks that run one after another: the loading screen, the server
// config, the patch check, the data preload, then the main menu. What reads the game data starts
// once the data preload is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using AssetBundles;

public partial class GameHost
{
    /// <summary>
    /// The patch check and the data preload both receive this name as the message box they open on
    /// a data error.
    /// </summary>
    public const string DataErrorMessageBox = "DataErrorMessageBox";

    partial void BuildTasks()
    {
        var master = Create("MasterServer", null, typeof(MasterServer));
        // The CDN address is set before the master server is activated.
        master.GetComponent<MasterServer>().cdnUrl = Settings.CdnUrl;
        master.SetActive(true);
        Create("MessageBoxManager", null, typeof(MessageBoxManager)).SetActive(true);
        var reporter = Create("Reporter", null, typeof(Reporter), typeof(ReporterGUI));
        reporter.SetActive(true);
        Create("SplashAd", null, typeof(SplashAdController)).SetActive(true);
        // The asset bundle manager is reset before any task runs.
        AssetBundleManager.Reset();

        Create("LoadingMenu", ScreenManagerEx.Instance.transform);
        var tasks = Create("Tasks", null, typeof(TaskRunner), typeof(ChangeMenuTaskController));
        var menus = tasks.GetComponent<ChangeMenuTaskController>();
        // The loading menu action has a duration of 1; the main menu action sets none.
        menus.actions = new List<ChangeMenuTaskController.Action>
        {
            new ChangeMenuTaskController.Action { menuStateName = "LoadingMenu", duration = 1f },
            new ChangeMenuTaskController.Action { menuStateName = "MainMenu" },
        };
        var loadingMenu = tasks.AddComponent<ChangeMenuTask>();
        loadingMenu.owner = menus;
        var downloadConfig = tasks.AddComponent<DownloadConfigTask>();
        var checkPatch = tasks.AddComponent<CheckPatchTask>();
        checkPatch.bundleUri = "AssetBundles";
        checkPatch.messageBoxName = DataErrorMessageBox;
        var preload = tasks.AddComponent<DataPreloadTask>();
        preload.messageBoxName = DataErrorMessageBox;
        // Prefixes the data type with its namespace. For example, table("Common/LevelData",
        // "LevelDataContainer") names "Gravity.Chicken.LevelDataContainer".
        Func<string, string, DataPreloadTask.DataItem> table = (path, type) => new DataPreloadTask.DataItem { path = path, typeName = "Gravity.Chicken." + type };
        preload.dataList = new List<DataPreloadTask.DataItem>
        {
            table("Common/CurrencyData", "CurrencyItemContainer"), table("Common/LevelData", "LevelDataContainer"),
            table("Common/CharacterData", "CharacterDataContainer"), table("Client/HintData", "HintDataContainer"),
            table("Common/AdvertisementData", "AdvertisementContainer"), table("Common/ProductData", "ProductContainer"),
        };
        var mainMenu = tasks.AddComponent<ChangeMenuTask>();
        mainMenu.owner = menus;
        // Both menu changes are owned by the same controller and surround the config, patch and
        // preload tasks.
        tasks.GetComponent<TaskRunner>().tasks = new List<MonoBehaviour> { loadingMenu, downloadConfig, checkPatch, preload, mainMenu };
        tasks.SetActive(true);
        // The wait is started after the runner is activated and calls afterDataPreload once.
        tasks.GetComponent<TaskRunner>().StartCoroutine(AfterDataPreload(preload));

        AddVerb("answer", args =>
        {
            // Only the last open box is answered. The answer is parsed ignoring case, and a name
            // that MessageBoxResult lacks throws.
            var boxes = MessageBoxManager.Instance.OpenBoxes;
            if (boxes.Count == 0)
                return "no message box is open";
            boxes.Last().Value.resultCallback((MessageBoxResult)Enum.Parse(typeof(MessageBoxResult), args[0], true));
            // Quit picks up any quit that the box's callback asked the engine for.
            Quit = Engine.QuitRequested;
            return null;
        });
        AddShow(text =>
        {
            var runner = tasks.GetComponent<TaskRunner>();
            var task = runner.CurrentTask;
            // Progress prints as a whole percent, so 0.5 shows as "50%". With no current task, the
            // line says "done".
            text.AppendFormat(CultureInfo.InvariantCulture, "tasks: {0}\n", task == null ? "done" : string.Format(CultureInfo.InvariantCulture, "{0:0%}, {1}", runner.Progress, task.GetType().Name));
            var config = MasterServer.Instance.currentConfig;
            text.AppendFormat("cdn: {0}, patch server: {1}, patch versions: [{2}]\n", MasterServer.Instance.cdnUrl, config.enablePatchServer, string.Join(", ", config.patchVersions));
            text.AppendFormat("asset bundles: {0}\n", AssetBundleManager.AssetBundleManifestObject == null ? "none" : AssetBundleManager.BaseDownloadingURL);
            foreach (var box in MessageBoxManager.Instance.OpenBoxes)
                text.AppendFormat("message box {0}: {1} | {2} [{3}]\n", box.Key, box.Value.titleText, box.Value.messageText.Replace("\n", " "), box.Value.yesText);
            text.AppendFormat("log viewer: {0}\n", reporter.GetComponent<Reporter>().text);
        });
    }

    /// <summary>
    /// Polls once a frame until the preload reports done, then calls afterDataPreload exactly once.
    /// </summary>
    private IEnumerator AfterDataPreload(ITask preload)
    {
        while (!preload.IsDone)
            yield return null;
        afterDataPreload();
    }
}
