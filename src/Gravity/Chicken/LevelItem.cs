/*
 * Describes one level entry: an ID and a star count, sent through dirty bits 1 and 2. Serialize
 * writes the flag value and the flagged Int32 fields, then clears the flags. Deserialize reads a
 * flag byte and assigns the flagged fields through the setters, which raise PropertyChanged.
 */
using System;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class LevelItem :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public LevelItem() : base()
		{

		}

	#region FieldName Property	
	private int itemID;	
	public int ItemID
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
	private int starNumber;	
	public int StarNumber
	{
		get
		{
			return  starNumber;
		}
		set
		{
			this.SetProperty(ref starNumber, value, 1);
			NotifyPropertyChanged("StarNumber");
		}
	}	
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		buffer.Write(dirtyFlags);
		// With flags 2, only StarNumber follows. Both fields are Int32, so their read order in
		// Deserialize is all that keeps them apart.
		if((dirtyFlags&1) != 0)
			buffer.Write(ItemID);
		if((dirtyFlags&2) != 0)
			buffer.Write(StarNumber);
		dirtyFlags = 0;
	}
	public void Deserialize(NetBuffer buffer)
	{
		var __dirtyFlags = buffer.ReadByte();
		if((__dirtyFlags&1) != 0)
			ItemID = buffer.ReadInt32();
		if((__dirtyFlags&2) != 0)
			StarNumber = buffer.ReadInt32();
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
