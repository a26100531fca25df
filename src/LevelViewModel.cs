/*
 * Builds the level-select data and runs level selection. LoadData makes one chapter model per
 * chapter entry and one level model per level id in that chapter's range, stored by id in
 * levelContainer. Selecting a level stores it as currentLevel and asks the server to start or
 * unlock it. The matching server reply clears currentLevel and, on success, opens the game screen
 * and starts that level. Changes to the saved level records update the matching models, and
 * OnDestroy undoes every subscription made in Start.
 */
using Gravity.Chicken;
using Gravity.DataBinding;
using System.Collections.Generic;

public class LevelViewModel : BindableMonoBehaviour
{
    private const string BindName = "LevelViewModel";
    /// <summary>
    /// Level models by level id, filled once in LoadData; the same objects sit in each chapter's
    /// LevelItemList, so updates made through this map show in the chapter lists.
    /// </summary>
    private Dictionary<int, LevelItemModel> levelContainer;
    private ObservableList<ChapterItemModel> chapterItemList;
    private bool blockInput;
    /// <summary>
    /// Level whose server reply is awaited; null when no request is pending, and both reply
    /// handlers ignore any reply naming a different level id.
    /// </summary>
    private LevelItemModel currentLevel;

    public bool BlockInput
    {
        get { return blockInput; }
        set { SetProperty(ref blockInput, value, "BlockInput"); }
    }

    public ObservableList<ChapterItemModel> ChapterItemList
    {
        get { return chapterItemList; }
        set { chapterItemList = value; }
    }

    public ICommand BackCommand { get; private set; }

    private void Start()
    {
        // Both the chapter list and BackCommand are set before the object is added as a binding
        // source.
        LoadData();
        BackCommand = new RelayCommand(BackPreviousMenu);
        BindingManager.Instance.AddSource(this, BindName);

        if (BagManager.Instance.StateMsg != null)
        {
            BagManager.Instance.StateMsg.LevelItems.CollectionChanged += LevelItems_CollectionChanged;
        }

        ClientService.Instance.ReplyUnlockLevelEvent += Instance_ReplyUnlockLevelEvent;
        ClientService.Instance.ReplyStartGameEvent += Instance_ReplyStartGameEvent;
    }

    private void Instance_ReplyStartGameEvent(int levelID, LevelResult result)
    {
        if (currentLevel == null || levelID != currentLevel.NestData.ItemID)
        {
            return;
        }

        // Clearing before acting turns a repeated reply for the same level into a no-op; on
        // failure nothing else happens.
        currentLevel = null;
        if (result == LevelResult.Success)
        {
            ScreenManagerEx.Instance.PushState("GameMenu");
            InGameLevelController.Instance.StartGame(levelID);
        }
    }

    private void Instance_ReplyUnlockLevelEvent(int levelID, InventoryResult result)
    {
        if(currentLevel == null || levelID != currentLevel.NestData.ItemID)
        {
            return;
        }

        currentLevel = null;

        if (result == InventoryResult.Success)
        {
            ScreenManagerEx.Instance.PushState("GameMenu");
            InGameLevelController.Instance.StartGame(levelID);
        }
    }

    private void OnDestroy()
    {
        if (BagManager.Instance.StateMsg != null)
        {
            BagManager.Instance.StateMsg.LevelItems.CollectionChanged -= LevelItems_CollectionChanged;
        }
        ClientService.Instance.ReplyUnlockLevelEvent -= Instance_ReplyUnlockLevelEvent;
        ClientService.Instance.ReplyStartGameEvent -= Instance_ReplyStartGameEvent;
        BindingManager.Instance.RemoveSource(this);
    }

    private void LevelItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch (args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Each new entry is read as a level id with its record; records for ids that have
                // no loaded model are skipped.
                foreach (KeyValuePair<int, LevelItem> item in args.NewItems)
                {
                    if (levelContainer.ContainsKey(item.Key))
                    {
                        levelContainer[item.Key].SetMessage(item.Value);
                    }
                }
                //当前目标关卡完成时，需要更新接下来3关的显示状态
                var levelID = BagManager.Instance.StateMsg.CurrentLevelID;
                // With CurrentLevelID 7 this refreshes models 7, 8 and 9, skipping any id missing
                // from the map.
                for (var i = levelID; i < levelID + 3; i++)
                {
                    if (levelContainer.ContainsKey(i))
                    {
                        levelContainer[i].UpdateAllProperty();
                    }
                }
                break;
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                break;
            default:
                break;
        }
    }

    private void BackPreviousMenu()
    {
        ScreenManagerEx.Instance.PopState();
    }

    private void LoadData()
    {
        chapterItemList = new ObservableList<ChapterItemModel>();
        levelContainer = new Dictionary<int, LevelItemModel>();
        var chapterDic = GameDataSet.Instance.chapterDataDictionary;
        foreach (var chapterItem in chapterDic)
        {
            var chapter = new ChapterItemModel(chapterItem.Value);
            chapterItemList.Add(chapter);
            // The range includes both ends, so StartLevelID 1 and EndLevelID 10 give ten level
            // models.
            for (var levelID = chapterItem.Value.StartLevelID; levelID <= chapterItem.Value.EndLevelID; levelID++)
            {
                var levelItemModel = new LevelItemModel(GameDataSet.Instance.GetLevelData(levelID));
                if (BagManager.Instance.StateMsg != null)
                {
                    LevelItem message = null;
                    // TryGetValue leaves message null when the level has no saved record, and that
                    // null is passed on to SetMessage.
                    BagManager.Instance.StateMsg.LevelItems.TryGetValue(levelID, out message);
                    levelItemModel.SetMessage(message);
                }
                // levelItemModel is declared inside the loop, so each command captures its own
                // model.
                levelItemModel.SelectCommand = new RelayCommand(() => { OnSelectLevel(levelItemModel); });
                // Dictionary.Add throws if two chapters cover the same level id.
                levelContainer.Add(levelID, levelItemModel);
                chapter.LevelItemList.Add(levelItemModel);
            }
        }
    }

    private void OnSelectLevel(LevelItemModel item)
    {
        // Set for every state, Lock included, so the pending level is replaced even when no
        // request is sent.
        currentLevel = item;
        switch (item.LevelState)
        {
            case LevelViewState.Completed:
                ClientService.Instance.ServerService.StartGame(item.NestData.ItemID);
                break;
            case LevelViewState.Unlocked:
                ClientService.Instance.ServerService.StartGame(item.NestData.ItemID);
                break;
            case LevelViewState.ViewAd:
                // ViewAd levels ask for an unlock, which is answered through
                // Instance_ReplyUnlockLevelEvent, and raise BlockInput for the bound view.
                ClientService.Instance.ServerService.UnlockLevel(item.NestData.ItemID);
                BlockInput = true;
                break;
            case LevelViewState.Lock:
                break;
            default:
                break;
        }
    }
}
