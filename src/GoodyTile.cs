/*
 * Shop tile for a goody bought with real money. Initialize stores the goody and player data, then
 * refreshes the tile at once and again one frame later. The buy button starts a store purchase; a
 * successful transaction credits the goody to the wallet and refreshes the tile. Store
 * initialization re-renders the texts and price. The static isBuying flag is shared by all tiles,
 * so only one purchase runs at a time.
 */
using UnityEngine;
using System.Collections;
using Goods;
using System.Collections.Generic;
using MazeRunner;

public class GoodyTile : ShopTile 
{
	[SerializeField]
	private UILabel titleLabel;
	
	public UILabel TitleLabel 
	{
		get { return titleLabel; }
	}
	
	[SerializeField]
	private UILabel descriptionLabel;
	
	public UILabel DescriptionLabel
	{
		get { return descriptionLabel; }
	}
	
	[SerializeField]
	private UITexture imageHolder;
	
	public UITexture ImageHolder
	{
		get { return imageHolder; }
	}
	
	[SerializeField]
	private UIButton buyButton;
	
	public UIButton BuyButton
	{
		get { return buyButton; }
	}
	
	[SerializeField]
	private UILabel currencyValueLabel;

	private PlayerData playerData;
	private Goody goody;

	public override void Initialize(IShopItem item, PlayerData playerData)
	{
		// Narrows the shop item to Goody and forwards it to the typed overload.
		Initialize(item as Goody, playerData);
	}

	public void Initialize(Goody goody, PlayerData playerData)
	{
		this.goody = goody;
		this.playerData = playerData;
		
		UpdateTile ();
		StartCoroutine("UpdateLater");
	}
	
	/// <summary>
	/// Static, so while one tile's purchase is pending, taps on any tile are ignored. It is reset
	/// in the transaction callback, or at once when the store is unavailable.
	/// </summary>
	private static bool isBuying = false;
	
	/// <summary>
	/// Handlers follow the enabled state, so a disabled tile reacts neither to clicks nor to store
	/// initialization.
	/// </summary>
	void OnEnable () {
		IapWrapper.onStoreInitialized += UpdateDisplay;
		BuyButton.onClick += OnBuyButtonClick;
	}
	
	void OnDisable () {
		IapWrapper.onStoreInitialized -= UpdateDisplay;
		BuyButton.onClick -= OnBuyButtonClick;
	}

	/// <summary>
	/// Runs UpdateTile once more after a frame has passed, picking up wallet or store state that
	/// changed during that frame.
	/// </summary>
	IEnumerator UpdateLater()
	{
		yield return null;
		UpdateTile();
	}

	public void OnBuyButtonClick()
	{
		if(isBuying){return;}

		isBuying = true;
		
		//when buttons gets tapped, disable it until transaction is done
		if (!IapWrapper.Store.IsAvailable) {
			Debug.Log("Ooops... can't buy!");
			isBuying = false;
			return;
		}
		
		// The disable and the dim are both keyed to this tile, and the transaction callback
		// releases both whichever way it ends.
		BuyButton.RequestDisable (this);
		
		DimmingApi.RequestDim (this, DimmingApi.UberPanel, false);
		string tmpId = IapWrapper.GetStoreIdentifier (goody);
		IapWrapper.Store.PurchaseProduct(tmpId, IapWrapper.IsConsumable(tmpId),delegate (IAPTransaction transaction) {
			buyButton.ReleaseDisable (this);

			Debug.Log("Transaction state = "+transaction.state);
			
			if(transaction.state == IAPTransaction.State.SUCCESS){
				GlobalEvents.Invoke(new NUFEvent(NUFState.STORE_ITEM_BOUGHT));
				Debug.Log("GoodyTile IAPTransaction Success.");
				
				playerData.Wallet.Buy(goody, null);
				UpdateTile();
				OnBuyButton(goody);
			}else{
				Debug.Log("GoodyTile IAPTransaction failed.");
				BuyButton.ReleaseDisable (this);
			}
			isBuying = false;
			DimmingApi.ReleaseDim (this);
		});
	}

	public override void UpdateTile()
	{
		// The button is enabled only when the wallet meets the goody's cost. Otherwise a disable
		// request keyed to this tile is held.
		if(playerData.Wallet.MeetsRequirements(goody.Cost))
		{
			BuyButton.ReleaseDisable(this);
		}
		else
		{
			BuyButton.RequestDisable(this);
		}
		
		UpdateDisplay ();
	}

	void UpdateDisplay()
	{
		// If the benefit has several currencies, value ends up as the last entry enumerated; an
		// empty benefit leaves 0. Entries are unboxed as float, so a boxed value of any other type
		// throws.
		float value = 0f;
		foreach(System.Collections.DictionaryEntry entry in goody.Benefit.Currency)
		{
			value = (float)entry.Value;
		}

		StringItem title = new Localization.LocalizedStringItem(
			goody.NameSheet,
			goody.NameKey,
			StringItem.Effect.ForcedUpper);
		TitleLabel.text = title;
		TitleLabel.SetParameter("VALUE", new UnlocalizedStringItem(value.ToString ("n0"), StringItem.Effect.NoEffect));

		StringItem description;
		// The bag of goodies builds its own description: a no-more-ads line, then the coin and gem
		// amounts wrapped in NGUI colour tags. For example, 5000 coins is shown with group
		// separators as 5,000.
		if (goody.Identifier == "goody_bagofgoodies") {

			StringItem bagLimit = new Localization.LocalizedStringItem("runner", "goodybag_nomoreads", StringItem.Effect.NoEffect);

			Localization.LocalizedStringItem coinPart = new Localization.LocalizedStringItem("runner", "goodybag_coins", StringItem.Effect.NoEffect);
			Localization.LocalizedStringItem gemPart = new Localization.LocalizedStringItem("runner", "goodybag_gems", StringItem.Effect.NoEffect);
			
			coinPart.SetParameter("VALUE", new UnlocalizedStringItem(((int)(float)goody.Benefit.Currency["coin"]).ToString ("n0"), StringItem.Effect.NoEffect));
			gemPart.SetParameter("VALUE", new UnlocalizedStringItem(((int)(float)goody.Benefit.Currency["gem"]).ToString ("n0"), StringItem.Effect.NoEffect));
			
			string descr = bagLimit.Value+"\n[EEB402]"+coinPart.Value+"[-]\n[BBDD01]"+gemPart.Value+"[-]";
			
			description = new UnlocalizedStringItem(
					descr,
				StringItem.Effect.ForcedUpper);
		} else if (goody.Identifier == "goody_runnerpack") {
			description = new Localization.LocalizedStringItem(
				            goody.DescriptionSheet,
				            goody.Description,
				            StringItem.Effect.ForcedUpper);
		} else {
			description = new Localization.LocalizedStringItem(
				goody.DescriptionSheet,
				goody.Description,
				StringItem.Effect.NoEffect);

		}

		DescriptionLabel.text = description;
		// The description gets the same whole-number value in its VALUE parameter as the title.
		DescriptionLabel.SetParameter("VALUE", new UnlocalizedStringItem(value.ToString ("n0"), StringItem.Effect.NoEffect));
		
		ImageHolder.mainTexture = goody.Image;

		string price = IapWrapper.Store.GetPrice(IapWrapper.GetStoreIdentifier(goody));

		currencyValueLabel.text = new UnlocalizedStringItem(price, StringItem.Effect.NoEffect);		
	}
}
