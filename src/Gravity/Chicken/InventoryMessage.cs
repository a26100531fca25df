/*
 * Carries the character item collection as a keyed dictionary that is sent by delta, not by flag
 * bits. Both dictionaries are created once in the constructor, and CharacterItems has no setter,
 * so bindings always see the same instance.
 */
using System;
using System.Collections.Generic;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class InventoryMessage :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public InventoryMessage() : base()
		{		
			characterItems = new ObservableDictionary<string, CharacterItem>();
			_characterItems = new Dictionary<string, CharacterItem>();
		}

	#region FieldName Property	
	private ObservableDictionary<string, CharacterItem> characterItems;	
	public ObservableDictionary<string, CharacterItem> CharacterItems
	{
		get
		{
			return  characterItems;
		}
	}	
	private Dictionary<string, CharacterItem> _characterItems;
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		// No flag byte is written here, and Deserialize reads none, so the two stay in step. Only
		// the dictionary delta goes on the wire.
		dirtyFlags = 0;
		// The observable dictionary is written together with the plain dictionary, which nothing
		// else in this class touches.
		buffer.WriteMessageDictionaryDelta(characterItems, _characterItems);
	}
	public void Deserialize(NetBuffer buffer)
	{
		buffer.ReadMessageDictionaryDelta(characterItems);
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
