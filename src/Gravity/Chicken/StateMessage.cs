/*
 * Holds level progress: two scalar fields sent through dirty bits, plus a dictionary of LevelItem
 * by level ID sent as a delta. Serialize writes the flag value and the flagged Int32 fields,
 * clears the flags, then always appends the dictionary delta. Deserialize reads the flag byte and
 * fields in that same order, then reads the delta into the same dictionary. The dictionary has no
 * setter, so its instance never changes after construction.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class StateMessage :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public StateMessage() : base()
		{		
			levelItems = new ObservableDictionary<int, LevelItem>();
			_levelItems = new Dictionary<int, LevelItem>();
		}

	#region FieldName Property	
	private int currentLevelID;	
	public int CurrentLevelID
	{
		get
		{
			return  currentLevelID;
		}
		set
		{
			this.SetProperty(ref currentLevelID, value, 0);
			NotifyPropertyChanged("CurrentLevelID");
		}
	}	
	#endregion	
	#region FieldName Property	
	private int previousPlayLevel;	
	public int PreviousPlayLevel
	{
		get
		{
			return  previousPlayLevel;
		}
		set
		{
			this.SetProperty(ref previousPlayLevel, value, 1);
			NotifyPropertyChanged("PreviousPlayLevel");
		}
	}	
	#endregion	
	#region FieldName Property	
	private ObservableDictionary<int, LevelItem> levelItems;	
	public ObservableDictionary<int, LevelItem> LevelItems
	{
		get
		{
			return  levelItems;
		}
	}	
	private Dictionary<int, LevelItem> _levelItems;
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		buffer.Write(dirtyFlags);
		if((dirtyFlags&1) != 0)
			buffer.Write(CurrentLevelID);
		if((dirtyFlags&2) != 0)
			buffer.Write(PreviousPlayLevel);
		// The flags are cleared before the delta is written, so the delta write runs whatever the
		// flag value was.
		dirtyFlags = 0;
		// Written even when both flags are 0, so every message ends with a dictionary delta and
		// Deserialize always reads one.
		buffer.WriteMessageDictionaryDelta(levelItems, _levelItems);
	}
	public void Deserialize(NetBuffer buffer)
	{
		var __dirtyFlags = buffer.ReadByte();
		if((__dirtyFlags&1) != 0)
			CurrentLevelID = buffer.ReadInt32();
		if((__dirtyFlags&2) != 0)
			PreviousPlayLevel = buffer.ReadInt32();
		buffer.ReadMessageDictionaryDelta(levelItems);
	}
	public event Action<object, string> PropertyChanged;
	protected void NotifyPropertyChanged(string propertyName)
	{
		var handler = PropertyChanged;
		if (handler != null)
			handler(this, propertyName);
	}
	}
}
