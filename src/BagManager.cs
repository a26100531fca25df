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

	public static BagManager Instance
	{
		get { return Nested.instance; }
	}

	public void CreateInstance()
	{
		this.inventoryMsg = new InventoryMessage();
	    this.stateMsg = new StateMessage();
		if (ClientService.Instance != null)
		{
			var service = ClientService.Instance;
            service.PushInventoryDataEvent += this.clientService_PushInventoryInfoEvent;
		    service.PushStateDataEvent += this.client_PushStateDataEvent;
		}
	}

	public void ClearInstance()
	{
	    if (ClientService.Instance != null)
		{
			var service = ClientService.Instance;
		    service.PushStateDataEvent -= this.client_PushStateDataEvent;
		    service.PushInventoryDataEvent -= this.clientService_PushInventoryInfoEvent;
		}
	}

    private void clientService_PushInventoryInfoEvent(Lidgren.Network.NetBuffer buffer)
    {
        this.inventoryMsg.Deserialize(buffer);
    }

    private void client_PushStateDataEvent(Lidgren.Network.NetBuffer buffer)
	{
	    this.stateMsg.Deserialize(buffer);
	}

	private class Nested
	{
		internal readonly static BagManager instance = new BagManager();
	}
}
