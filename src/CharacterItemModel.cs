/*
 * Presents one character to a bindable view by combining its fixed item data with an optional
 * mission record that decides the lock state and the remaining price. SetMessage attaches the
 * record and forwards its change notices. It also raises notices for the derived Price, PriceDesc
 * and IsLock, so bound views refresh them. Until a record is attached the character counts as
 * locked and shows its full price.
 */
using UnityEngine;
using Gravity.DataBinding;
using Gravity.Chicken;

public class CharacterItemModel : BindableObject {

	const string EmojiFormat = "{0}  <color=\"#00000000\"><quad name={1} size=60 offsety=-15 /></color>";

	private CharacterItemData nestData;
	private CharacterItem nestMessage;
	private bool isEquiped;
	private string selectAnimation;

	public string SelectAnimation {
		get {
			return selectAnimation;
		}
		set {
			SetProperty<string> (ref selectAnimation, value, "SelectAnimation");
		}
	}

	public bool IsEquiped {
		get {
			return isEquiped;
		}
		set {
			SetProperty<bool> (ref isEquiped, value, "IsEquiped");
		}
	}

	public CharacterItemData NestData {
		get {
			return this.nestData;
		}
	}

	public string AvatarName {
		get {
			return nestData.AvatarAsset;
		}
	}

	/// <summary>
	/// Locked while no mission record is attached, or while the record's state is anything other
	/// than Completed.
	/// </summary>
	public bool IsLock {
		get {
			return nestMessage == null || nestMessage.State != MissionState.Completed;
		}
	}

	public string Description {
		get {
			return nestData.Description;
		}
	}

	public string ItemName {
		get {
			return nestData.ItemName;
		}
	}

	public bool NeedViewAd {
		get {
			return nestData.PurchaseType == PurchaseType.Ad;
		}
	}

	public string PriceDesc {
		get {
			return string.Format (EmojiFormat, Price.ToString (), PlayerCharacter.ConvertCurrenyTypeToIconName (nestData.PurchaseType));
		}
	}

	/// <summary>
	/// Gold purchases always cost the full price. Other purchase types lose one per counted ad
	/// view, so a Price of 5 with a ViewAdCount of 2 gives 3. With no record attached, the full
	/// price applies.
	/// </summary>
	public int Price {
		get {
			if (nestData.PurchaseType == PurchaseType.Gold)
				return nestData.Price;

			if (nestMessage == null)
				return nestData.Price;

			return nestData.Price - nestMessage.ViewAdCount;
		}
	}

	public string ShopBG {
		get {
			return nestData.ShopBG;
		}
	}

	public string BuyButtonBG {
		get {
			return nestData.BuyButtonBG;			
		}
	}

	public ICommand SelectCommand { get; set; }	

	public CharacterItemModel(CharacterItemData data) {
		nestData = data;
	}

	/// <summary>
	/// A null message is ignored and the previous one kept; calling again with a new message moves
	/// the handler from the old message to the new one.
	/// </summary>
	public void SetMessage(CharacterItem message)
	{
		if (message == null)
			return;

		if (nestMessage != null)
			nestMessage.PropertyChanged -= nestMessage_PropertyChanged;
		nestMessage = message;
		nestMessage.PropertyChanged += nestMessage_PropertyChanged;

		NotifyAllPropertiesChanged ();
	}

	/// <summary>
	/// Relays the record's property name unchanged, then adds notices for the properties of this
	/// model that are derived from ViewAdCount and State.
	/// </summary>
	void nestMessage_PropertyChanged (object sender, string property)
	{
		NotifyPropertyChanged (property);
		if (property == "ViewAdCount") {
			NotifyPropertyChanged ("Price");
			NotifyPropertyChanged ("PriceDesc");
		}
		if (property == "State") {
			NotifyPropertyChanged ("IsLock");
		}
	}

}
