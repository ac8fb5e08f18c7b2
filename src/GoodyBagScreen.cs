/*
 * Screen offering the bag-of-goodies real-money purchase. On start it dims behind its own panel,
 * waits for level initialization, reads the product from the "goodies" catalogue, fills the price,
 * coin and gem labels, and only then wires the buy and cancel buttons. Buying and cancelling both
 * end in Done, which releases the dim, destroys the screen and reports the outcome through
 * onGoodyBagComplete.
 */
using UnityEngine;
using System.Collections;
using System;
using Goods;
using MazeRunner;

public class GoodyBagScreen : MonoBehaviour {
	
	[SerializeField]
	private UILabel costLabel;
	
	[SerializeField]
	private UIButton buyButton;
	
	[SerializeField]
	private UIButton cancelButton;

	[SerializeField]
	private UILabel coinLabel;
	
	[SerializeField]
	private UILabel gemsLabel;

	/// <summary>
	/// Starts as an empty handler, so Done can raise it even when nobody has subscribed.
	/// </summary>
	public event Action<bool> onGoodyBagComplete = (a) =>{};
	private Product product;
	
	private UIPanel _panel;

	IEnumerator Start ()
	{
		if(_panel == null)
		{
			_panel = GetComponent<UIPanel>();
		}
		DimmingApi.RequestDim(this, _panel, false);

		// The catalogue lookups below need level initialization to have finished. Because the
		// buttons are wired only after this point, Buy never runs with product unset.
		yield return Hierarchy.GetComponentWithTag<LevelInitialization>("LevelInitialization").WaitUntilReady();
		
		Catalogues catalogues = Hierarchy.GetComponentWithTag<Catalogues>("Catalogues");
		var cat = catalogues.GetCatalogue("goodies");
		product = cat.Get("goody_bagofgoodies");

		// Each currency entry is turned into text and parsed as an int, so a stored 250 shows as
		// 250. Text that is not a whole number makes int.Parse throw.
		int coins = int.Parse("" + product.Benefit.Currency["coin"]);
		int gems = int.Parse("" + product.Benefit.Currency["gem"]);

		string storeIdentifier = IapWrapper.GetStoreIdentifier(product as Goody);
		var priceStr = IapWrapper.Store.GetPrice(storeIdentifier);

		costLabel.SetParameter("VALUE", new UnlocalizedStringItem(priceStr, StringItem.Effect.NoEffect));
		coinLabel.SetParameter("VALUE", new UnlocalizedStringItem(coins.ToString("n0"), StringItem.Effect.NoEffect)); 
		gemsLabel.SetParameter("VALUE", new UnlocalizedStringItem(gems.ToString("n0"), StringItem.Effect.NoEffect));
		
		buyButton.onClick += Buy;
		cancelButton.onClick += Cancel;
	}

	private void Done(bool result)
	{
		DimmingApi.ReleaseDim(this);

		// Unity defers Destroy to the end of the frame, so the completion event below still runs
		// from a live component.
		Destroy(gameObject);
		onGoodyBagComplete(result);
	}

	private void Buy()
	{
		if (!IapWrapper.Store.IsAvailable) {
			Debug.Log("Ooops... can't buy!");
			Done(false);
			return;
		}

		// A separate requester scopes the full-screen dim to this purchase, so it is released
		// apart from the screen's own dim, which Done releases.
		object tempRequester = new object();
		DimmingApi.RequestDim(tempRequester, DimmingApi.UberPanel, true);
		
		string useId = IapWrapper.GetStoreIdentifier((Goody) product);
		IapWrapper.Store.PurchaseProduct(useId, IapWrapper.IsConsumable(useId), delegate (IAPTransaction transaction) {

			var success = transaction.state == IAPTransaction.State.SUCCESS;
			if(success){
				
				WalletHelper.Wallet.Buy(product, null);

			}else{
				
				 Debug.LogWarning("Purchase failed.");
			
			}
			
			Done(success);
			
			DimmingApi.ReleaseDim(tempRequester);
		});		
	}
	
	private void Cancel()
	{
		Done(false);
	}
}
