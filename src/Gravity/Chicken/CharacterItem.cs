/*
 * Describes one character item that is sent field by field according to dirty bits. Setters go
 * through SetProperty with slot indexes 0 to 3 and raise PropertyChanged. Serialize writes the
 * flag value and each field whose bit is set, in slot order, then zeroes the flags. Deserialize
 * reads a flag byte, reads the matching fields in the same order and assigns them through the
 * setters. Each read must use the type of its write: string, bool, Int32 and Int32.
 */
using System;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class CharacterItem :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public CharacterItem() : base()
		{

		}

	#region FieldName Property	
	private string itemID;	
	public string ItemID
	{
		get
		{
			return  itemID;
		}
		set
		{
			this.SetProperty(ref itemID, value, 0);
			NotifyPropertyChanged("ItemID");
		}
	}	
	#endregion	
	#region FieldName Property	
	private bool isNew;	
	public bool IsNew
	{
		get
		{
			return  isNew;
		}
		set
		{
			this.SetProperty(ref isNew, value, 1);
			NotifyPropertyChanged("IsNew");
		}
	}	
	#endregion	
	#region FieldName Property	
	private int viewAdCount;	
	public int ViewAdCount
	{
		get
		{
			return  viewAdCount;
		}
		set
		{
			this.SetProperty(ref viewAdCount, value, 2);
			NotifyPropertyChanged("ViewAdCount");
		}
	}	
	#endregion	
	#region FieldName Property	
	private MissionState state;	
	public MissionState State
	{
		get
		{
			return  state;
		}
		set
		{
			this.SetProperty(ref state, value, 3);
			NotifyPropertyChanged("State");
		}
	}	
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		buffer.Write(dirtyFlags);
		if((dirtyFlags&1) != 0)
			buffer.Write(ItemID);
		if((dirtyFlags&2) != 0)
			buffer.Write(IsNew);
		if((dirtyFlags&4) != 0)
			buffer.Write(ViewAdCount);
		// The enum travels as its Int32 value and Deserialize casts it back, so MissionState
		// numbering must match on both ends. With flags 8, only this four-byte value follows the
		// flag value.
		if((dirtyFlags&8) != 0)
			buffer.Write((Int32)State);
		dirtyFlags = 0;
	}
	public void Deserialize(NetBuffer buffer)
	{
		var __dirtyFlags = buffer.ReadByte();
		if((__dirtyFlags&1) != 0)
			ItemID = buffer.ReadString();
		if((__dirtyFlags&2) != 0)
			IsNew = buffer.ReadBoolean();
		if((__dirtyFlags&4) != 0)
			ViewAdCount = buffer.ReadInt32();
		if((__dirtyFlags&8) != 0)
			State = (MissionState)buffer.ReadInt32();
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
