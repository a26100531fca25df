/*
 * Backs the character selection screen, registered with BindingManager as "CharacterViewModel".
 * LoadData builds one CharacterItemModel per entry of the game's character data, attaches
 * owned-item data from the inventory when it exists, and marks the current character as equipped.
 * Selecting an item sends a buy request for a locked item or a change request otherwise. The
 * equipped flag moves only when PlayerCharacter reports a new CurrentCharacter, and inventory
 * additions update the matching models in place.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.Chicken;

public class CharacterViewModel : BindableMonoBehaviour
{
    private const string BindName = "CharacterViewModel";

    /// <summary>
    /// Holds the same models as characterList, keyed by the character data key, for lookups from
    /// inventory and current-character events.
    /// </summary>
    private Dictionary<string, CharacterItemModel> modelContainer;

    private ObservableList<CharacterItemModel> characterList;
    public ObservableList<CharacterItemModel> CharacterList
    {
        get
        {
            return characterList;
        }
    }

    private CharacterItemModel currentEquiped;

    /// <summary>
    /// Dance names for the equipped character; one is picked at random each time a character
    /// becomes equipped.
    /// </summary>
    public string[] SelectedAnimation = new string[]
    {
        "Dance02",
        "Dance03",
        "Dance04"
    };

    public ICommand BackCommand
    {
        get;
        private set;
    }

    void Start()
    {
        LoadData();
        BackCommand = new RelayCommand(BackPreviousMenu);
        BindingManager.Instance.AddSource(this, BindName);

        // Handlers are attached only when inventory data exists at Start; OnDestroy checks the
        // same condition before detaching.
        if(BagManager.Instance.InventoryMsg != null)
        {
            BagManager.Instance.InventoryMsg.CharacterItems.CollectionChanged += CharacterItems_CollectionChanged;
            PlayerCharacter.Instance.PropertyChanged += Instance_PropertyChanged;
        }
    }

    void Instance_PropertyChanged(object sender, string property)
    {
        if(property == "CurrentCharacter")
        {
            // The previous model loses its flag and animation before the new one is marked, so one
            // model stays equipped. The new key must exist in modelContainer, or the indexer
            // throws KeyNotFoundException.
            if (currentEquiped != null)
            {
                currentEquiped.IsEquiped = false;
                currentEquiped.SelectAnimation = null;
            }

            currentEquiped = modelContainer[PlayerCharacter.Instance.CurrentCharacter];
            currentEquiped.IsEquiped = true;
            currentEquiped.SelectAnimation = RandomSelectAnimation();
        }
    }

    void OnDestroy()
    {
        if (BagManager.Instance.InventoryMsg != null)
        {
            BagManager.Instance.InventoryMsg.CharacterItems.CollectionChanged -= CharacterItems_CollectionChanged;
            PlayerCharacter.Instance.PropertyChanged -= Instance_PropertyChanged;
        }

        BindingManager.Instance.RemoveSource(this);
    }

    void BackPreviousMenu()
    {
        ScreenManagerEx.Instance.PopState();
    }

    void LoadData()
    {
        modelContainer = new Dictionary<string, CharacterItemModel>();
        characterList = new ObservableList<CharacterItemModel>();
        var data = GameDataSet.Instance.characterDataDictionary;
        foreach (var pair in data)
        {
            var itemModel = new CharacterItemModel(pair.Value);
            // msg stays null when there is no inventory or the character is not in it, and is
            // passed to SetMessage as is.
            CharacterItem msg = null;
            if (BagManager.Instance.InventoryMsg != null)
            {
                BagManager.Instance.InventoryMsg.CharacterItems.TryGetValue(pair.Key, out msg);
            }

            if(pair.Key == PlayerCharacter.Instance.CurrentCharacter)
            {
                itemModel.IsEquiped = true;
                currentEquiped = itemModel;
                currentEquiped.SelectAnimation = RandomSelectAnimation();
            }

            itemModel.SetMessage(msg);
            characterList.Add(itemModel);
            modelContainer.Add(pair.Key, itemModel);
            // itemModel is declared inside the loop, so each command captures its own model.
            itemModel.SelectCommand = new RelayCommand(() =>
            {
                OnSelectItem(itemModel);
            });
        }
    }

    void CharacterItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
    {
        switch(args.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    foreach(var item in args.NewItems)
                    {
                        // Each new inventory item arrives as a string-keyed pair; items with no
                        // matching character model are ignored.
                        var pair = (KeyValuePair<string, CharacterItem>)item;
                        if (modelContainer.ContainsKey(pair.Key))
                        {
                            modelContainer[pair.Key].SetMessage(pair.Value);
                        }
                    }
                }
                break;
            // Removals, replacements, moves and resets leave the models unchanged.
            case NotifyCollectionChangedAction.Remove:
                break;
            case NotifyCollectionChangedAction.Replace:
                break;
            case NotifyCollectionChangedAction.Move:
                break;
            case NotifyCollectionChangedAction.Reset:
                break;
        }
    }

    void OnSelectItem(CharacterItemModel model)
    {
        // Nothing changes locally here; the equipped state updates only through
        // Instance_PropertyChanged.
        if(model.IsLock)
        {
            ClientService.Instance.ServerService.BuyCharacterItem(model.NestData.ItemID);
        }
        else
        {
            ClientService.Instance.ServerService.ChangeCharacter(model.NestData.ItemID);
        }
    }

    string RandomSelectAnimation()
    {
        // Random.Range with int bounds excludes the maximum, so with three names i is 0, 1 or 2.
        // An empty array would make the index fail.
        var i = UnityEngine.Random.Range(0, SelectedAnimation.Length);
        return SelectedAnimation[i];
    }
}
