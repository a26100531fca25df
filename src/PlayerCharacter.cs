/*
 * A singleton data-binding source, registered under "PlayerInfo", that exposes the server's player
 * data. InitInstance creates a fresh PlayerMessage, registers with BindingManager, forwards the
 * message's property changes, and subscribes to ClientService player pushes. Each push is
 * deserialized into that message, whose change notifications are passed on under the same property
 * name so bound views refresh. ClearInstance undoes these steps.
 */
using Gravity.DataBinding;
using Gravity.Chicken;
using UnityEngine;

public class PlayerCharacter : BindableObject 
{
	public const string BindingName = "PlayerInfo";

	private ClientService clientService;
	private PlayerMessage playerMsg;

	private PlayerCharacter()
	{
		this.playerMsg = new PlayerMessage();
	}

    public string PlayerName
    {
        get
        {
            // When the user ID equals the username, the name shown is the literal 游客 (guest)
            // prefix followed by the username.
            if (this.playerMsg.UserID == this.playerMsg.Username)
            {
                return "游客" + this.playerMsg.Username;
            }
            return this.playerMsg.Username;
        }
    }

    public string PlayerIcon
    {
        get
        {
            // An empty icon is returned as null, so callers only need a null check.
            if (string.IsNullOrEmpty(this.playerMsg.UserIcon))
            {
                return null;
            }
            return this.playerMsg.UserIcon;
        }
    }

	public long Gold
	{
		get { return this.playerMsg.Gold; }
	}

	public long Diamond
	{
		get { return this.playerMsg.Diamond; }
	}

    public string CurrentCharacter
    {
        get { return this.playerMsg.CurrentCharacter; }
    }

    public PlayerMessage PlayerMsg
    {
        get { return this.playerMsg; }
    }

	public static PlayerCharacter Instance
	{
		get { return Nested.instance; }
	}

	public void InitInstance()
	{
		this.clientService = ClientService.Instance;
		// Replaces the message made in the constructor, so the change handler is attached only
		// after this point.
		this.playerMsg = new PlayerMessage();

		BindingManager.Instance.AddSource(this, BindingName);
		this.playerMsg.PropertyChanged += this.OnPlayerMsgPropertyChanged;

		this.RegisterClientService();
	}

	public void ClearInstance()
	{
		this.playerMsg.PropertyChanged -= this.OnPlayerMsgPropertyChanged;

		this.UnregisterClientService();
		BindingManager.Instance.RemoveSource(this);
		this.clientService = null;
	}

	private void RegisterClientService()
	{
		if (this.clientService == null)
		{
			Debug.LogError("ClientService is null.");
			return;
		}
		// With no ClientService, only an error is logged and no pushes arrive.
		this.clientService.PushPlayerDataEvent += this.OnPushPlayerDataEvent;
	}

	private void UnregisterClientService()
	{
		if (this.clientService == null)
		{
			Debug.LogError("ClientService is null.");
			return;
		}
		this.clientService.PushPlayerDataEvent -= this.OnPushPlayerDataEvent;
	}

	private void OnPushPlayerDataEvent(Lidgren.Network.NetBuffer buffer)
	{
		this.playerMsg.Deserialize(buffer);
	}

	private void OnPlayerMsgPropertyChanged(object sender, string property)
	{
		// Forwards the property name unchanged, so a binding path on "PlayerInfo" can use the
		// message's property names.
		this.NotifyPropertyChanged(property);
	}

	/// <summary>
	/// Any currency other than Gold and Soul falls back to the gold icon.
	/// </summary>
	public static string ConvertCurrenyTypeToIconName(CurrencyType type)
	{
		switch (type)
		{
			case CurrencyType.Gold: return "Icon_jinbi";
			case CurrencyType.Soul: return "Icon_hun";
		    default: return "Icon_jinbi";
		}
	}

    /// <summary>
    /// Any purchase type other than Gold and Ad also falls back to the gold icon.
    /// </summary>
    public static string ConvertCurrenyTypeToIconName(PurchaseType type)
    {
        switch (type)
        {
            case PurchaseType.Gold: return "Icon_jinbi";
            case PurchaseType.Ad: return "Icon_guanggao";
            default: return "Icon_jinbi";
        }
    }

    private class Nested
	{
		internal readonly static PlayerCharacter instance = new PlayerCharacter();
	}
}
