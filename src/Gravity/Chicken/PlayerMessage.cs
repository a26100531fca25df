/*
 * Holds a player's profile, currency and reward state and sends only changed fields. Setters store
 * through SetProperty with slots 0 to 7 and raise PropertyChanged. Serialize writes the flag
 * value, then each flagged field in slot order, then clears the flags. Deserialize reads a single
 * flag byte and assigns the flagged fields through the setters. Gold and Diamond are kept in
 * ObscuredLong fields but exposed and sent as plain long values.
 */
using System;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class PlayerMessage :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public PlayerMessage() : base()
		{

		}

	#region FieldName Property	
	private string userID;	
	public string UserID
	{
		get
		{
			return  userID;
		}
		set
		{
			this.SetProperty(ref userID, value, 0);
			NotifyPropertyChanged("UserID");
		}
	}	
	#endregion	
	#region FieldName Property	
	private string username;	
	public string Username
	{
		get
		{
			return  username;
		}
		set
		{
			this.SetProperty(ref username, value, 1);
			NotifyPropertyChanged("Username");
		}
	}	
	#endregion	
	#region FieldName Property	
	private string userIcon;	
	public string UserIcon
	{
		get
		{
			return  userIcon;
		}
		set
		{
			this.SetProperty(ref userIcon, value, 2);
			NotifyPropertyChanged("UserIcon");
		}
	}	
	#endregion	
	#region FieldName Property	
	/// <summary>
	/// The attribute marks the wire type as Int64. The getter casts the stored ObscuredLong to
	/// long, and Serialize writes that long value.
	/// </summary>
	[MessagePropertyType(typeof(Int64))]
	private ObscuredLong gold;	
	public  long Gold
	{
		get
		{
			return (long) gold;
		}
		set
		{
			this.SetProperty(ref gold, value, 3);
			NotifyPropertyChanged("Gold");
		}
	}	
	#endregion	
	#region FieldName Property	
	[MessagePropertyType(typeof(Int64))]
	private ObscuredLong diamond;	
	public  long Diamond
	{
		get
		{
			return (long) diamond;
		}
		set
		{
			// Slot 4 pairs with bit 16 in Serialize and Deserialize.
			this.SetProperty(ref diamond,value, 4);
			NotifyPropertyChanged("Diamond");
		}
	}	
	#endregion	
	#region FieldName Property	
	private string currentCharacter;	
	public string CurrentCharacter
	{
		get
		{
			return  currentCharacter;
		}
		set
		{
			this.SetProperty(ref currentCharacter, value, 5);
			NotifyPropertyChanged("CurrentCharacter");
		}
	}	
	#endregion	
	#region FieldName Property	
	private DateTime gotRewardTime;	
	public DateTime GotRewardTime
	{
		get
		{
			return  gotRewardTime;
		}
		set
		{
			this.SetProperty(ref gotRewardTime, value, 6);
			NotifyPropertyChanged("GotRewardTime");
		}
	}	
	#endregion	
	#region FieldName Property	
	private bool removeAD;	
	public bool RemoveAD
	{
		get
		{
			return  removeAD;
		}
		set
		{
			this.SetProperty(ref removeAD, value, 7);
			NotifyPropertyChanged("RemoveAD");
		}
	}	
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		buffer.Write(dirtyFlags);
		if((dirtyFlags&1) != 0)
			buffer.Write(UserID);
		if((dirtyFlags&2) != 0)
			buffer.Write(Username);
		if((dirtyFlags&4) != 0)
			buffer.Write(UserIcon);
		// Gold and Diamond are written as long and read back with ReadInt64, so each takes eight
		// bytes on the wire.
		if((dirtyFlags&8) != 0)
			buffer.Write(Gold);
		if((dirtyFlags&16) != 0)
			buffer.Write(Diamond);
		if((dirtyFlags&32) != 0)
			buffer.Write(CurrentCharacter);
		// The DateTime write and ReadDateTime must use the same encoding for the fields after it
		// to line up.
		if((dirtyFlags&64) != 0)
			buffer.Write(GotRewardTime);
		// Bit 128 is the top bit of the one flag byte Deserialize reads, so the eight slots here
		// use every bit. A ninth slot's bit would not fit in that byte.
		if((dirtyFlags&128) != 0)
			buffer.Write(RemoveAD);
		dirtyFlags = 0;
	}
	public void Deserialize(NetBuffer buffer)
	{
		var __dirtyFlags = buffer.ReadByte();
		if((__dirtyFlags&1) != 0)
			UserID = buffer.ReadString();
		if((__dirtyFlags&2) != 0)
			Username = buffer.ReadString();
		if((__dirtyFlags&4) != 0)
			UserIcon = buffer.ReadString();
		if((__dirtyFlags&8) != 0)
			Gold = buffer.ReadInt64();
		if((__dirtyFlags&16) != 0)
			Diamond = buffer.ReadInt64();
		if((__dirtyFlags&32) != 0)
			CurrentCharacter = buffer.ReadString();
		if((__dirtyFlags&64) != 0)
			GotRewardTime = buffer.ReadDateTime();
		if((__dirtyFlags&128) != 0)
			RemoveAD = buffer.ReadBoolean();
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
