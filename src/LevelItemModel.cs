/*
 * Exposes one level's fixed data to bound views and, once SetMessage supplies it, that level's
 * progress message. Lock state and star count depend only on whether a message is present.
 * LevelState also compares the level number with the player's current level. SetMessage moves the
 * change handler onto the new message and forwards its notifications, so bindings refresh when the
 * message is replaced or when its own fields change.
 */
using Gravity.Chicken;
using Gravity.DataBinding;

public class LevelItemModel : BindableObject
{
	private LevelData nestData;

	private LevelItem nestMessage;

	public LevelData NestData
	{
		get
		{
			return nestData;
		}
	}

	public string ItemBG
	{
		get
		{
			return nestData.ItemBG;
		}
	}

	public bool IsLock
	{
		get
		{
			// Locked means no progress message has been set yet.
			return nestMessage == null;
		}
	}

	public int StarNumber
	{
		get
		{
			return (nestMessage == null) ? 0 : nestMessage.StarNumber;
		}
	}

	public string Description
	{
		get
		{
			return nestData.Description;
		}
	}

	public LevelViewState LevelState
	{
		get
		{
			// Example with CurrentLevelID 3 and no message: level 4 is Unlocked, level 5 is ViewAd
			// and any other level is Lock. With no StateMsg the current level counts as 0, so
			// level 1 is Unlocked.
			int currentLevelID = (BagManager.Instance.StateMsg == null) ? 0 : BagManager.Instance.StateMsg.CurrentLevelID;
			if (nestMessage == null)
			{
				if (nestData.ItemID == currentLevelID + 1)
				{
					return LevelViewState.Unlocked;
				}
				if (nestData.ItemID == currentLevelID + 2)
				{
					return LevelViewState.ViewAd;
				}
				return LevelViewState.Lock;
			}
			else
			{
				return LevelViewState.Completed;
			}
		}
	}

	public string LevelName
	{
		get
		{
			return nestData.ItemID.ToString();
		}
	}

	public ICommand SelectCommand
	{
		get;
		set;
	}

	public LevelItemModel(LevelData data)
	{
		nestData = data;
	}

	public void SetMessage(LevelItem message)
	{
		// A null message is ignored and the earlier message stays in place.
		if (message == null)
		{
			return;
		}
		// The handler moves from a message set before to this one.
		if (nestMessage != null)
		{
			nestMessage.PropertyChanged -= nestMessage_PropertyChanged;
		}
		nestMessage = message;
		nestMessage.PropertyChanged += nestMessage_PropertyChanged;
		// IsLock, StarNumber and LevelState all read the message, so every property is raised.
		base.NotifyAllPropertiesChanged();
	}

	private void nestMessage_PropertyChanged(object sender, string property)
	{
		base.NotifyPropertyChanged(property);
		// Forwarded names are passed on as they are; a "State" change also raises LevelState.
		if (property == "State")
		{
			base.NotifyPropertyChanged("LevelState");
		}
	}

	public void UpdateAllProperty()
	{
		base.NotifyAllPropertiesChanged();
	}
}
