// Stands in for the game's gem shop pop-up over the store's billing: nothing is paid here, so nothing is bought.
using UnityEngine;

public class BuyPremiumPopUp : MonoBehaviour
{
	public enum Mode
	{
		SHOP
	}

	public static BuyPremiumPopUp Instance;

	// the gems the last showing of the shop sold
	public int LastBoughtGems { get; set; }

	// the pop-up beside it; closing it raises its OnDidHide
	public AEPopup Popup { get { return GetComponent<AEPopup> (); } }

	void Awake ()
	{
		Instance = this;
	}

	public void Show (Mode mode)
	{
		LastBoughtGems = 0;
		Popup.Show ();
	}
}
