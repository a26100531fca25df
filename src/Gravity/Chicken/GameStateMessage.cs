/*
 * Holds ladder and level state for a player and sends only changed fields. Setters store through
 * SetProperty with slots 0 to 2 and raise PropertyChanged. Serialize writes the flag value and
 * then the flagged fields in slot order, and clears the flags afterwards. Deserialize reads one
 * flag byte and the same fields in the same order, assigning them through the setters.
 */
using System;
using Gravity.DataBinding;
using Lidgren.Network;
namespace Gravity.Chicken
{	
	[MessageCodeGeneration(true, true)] 
	public class GameStateMessage :MarkableObject, IMessage, INotifyPropertyChanged
	{
		public GameStateMessage() : base()
		{

		}

	#region FieldName Property	
	private LadderTournamentGroup ladderGroup;	
	public LadderTournamentGroup LadderGroup
	{
		get
		{
			return  ladderGroup;
		}
		set
		{
			this.SetProperty(ref ladderGroup, value, 0);
			NotifyPropertyChanged("LadderGroup");
		}
	}	
	#endregion	
	#region FieldName Property	
	private long ladderScore;	
	public long LadderScore
	{
		get
		{
			return  ladderScore;
		}
		set
		{
			this.SetProperty(ref ladderScore, value, 1);
			NotifyPropertyChanged("LadderScore");
		}
	}	
	#endregion	
	#region FieldName Property	
	private int playerLevel;	
	public int PlayerLevel
	{
		get
		{
			return  playerLevel;
		}
		set
		{
			this.SetProperty(ref playerLevel, value, 2);
			NotifyPropertyChanged("PlayerLevel");
		}
	}	
	#endregion	
	public void Serialize(NetBuffer buffer)
	{
		buffer.Write(dirtyFlags);
		// LadderGroup goes out as an Int32 enum value and LadderScore as eight bytes. Deserialize
		// must read Int32 then Int64, or every later field shifts. With flags 6, only the score
		// and level follow.
		if((dirtyFlags&1) != 0)
			buffer.Write((Int32)LadderGroup);
		if((dirtyFlags&2) != 0)
			buffer.Write(LadderScore);
		if((dirtyFlags&4) != 0)
			buffer.Write(PlayerLevel);
		dirtyFlags = 0;
	}
	public void Deserialize(NetBuffer buffer)
	{
		var __dirtyFlags = buffer.ReadByte();
		if((__dirtyFlags&1) != 0)
			LadderGroup = (LadderTournamentGroup)buffer.ReadInt32();
		if((__dirtyFlags&2) != 0)
			LadderScore = buffer.ReadInt64();
		if((__dirtyFlags&4) != 0)
			PlayerLevel = buffer.ReadInt32();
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
