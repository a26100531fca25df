/*
 * Keeps one shared pair of inventory and state messages that stay current with server pushes.
 * CreateInstance builds fresh, empty messages and, if a ClientService exists, subscribes to its
 * inventory and state push events. Each push is deserialized into the existing message objects, so
 * readers holding InventoryMsg or StateMsg see the new data. ClearInstance unsubscribes the same
 * handlers but keeps the last received messages.
 */
using Gravity.Chicken;


public class BagManager 
{
	private InventoryMessage inventoryMsg;
	private StateMessage stateMsg;
	
	private BagManager()
	{

	}

    public InventoryMessage InventoryMsg
    {
        get { return inventoryMsg; }
    }

    public StateMessage StateMsg
    {
        get { return stateMsg; }
    }

	/// <summary>
	/// The nested class holds the one instance, which is created the first time Instance is read.
	/// </summary>
	public static BagManager Instance
	{
		get { return Nested.instance; }
	}

	/// <summary>
	/// Call this before reading the messages; until then both properties return null.
	/// </summary>
	public void CreateInstance()
	{
		this.inventoryMsg = new InventoryMessage();
	    this.stateMsg = new StateMessage();
		if (ClientService.Instance != null)
		{
			var service = ClientService.Instance;
            service.PushInventoryDataEvent += this.OnPushInventoryDataEvent;
		    service.PushStateDataEvent += this.OnPushStateDataEvent;
		}
	}

	public void ClearInstance()
	{
	    if (ClientService.Instance != null)
		{
			var service = ClientService.Instance;
		    service.PushStateDataEvent -= this.OnPushStateDataEvent;
		    service.PushInventoryDataEvent -= this.OnPushInventoryDataEvent;
		}
	}

    private void OnPushInventoryDataEvent(Lidgren.Network.NetBuffer buffer)
    {
        this.inventoryMsg.Deserialize(buffer);
    }

    private void OnPushStateDataEvent(Lidgren.Network.NetBuffer buffer)
	{
	    this.stateMsg.Deserialize(buffer);
	}

	private class Nested
	{
		internal readonly static BagManager instance = new BagManager();
	}
}
