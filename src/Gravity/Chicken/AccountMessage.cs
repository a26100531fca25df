/*
 * Holds three account strings and sends only the changed ones. Each setter stores its value
 * through SetProperty with a slot index and raises PropertyChanged. Serialize writes the dirty
 * flag value, then each string whose bit is set, and then clears the flags. Deserialize reads one
 * flag byte and assigns only the flagged fields through the same setters, so every field it
 * receives also raises PropertyChanged.
 */
using System;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class AccountMessage :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public AccountMessage() : base()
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
	private string icon;	
	public string Icon
	{
		get
		{
			return  icon;
		}
		set
		{
			this.SetProperty(ref icon, value, 2);
			NotifyPropertyChanged("Icon");
		}
	}	
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		// The bit tested for each field follows its SetProperty index: 0→1, 1→2, 2→4. With flags
		// 5, UserID and then Icon follow the flag value. Deserialize tests the bits in this same
		// order.
		buffer.Write(dirtyFlags);
		if((dirtyFlags&1) != 0)
			buffer.Write(UserID);
		if((dirtyFlags&2) != 0)
			buffer.Write(Username);
		if((dirtyFlags&4) != 0)
			buffer.Write(Icon);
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
			Icon = buffer.ReadString();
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
